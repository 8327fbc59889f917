/*
 * Converts heating curve results into report values: the two temperature lists are kept as
 * numbers, while the limit, the average deviation and the heating time become strings in the
 * constructor.
 */
using System.Collections.Generic;

namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// Contains the information for one verification step (heating curve test) of a device which is needed for the report generation.
    /// </summary>
    internal class HeatingCurveReportData : ReportDataBase
    {
        public HeatingCurveReportData(bool testResultPassed, List<double> referenceTemperatureValues, List<double> measuredTemperatureValues, double averageTemperatureDeviation, int verificationTime,
                                      double temperatureDeviationSpecification)
            : base(testResultPassed)
        {
            ReferenceTemperatureValues = referenceTemperatureValues;
            MeasuredTemperatureValues = measuredTemperatureValues;
            // Formats without the plus-minus sign, so a limit of 1.5 reads "≤ 1.5" rather than the
            // "≤ +/- 1.5" form used for the orbit limit.
            TemperatureDeviationSpecification = ConvertDoubleToSpecificationString(temperatureDeviationSpecification, "{0:0.0}", false);
            AverageTemperatureDeviation = ConvertDoubleToString(averageTemperatureDeviation);
            // Plain integer text of the heating time, with no unit attached.
            VerificationTime = verificationTime.ToString();
        }

        public List<double> ReferenceTemperatureValues { get; private set; }

        public List<double> MeasuredTemperatureValues { get; private set; }

        public string TemperatureDeviationSpecification { get; private set; }

        public string AverageTemperatureDeviation { get; private set; }

        public string VerificationTime { get; private set; }
    }
}
