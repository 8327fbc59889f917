/*
 * Base for PDF report generators built with MigraDocCore and PdfSharpCore. A generator first calls
 * CreateBlankDocument, which sets document info, the A4 page layout and the named styles. It then
 * fills sections using the spacing, border and image helpers, turns the result into a PDF with
 * RenderDocument and writes the file with SaveDocument. Images are read from embedded resources
 * and handed to MigraDoc as base64 strings rather than file paths.
 */
using System;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using SixLabors.ImageSharp.PixelFormats;
using System.Reflection;
using System.IO;

namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    internal abstract class ReportGeneratorBase
    {
        /// <summary>
        /// Scales a design measure by 0.45 into points, e.g. 90 gives 40.5 pt and 30 gives 13.5 pt.
        /// </summary>
        protected static Unit FromAdobe(double px)
        {
            return Unit.FromPoint(px * 0.45);
        }

        protected static void SetDocumentLayout(Document document)
        {
            SetPageLayout(document.DefaultPageSetup, Orientation.Portrait);
        }

        protected static void SetPageLayout(PageSetup pageSetup, Orientation orientation)
        {
            // Width and height always get the portrait A4 size, even for landscape.
            // GetWorkingWidth allows for this by reading the height when the page is landscape.
            XSize pageSizeA4 = PageSizeConverter.ToSize(PageSize.A4);

            pageSetup.PageFormat = PageFormat.A4;
            pageSetup.Orientation = orientation;
            pageSetup.PageWidth = Unit.FromPoint(pageSizeA4.Width);
            pageSetup.PageHeight = Unit.FromPoint(pageSizeA4.Height);

            switch (orientation)
            {
                case Orientation.Portrait:
                    // Portrait margins are in millimetres, with a wider left margin of 21.6 mm
                    // against 12.7 mm elsewhere.
                    pageSetup.LeftMargin = Unit.FromMillimeter(21.6);
                    pageSetup.TopMargin = Unit.FromMillimeter(12.7);
                    pageSetup.RightMargin = Unit.FromMillimeter(12.7);
                    pageSetup.BottomMargin = Unit.FromMillimeter(12.7);
                    pageSetup.HeaderDistance = FromAdobe(90);
                    pageSetup.FooterDistance = FromAdobe(30);
                    break;
                case Orientation.Landscape:
                    pageSetup.LeftMargin = Unit.FromMillimeter(12.7);
                    // The landscape top and bottom margins come from FromAdobe: 40.5 pt and 33.3
                    // pt.
                    pageSetup.TopMargin = FromAdobe(90);
                    pageSetup.RightMargin = Unit.FromMillimeter(12.7);
                    pageSetup.BottomMargin = FromAdobe(74);
                    pageSetup.HeaderDistance = FromAdobe(90);
                    pageSetup.FooterDistance = FromAdobe(30);
                    break;
            }
        }

        protected void SetTableRowBorderStyles(Table table, Edge edge, int rowStartIndex = 1, double borderWidthPoint = 0.75)
        {
            Unit borderWidth = Unit.FromPoint(borderWidthPoint);

            // Starts at row 1 by default, which leaves row 0 without this edge. Each call spans
            // every column of one row with a single black line, 0.75 pt wide by default.
            for (int index = rowStartIndex; index < table.Rows.Count; index++)
            {
                table.SetEdge(0, index, table.Columns.Count, 1, edge, BorderStyle.Single, borderWidth, Colors.Black);
            }
        }

        protected static Unit GetWorkingWidth(PageSetup pageSetup)
        {
            // Page width minus the left and right margins. Landscape uses PageHeight because the
            // page size fields keep their portrait values.
            return (Unit)((float)(pageSetup.Orientation == Orientation.Portrait ? pageSetup.PageWidth : pageSetup.PageHeight) - (float)pageSetup.LeftMargin - (float)pageSetup.RightMargin);
        }

        protected static void SaveDocument(string fullFileNameRunSummaryReport, PdfDocumentRenderer pdfDocumentRenderer)
        {
            // Expects the renderer returned by RenderDocument.
            pdfDocumentRenderer.PdfDocument.Save(fullFileNameRunSummaryReport);
        }
        protected static PdfDocumentRenderer RenderDocument(Document document)
        {
            // The true argument asks the renderer for Unicode text encoding in the PDF.
            PdfDocumentRenderer pdfDocumentRenderer = new PdfDocumentRenderer(true)
            {
                Document = document                
            };
            pdfDocumentRenderer.RenderDocument();
            return pdfDocumentRenderer;
        }

        protected static Document CreateBlankDocument(string author, string title, string subject)
        {
            // MigraDocCore needs an image source implementation before it can render images. The
            // ??= assignment sets one only if none is set yet, so a source set earlier is kept.
            ImageSource.ImageSourceImpl ??= new PdfSharpCore.Utils.ImageSharpImageSource<Rgba32>();
            Document document = new Document();
            document.Info.Title = title;
            document.Info.Subject = subject;
            document.Info.Author = author;
            // Layout and styles are applied before the document is returned, so callers receive a
            // document ready for sections.
            SetDocumentLayout(document);
            DefineStyles(document);
            return document;
        }

        private static void DefineStyles(Document document)
        {
            // Normal is the base style. The other styles here take a cloned copy of its font, so
            // changing Normal afterwards does not change those copies.
            Style documentStyle = document.Styles["Normal"];
            documentStyle.Font.Name = "Arial";
            documentStyle.Font.Size = 9;
            documentStyle.Font.Bold = false;
            documentStyle.Font.Color = Colors.Black;

            Style styleHeader = document.Styles["Header"];
            styleHeader.Font = document.Styles.Normal.Font.Clone();
            styleHeader.Font.Size = 18;
            styleHeader.Font.Color = Color.Parse("0xFF00467F");

            Style styleHeading1 = document.Styles["Heading1"];
            styleHeading1.Font = document.Styles.Normal.Font.Clone();
            styleHeading1.Font.Size = 16;
            styleHeading1.Font.Color = Color.Parse("0xFF00467F");
            styleHeading1.ParagraphFormat.PageBreakBefore = false;

            Style styleHeading2 = document.Styles["Heading2"];
            styleHeading2.Font = document.Styles.Normal.Font.Clone();
            styleHeading2.Font.Size = 12;
            styleHeading2.Font.Color = Color.Parse("0xFF00467F");
            styleHeading2.ParagraphFormat.PageBreakBefore = false;

            Style styleHeading3 = document.Styles["Heading3"];
            styleHeading3.Font = document.Styles.Normal.Font.Clone();
            styleHeading3.Font.Bold = true;
            styleHeading3.Font.Underline = Underline.Single;
            styleHeading3.ParagraphFormat.PageBreakBefore = false;

            // AddStyle creates new styles derived from Normal, while Header, Heading1 to Heading3
            // and Footer already exist in a new document and are fetched by name.
            Style styleTableHeading = document.Styles.AddStyle("TableHeading", "Normal");
            styleTableHeading.Font = document.Styles.Normal.Font.Clone();
            styleTableHeading.Font.Bold = true;

            Style styleFooter = document.Styles["Footer"];
            styleFooter.Font = document.Styles.Normal.Font.Clone();

            // The passed and failed entry styles differ only in colour.
            Style styleVerificationResultsTableEntryPassed = document.Styles.AddStyle("VerificationResultsTableEntryPassedStyle", "Normal");
            styleVerificationResultsTableEntryPassed.Font = document.Styles.Normal.Font.Clone();
            styleVerificationResultsTableEntryPassed.Font.Bold = true;
            styleVerificationResultsTableEntryPassed.Font.Color = Color.Parse("0xFF00467F");

            Style styleVerificationResultsTableEntryFailed = document.Styles.AddStyle("VerificationResultsTableEntryFailedStyle", "Normal");
            styleVerificationResultsTableEntryFailed.Font = document.Styles.Normal.Font.Clone();
            styleVerificationResultsTableEntryFailed.Font.Bold = true;
            styleVerificationResultsTableEntryFailed.Font.Color = Color.Parse("0xFFFF0000");

            Style styleBulletList = document.Styles.AddStyle("BulletList", "Normal");
            styleBulletList.Font = document.Styles.Normal.Font.Clone();
            styleBulletList.ParagraphFormat.LeftIndent = 10;
            // ContinuePreviousList lets consecutive paragraphs in this style join one bullet list.
            styleBulletList.ParagraphFormat.ListInfo = new ListInfo()
            {
                ContinuePreviousList = true,
                ListType = ListType.BulletList1,
            };
        }

        protected static byte[] LoadImage(string name)
        {
            // The name is looked up among the resources of this assembly and must match exactly. A
            // missing resource throws ArgumentException instead of returning null.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    throw new ArgumentException("No resource with name " + name);
                }

                // The whole stream is read with a single Read call into a buffer of its full
                // length.
                int count = (int)stream.Length;
                byte[] data = new byte[count];
                stream.Read(data, 0, count);
                return data;
            }
        }

        protected static string GetBase64EncodedMigraDocFilenameFromByteArray(byte[] imageBytes)
        {
            // MigraDoc accepts this base64-prefixed string in place of an image file name, so no
            // image file has to be written.
            return "base64:" + Convert.ToBase64String(imageBytes);
        }

        protected static void InsertSpaceBefore(Section section, Unit spaceBefore)
        {
            // The gap comes from an empty paragraph that carries only the spacing.
            Paragraph paragraph = section.AddParagraph();
            paragraph.Format.SpaceBefore = spaceBefore;
        }

        protected static void InsertSpaceAfter(Section section, Unit spaceAfter)
        {
            Paragraph paragraph = section.AddParagraph();
            paragraph.Format.SpaceAfter = spaceAfter;
        }
    }
}
