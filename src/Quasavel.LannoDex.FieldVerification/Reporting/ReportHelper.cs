/*
 * Small helpers for report text: shortening long strings and adding spaced paragraphs to table
 * cells.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    internal static class ReportHelper
    {
        public static string TruncateWithDots(string text, int maxLength)
        {
            // Null or empty text gives an empty string. Longer text keeps maxLength characters
            // plus " ...", e.g. "abcdef" with 3 gives "abc ...".
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            if (text.Length > maxLength)
                return text.Substring(0, maxLength) + " ...";

            else
                return text;
        }

        /// <summary>
        /// The space is in points, 8 by default. The new paragraph is returned so the caller can
        /// format it further.
        /// </summary>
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
