namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// Contains the information of the overall test result for one device which is needed for the report generation.
    /// </summary>
    internal class OverAllResultReportData : ReportDataBase
    {
        /// <summary>
        /// Holds only the pass flag and the "Passed"/"Failed" text set by the base class.
        /// </summary>
        public OverAllResultReportData(bool testResultPassed)
            : base(testResultPassed)
        {
        }
    }
}
