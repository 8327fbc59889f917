using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    internal static class ReportHelper
    {
        public static string TruncateWithDots(string variable, int Length)
        {
            if (string.IsNullOrEmpty(variable))
                return string.Empty;

            if (variable.Length > Length)
                return variable.Substring(0, Length) + " ...";

            else
                return variable;
        }

        public static Paragraph AddParagraphWithSpaceBefore(this Cell cell, string text, double space = 8)
        {
            var p = cell.AddParagraph(text);
            p.Format.SpaceBefore = space;
            return p;
        }

        public static Paragraph AddParagraphWithSpaceAfter(this Cell cell, string text, double space = 8)
        {
            var p = cell.AddParagraph(text);
            p.Format.SpaceAfter = space;
            return p;
        }
    }
}
