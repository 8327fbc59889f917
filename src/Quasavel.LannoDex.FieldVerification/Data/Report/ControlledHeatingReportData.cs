/*
 * Turns the raw results of a controlled heating test into display strings once, at construction,
 * so the report only ever reads ready-made text; the pass flag goes to ReportDataBase.
 */
namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    internal class ControlledHeatingReportData : ReportDataBase
    {
        public ControlledHeatingReportData(bool testResultPassed, double verificationTemperature, double timeAtTemperature,
            double temperatureDeviationSpecification, double maximumDeviationMeasuringSystem1, double maximumDeviationMeasuringSystem2, string serialNumberMeasuringSystem1,  string serialNumberMeasuringSytem2) : base(testResultPassed)
        {            
            VerificationTemperature = ConvertDoubleToString(verificationTemperature, "{0:0.0}");
            // Time at temperature is the only value given a pattern with no decimal places; both
            // temperatures and both deviations use the one-decimal pattern.
            TimeAtTemperature = ConvertDoubleToString(timeAtTemperature, "{0:0}");
            // The two maximum deviations go through the sign-aware helper, unlike the verification
            // temperature, which uses the plain helper.
            MaximumDeviationMeasuringSystem1 = ConvertDoubleToStringWithSign(maximumDeviationMeasuringSystem1, "{0:0.0}");
            MaximumDeviationMeasuringSystem2 = ConvertDoubleToStringWithSign(maximumDeviationMeasuringSystem2, "{0:0.0}");
            // The specification is the only value passed to the specification helper, with an
            // extra true argument.
            TemperatureDeviationSpecification = ConvertDoubleToSpecificationString(temperatureDeviationSpecification, "{0:0.0}",true);
            // Serial numbers are stored as given, with no formatting, so a null argument stays
            // null.
            SerialNumberMeasuringSystem1 = serialNumberMeasuringSystem1;
            SerialNumberMeasuringSystem2 = serialNumberMeasuringSytem2;
           
        }

        public string VerificationTemperature { get; private set; }
        public string MaximumDeviationMeasuringSystem1 { get; private set; }
        public string TemperatureDeviationSpecification { get; private set; }
        public string SerialNumberMeasuringSystem1 { get; private set; }
        public string MaximumDeviationMeasuringSystem2 { get; private set; }
        public string SerialNumberMeasuringSystem2 { get; private set; }
        public string TimeAtTemperature { get; private set; }
    }
}
