/*
 * Holds style name constants whose values match their member names, so defining a style and
 * applying it can share one spelling; passed and failed result entries get separate styles.
 */
namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    internal static class CustomStyleNames
    {
        public const string VerificationResultsTableEntryPassedStyle = "VerificationResultsTableEntryPassedStyle";

        public const string VerificationResultsTableEntryFailedStyle = "VerificationResultsTableEntryFailedStyle";

        public const string BulletList = "BulletList";

        public const string Header = "Header";

        public const string TableHeading = "TableHeading";
    }
}
