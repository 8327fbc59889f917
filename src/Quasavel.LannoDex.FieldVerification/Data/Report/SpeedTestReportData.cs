namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// Contains the information for one verification step (speed test) of a device which is needed for the report generation.
    /// </summary>
    internal class SpeedTestReportData : ReportDataBase
    {
        public SpeedTestReportData(bool testResultPassed, double targetFrequency, double measuredFrequency, double deviationSpecificationSpeed)
            : base(testResultPassed)
        {
            // Whole rpm with no decimals, e.g. 299.6 → "300". A specification of 5 becomes "≤ +/-
            // 5".
            MeasuredFrequency = ConvertDoubleToString(measuredFrequency, "{0:0}");
            DeviationSpecificationSpeed = ConvertDoubleToSpecificationString(deviationSpecificationSpeed, "{0:0}");
            TargetFrequency = ConvertDoubleToString(targetFrequency, "{0:0}");
        }

        public string MeasuredFrequency { get; }

        public string DeviationSpecificationSpeed { get; }

        public string TargetFrequency { get; }
    }
}
