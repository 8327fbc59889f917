namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// Contains the information for one verification step (orbit test) of a device which is needed for the report generation.
    /// </summary>
    internal class OrbitTestReportData : ReportDataBase
    {
        public OrbitTestReportData(bool testResultPassed, double targetOrbit, double measuredOrbit, double deviationSpecificationOrbit)
            : base(testResultPassed)
        {
            // Orbit values use one decimal in mm, e.g. 2.96 → "3.0". A specification of 0.2
            // becomes "≤ +/- 0.2".
            MeasuredOrbit = ConvertDoubleToString(measuredOrbit);
            TargetOrbit = ConvertDoubleToString(targetOrbit);
            DeviationSpecificationOrbit = ConvertDoubleToSpecificationString(deviationSpecificationOrbit);
        }

        public string MeasuredOrbit { get; set; }

        public string TargetOrbit { get; }

        public string DeviationSpecificationOrbit { get; }
    }
}
