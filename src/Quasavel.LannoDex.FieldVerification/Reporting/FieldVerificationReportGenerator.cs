/*
 * Builds a PDF verification report for shaker and heater devices with MigraDocCore, then stamps
 * and saves it through PdfSharpCore. GenerateHhsFieldVerificationReport stores the report data in
 * _reportData, and every private builder reads that field, so it must be called before any of
 * them. The document is built as a series of sections in a fixed order: a first page with general
 * data and a summary table, continuation summary sections while rows remain, and then a
 * temperature section and a shaker section for each device. The finished document is rendered,
 * given a diagonal watermark when the data is simulated, and written to the given path.
 * GetReportFileName is separate and builds a file name from a format string holding a date pattern
 * and a serial-number placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quasavel.LannoDex.FieldVerification.Data.Report;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Fields;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using Chart = MigraDocCore.DocumentObjectModel.Shapes.Charts.Chart;
using Row = MigraDocCore.DocumentObjectModel.Tables.Row;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;

namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    /// <summary>
    /// Report generator whose layout helpers (page setup, working width, spacing, row borders,
    /// image loading, rendering and saving) come from ReportGeneratorBase.
    /// </summary>
    internal class FieldVerificationReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Summary rows that fit on the first page next to the general information block. Results
        /// beyond this count go to continuation sections.
        /// </summary>
        private const int MaximumNumberOfEntriesVerificationResultsTableFirstPage = 12;
        /// <summary>
        /// Summary rows per continuation section. With 60 results the first page shows entries
        /// 0–11, one continuation shows 12–51 and a second shows 52–59.
        /// </summary>
        private const int MaximumNumberOfEntriesVerificationResultsTableContinuation = 40;
        private const string SimulationWatermarkText = "Simulation Mode";

        /// <summary>
        /// Set by GenerateHhsFieldVerificationReport and read by every builder below, so one
        /// instance holds the state of one report at a time.
        /// </summary>
        private FieldVerificationReportData _reportData;

        /// <summary>
        /// Runs the steps in a fixed order: build the content model, render it, draw the watermark
        /// on the rendered pages, then save. The watermark needs the rendered PdfDocument pages, so
        /// it cannot move before RenderDocument, and it must come before SaveDocument to appear in
        /// the file.
        /// </summary>
        public void GenerateHhsFieldVerificationReport(FieldVerificationReportData reportData, string reportFilePath)
        {
            // Stored first because CreateDocumentContent and the watermark step read it through
            // the field, not through a parameter.
            _reportData = reportData;

            var document = CreateBlankDocument(reportData.OperatorName, "HHS 3G Verification Report", "HHS 3G Verification Report");

            CreateDocumentContent(document);

            var pdfDocumentRenderer = RenderDocument(document);

            AddWatermarkForSimulationMode(pdfDocumentRenderer);

            SaveDocument(reportFilePath, pdfDocumentRenderer);
        }

        /// <summary>
        /// Adds the watermark only when the report data is flagged as simulated. Otherwise the
        /// rendered pages are left as they are.
        /// </summary>
        private void AddWatermarkForSimulationMode(PdfDocumentRenderer pdfDocumentRenderer)
        {
            if (_reportData.IsSimulated)
            {
                AddWatermark(pdfDocumentRenderer, SimulationWatermarkText);
            }
        }

        /// <summary>
        /// Draws the given text on every rendered page, rotated about the page centre along the
        /// diagonal that runs from bottom-left to top-right, in semi-transparent red.
        /// </summary>
        private void AddWatermark(PdfDocumentRenderer pdfDocumentRenderer, string watermarkText)
        {
            // Font size is in points and stays fixed, so a long text can run past the page edges.
            var watermarkFont = new XFont("Arial", 70);

            foreach (var page in pdfDocumentRenderer.PdfDocument.Pages)
            {
                // A fresh XGraphics per page, because rotation transforms build up on a graphics
                // object and must not carry over to the next page.
                var gfx = XGraphics.FromPdfPage(page);

                // Center the text into the content area of the page
                var actualSize = gfx.MeasureString(watermarkText, watermarkFont);

                // Rotating about the page centre needs three steps: move the origin to the centre,
                // rotate, and move it back. Without the outer translations the text would rotate
                // about the top-left corner and leave the page.
                gfx.TranslateTransform(page.Width / 2, page.Height / 2);
                // The angle is the page diagonal in degrees, negated so the text rises to the
                // right. On a 595 × 842 point portrait page, atan(842/595) ≈ 54.7°, so the text is
                // turned by −54.7°.
                gfx.RotateTransform(-Math.Atan((double)page.Height / (double)page.Width) * 180 / Math.PI);
                gfx.TranslateTransform(-page.Width / 2, -page.Height / 2);

                // Near/Near alignment makes the drawing point the top-left corner of the text box,
                // which the centring formula below relies on.
                var stringFormat = new XStringFormat
                {
                    Alignment = XStringAlignment.Near,
                    LineAlignment = XLineAlignment.Near
                };
                // Alpha 80 out of 255 keeps the report content under the text readable.
                XBrush brush = new XSolidBrush(XColor.FromArgb(80, 255, 0, 0));

                // Draw watermark text
                gfx.DrawString(watermarkText, watermarkFont, brush, new XPoint((page.Width - actualSize.Width) / 2, (page.Height - actualSize.Height) / 2), stringFormat);
            }
        }


        /// <summary>
        /// Builds the report file name from a format such as "Report_{}_#yyyyMMdd#". For serial
        /// "1234" this gives "Report_1234_" plus the current local date in yyyyMMdd form, plus
        /// ".pdf". The format must contain a #…# date pattern and a {} placeholder, or an
        /// ArgumentException names the missing part.
        /// </summary>
        public string GetReportFileName(string reportNameFormat, string instrumentSerialNumber)
        {

            // The pattern is greedy, so it spans from the first # to the last #. In "a#x#b#y#" the
            // captured format string is "x#b#y", not "x".
            var regEx = Regex.Match(reportNameFormat, @"#(.*)#");

            if (!regEx.Success)
            {
                throw new ArgumentException("DateTime formatting string missing. Add the formatting string enclosed by # characters.", nameof(reportNameFormat));
            }
            if (!reportNameFormat.Contains("{}"))
            {
                throw new ArgumentException("Placeholder for the serial number missing. The name format must include '{}' (without single quotes).", nameof(reportNameFormat));
            }

            // Read from the original format before the serial number is put in.
            var dateTimeFormatString = regEx.Groups[1].Value;
            // Every {} occurrence receives the serial number, not only the first.
            var reportName = reportNameFormat.Replace("{}", instrumentSerialNumber);
            // Replaces the whole #…# span, hashes included, with the local time formatted by the
            // captured pattern. A pattern that is not a valid custom or standard format makes
            // ToString throw a FormatException.
            reportName = Regex.Replace(reportName, @"#.*#", DateTime.Now.ToString(dateTimeFormatString));

            // Case-sensitive check, so a name ending in ".PDF" still gets ".pdf" appended.
            if (!reportName.EndsWith(".pdf"))
            {
                reportName += ".pdf";
            }

            return reportName;
        }

        /// <summary>
        /// Sections are appended in document order, so this call order fixes the page order: first
        /// page, then summary continuations, then per-device detail pages.
        /// </summary>
        private void CreateDocumentContent(Document document)
        {
            AddFirstPage(document);

            // Continuations start at the first entry the first page could not hold. When all
            // results fit on the first page, no continuation section is made.
            if (_reportData.VerificationResults.Count > MaximumNumberOfEntriesVerificationResultsTableFirstPage)
            {
                AddContinuationOfVerificationResultsTable(document, MaximumNumberOfEntriesVerificationResultsTableFirstPage);
            }

            AddVerificationResultsForEachDevice(document);
        }

        /// <summary>
        /// Adds two sections per device, temperature then shaker, in the order of
        /// VerificationResults. Thirty devices give sixty detail sections.
        /// </summary>
        private void AddVerificationResultsForEachDevice(Document document)
        {
            foreach (var result in _reportData.VerificationResults)
            {
                AddVerificationResultPageTemperature(document, result);
                AddVerificationResultPageShaker(document, result);
            }
        }

        /// <summary>
        /// Each section gets its own layout, header and footer, because MigraDoc keeps these per
        /// section.
        /// </summary>
        private void AddVerificationResultPageTemperature(Document document, DeviceVerificationReportData result)
        {
            var section = document.AddSection();
            SetPageLayout(section.PageSetup, section.PageSetup.Orientation);

            AddHeader(section);
            AddGeneralDeviceInformation(section, result);
            AddTemperatureVerificationResults(section, result);
            AddFooter(section);
        }

        /// <summary>
        /// Same section setup as the temperature page but without the device information block. The
        /// device is identified only on its temperature page.
        /// </summary>
        private void AddVerificationResultPageShaker(Document document, DeviceVerificationReportData result)
        {
            var section = document.AddSection();
            SetPageLayout(section.PageSetup, section.PageSetup.Orientation);
            AddHeader(section);
            AddShakerVerificationResults(section, result);
            AddFooter(section);
        }

        /// <summary>
        /// Puts the speed and orbit blocks into one full-width, single-column table so their top
        /// and bottom rule lines line up across the page.
        /// </summary>
        private void AddShakerVerificationResults(Section section, DeviceVerificationReportData result)
        {
            InsertSpaceBefore(section, 50);
            section.AddParagraph("Shaker Verification HHS 3G").Style = "Heading2";

            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 4.0,
                BottomPadding = 4.0
            };
            var workingWidth = GetWorkingWidth(section.PageSetup);
            // The only column spans the full working width. The nested tables below split that
            // width again.
            table.AddColumn(workingWidth).Format.Alignment = ParagraphAlignment.Left;

            // Speed must come first: it draws the table's top rule on row 0. The orbit block adds
            // only a bottom rule, which sits below the speed block's own bottom rule.
            AddSpeedResultData(table, workingWidth, result.SpeedTestReportData);
            AddOrbitResultData(table, workingWidth, result.OrbitTestReportData);

            section.Add(table);
        }

        /// <summary>
        /// Adds three rows to the outer table: heading, measured values and process status. Rule
        /// lines go above the heading (row 0 of the outer table) and below the status row.
        /// </summary>
        private void AddSpeedResultData(Table table, Unit columnWidth, SpeedTestReportData result)
        {
            table.AddRow().Cells[0].AddParagraph("Speed").Style = "Heading3";
            SetTableRowBorderStyles(table, Edge.Top, 0, 0.75);

            table.AddRow().Cells[0].Elements.Add(GetSpeedDataTable(columnWidth, result));
            table.AddRow().Cells[0].Elements.Add(GetProcessStatus(columnWidth, result));
            // Rows.Count − 1 is the status row just added, so the rule closes the speed block.
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);
        }

        /// <summary>
        /// Two-column label/value table. Each column takes half of columnWidth, so the table fills
        /// the outer cell exactly. Values are put in as given, with no formatting here.
        /// </summary>
        private DocumentObject GetSpeedDataTable(Unit columnWidth, SpeedTestReportData result)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            table.AddColumn(columnWidth / 2).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth / 2).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Target frequency [rpm]:");
            firstRow.Cells[1].AddParagraph(result.TargetFrequency);

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("Admissible frequency deviation [rpm]:");
            secondRow.Cells[1].AddParagraph(result.DeviationSpecificationSpeed);

            var thirdRow = table.AddRow();
            thirdRow.Cells[0].AddParagraph("Measured frequency [rpm]:");
            thirdRow.Cells[1].AddParagraph(result.MeasuredFrequency);

            return table;
        }

        /// <summary>
        /// Mirrors AddSpeedResultData but draws no top rule, because the speed block's bottom rule
        /// already separates the two blocks.
        /// </summary>
        private void AddOrbitResultData(Table table, Unit columnWidth, OrbitTestReportData result)
        {
            table.AddRow().Cells[0].AddParagraph("Orbit").Style = "Heading3";

            table.AddRow().Cells[0].Elements.Add(GetOrbitDataTable(columnWidth, result));
            table.AddRow().Cells[0].Elements.Add(GetProcessStatus(columnWidth, result));
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);
        }

        /// <summary>
        /// Same half-and-half layout as GetSpeedDataTable, with orbit values in millimetres.
        /// </summary>
        private DocumentObject GetOrbitDataTable(Unit columnWidth, OrbitTestReportData result)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            table.AddColumn(columnWidth / 2).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth / 2).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Target orbit [mm]:");
            firstRow.Cells[1].AddParagraph(result.TargetOrbit);

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("Admissible orbit deviation [mm]:");
            secondRow.Cells[1].AddParagraph(result.DeviationSpecificationOrbit);

            var thirdRow = table.AddRow();
            thirdRow.Cells[0].AddParagraph("Measured orbit [mm]:");
            thirdRow.Cells[1].AddParagraph(result.MeasuredOrbit);

            return table;
        }

        /// <summary>
        /// Unlike the shaker page, the outer table has two columns of half the working width.
        /// Nested tables go into column 0, and the note rows are merged across both columns.
        /// </summary>
        private void AddTemperatureVerificationResults(Section section, DeviceVerificationReportData result)
        {
            InsertSpaceBefore(section, 20);
            section.AddParagraph("Temperature Verification HHS 3G").Style = "Heading2";

            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 4.0,
                BottomPadding = 4.0
            };
            // Half the working width. Callees get this half-width, so their own width math starts
            // from half the page.
            var columnWidth = GetWorkingWidth(section.PageSetup) / 2;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;

            // Target-temperature block first, because it draws the top rule on row 0 of the outer
            // table.
            AddControlledHeatingData(table, columnWidth, result.ControlledHeatingReportData);
            AddHeatingCurveData(table, columnWidth, result.HeatingCurveReportData);

            section.Add(table);
        }

        /// <summary>
        /// Adds heading, values, a merged notes row and a status row, then closes the block with a
        /// bottom rule under the status row.
        /// </summary>
        private void AddControlledHeatingData(Table table, Unit columnWidth, ControlledHeatingReportData result)
        {
            table.AddRow().Cells[0].AddParagraph("Target Temperature Control")
                .Style = "Heading3";
            SetTableRowBorderStyles(table, Edge.Top, 0, 0.75);

            table.AddRow().Cells[0].Elements.Add(GetControlledHeatingDataTable(columnWidth, result));

            // One cell holds several paragraphs: fixed text lines and the two measuring-system
            // serial numbers as bullet items.
            var notes = table.AddRow().Cells[0];
            ReportHelper.AddParagraphWithSpaceBefore(notes, "Temperature measuring system is NIST traceable and calibrated.", 8);
            ReportHelper.AddParagraphWithSpaceBefore(notes, "Serial Numbers used in this HHS:", 8);
            notes.AddParagraph(result.SerialNumberMeasuringSystem1).Style = "BulletList";
            notes.AddParagraph(result.SerialNumberMeasuringSystem2).Style = "BulletList";
            ReportHelper.AddParagraphWithSpaceBefore(notes, "Sensor certificates are available upon request. Please contact your local Quasavel representative.", 8);

            // Rows.Count − 1 is the notes row just filled. MergeRight = 1 joins its first cell
            // with the second so the notes span the full width.
            var rowNumber = table.Rows.Count - 1;
            table.Rows[rowNumber].Cells[0].MergeRight = 1;

            table.AddRow().Cells[0].Elements.Add(GetProcessStatus(columnWidth, result));
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);
        }

        /// <summary>
        /// Unlike the shaker tables, each column gets the full columnWidth passed in. With the half
        /// width used on the temperature page, the pair spans the whole working width.
        /// </summary>
        private DocumentObject GetControlledHeatingDataTable(Unit columnWidth, ControlledHeatingReportData result)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Verification temperature [°C]:");
            firstRow.Cells[1].AddParagraph(result.VerificationTemperature);

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("Measuring duration at verification temperature [s]:");
            secondRow.Cells[1].AddParagraph(result.TimeAtTemperature);

            var thirdRow = table.AddRow();
            thirdRow.Cells[0].AddParagraph("Admissible maximum temperature deviation [°C]:");
            thirdRow.Cells[1].AddParagraph(result.TemperatureDeviationSpecification);

            var fourthRow = table.AddRow();
            fourthRow.Cells[0].AddParagraph("Maximum deviation of measuring system 1 [°C] :");
            fourthRow.Cells[1].AddParagraph(result.MaximumDeviationMeasuringSystem1);

            var fifthRow = table.AddRow();
            fifthRow.Cells[0].AddParagraph("Maximum deviation of measuring system 2 [°C] :");
            fifthRow.Cells[1].AddParagraph(result.MaximumDeviationMeasuringSystem2);

            return table;
        }

        /// <summary>
        /// Same row pattern as the target-temperature block (heading, values, merged note, status)
        /// but with no top rule. The preceding block's bottom rule separates them.
        /// </summary>
        private void AddHeatingCurveData(Table table, Unit columnWidth, HeatingCurveReportData result)
        {
            table.AddRow().Cells[0].AddParagraph("Heat transfer test with constant power").Style = "Heading3";

            table.AddRow().Cells[0].Elements.Add(GetHeatingCurveDataTable(columnWidth, result));
            // The \r\n inside the string forces a line break within the single paragraph.
            ReportHelper.AddParagraphWithSpaceBefore(table.AddRow().Cells[0], "This test verifies the heat transfer from the base module to the Smart Adapter. \r\nThe measured value is also influenced by environmental conditions.", 8);

            // Refers to the note row added on the line above. The merge lets the text use both
            // columns.
            var rowNumber = table.Rows.Count - 1;
            table.Rows[rowNumber].Cells[0].MergeRight = 1;

            table.AddRow().Cells[0].Elements.Add(GetProcessStatus(columnWidth, result));
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);
        }

        /// <summary>
        /// Status line shared by all four test blocks, taking the result text and pass flag from
        /// ReportDataBase. The received width is halved for each of the two columns, so the table
        /// is as wide as the width passed: 16 cm on a shaker page gives 8 + 8, and 8 cm on a
        /// temperature page gives 4 + 4.
        /// </summary>
        private Table GetProcessStatus(Unit columnWidth, ReportDataBase result)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            columnWidth = columnWidth / 2;

            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Process Status:");
            // The text comes from TestResult, but the pass or fail style is chosen only by
            // TestResultPassed, so the two must agree for the colour to match the wording.
            firstRow.Cells[1].AddParagraph(result.TestResult).Style = result.TestResultPassed ? "VerificationResultsTableEntryPassedStyle" : "VerificationResultsTableEntryFailedStyle";

            return table;
        }

        /// <summary>
        /// Sets up a chart of measured and reference temperatures from the heating-curve data.
        /// Values are shown as markers only, because both line colours are transparent. The y axis
        /// starts at 15 °C with gridlines every 5 °C.
        /// </summary>
        private void GenerateLineChartForHeatingCurves(Chart chart, Unit columnWidth, HeatingCurveReportData result)
        {
            chart.Height = 200;
            chart.Width = columnWidth;
            // Together with the blanks added at both ends of each series, this leaves empty slots
            // before the first and after the last point instead of drawing them as zero.
            chart.DisplayBlanksAs = BlankType.NotPlotted;

            chart.BottomArea.AddLegend();

            chart.PlotArea.LineFormat.Width = 0.5;

            chart.XAxis.Title = new AxisTitle { Caption = "Time[s]", VerticalAlignment = VerticalAlignment.Center };
            chart.XAxis.LineFormat = new LineFormat { Width = 0.5 };

            chart.YAxis.Title = new AxisTitle { Caption = "Temperature [°C]", Orientation = 90, VerticalAlignment = VerticalAlignment.Center };
            chart.YAxis.HasMajorGridlines = true;
            chart.YAxis.MajorTick = 5;
            chart.YAxis.TickLabels = new TickLabels { Format = "0.#" };
            chart.YAxis.LineFormat = new LineFormat { Width = 0.5 };
            chart.YAxis.MajorTickMark = TickMarkType.Outside;
            // Temperatures below 15 °C fall outside the plotted range.
            chart.YAxis.MinimumScale = 15;

            var series1 = chart.SeriesCollection.AddSeries();
            series1.Name = "measured curve";
            series1.AddBlank();
            series1.Add(result.MeasuredTemperatureValues.ToArray());
            series1.AddBlank();
            series1.LineFormat.Color = Colors.Transparent;
            series1.MarkerStyle = MarkerStyle.Circle;
            series1.MarkerSize = 3;
            series1.MarkerForegroundColor = Colors.Transparent;
            series1.MarkerBackgroundColor = Colors.LightBlue;

            var series2 = chart.SeriesCollection.AddSeries();
            series2.Name = "reference curve";
            series2.AddBlank();
            series2.Add(result.ReferenceTemperatureValues.ToArray());
            series2.AddBlank();
            series2.LineFormat.Color = Colors.Transparent;
            series2.MarkerStyle = MarkerStyle.Square;
            series2.MarkerSize = 3;
            series2.MarkerForegroundColor = Colors.Transparent;
            series2.MarkerBackgroundColor = Colors.LightGreen;

            // The category axis gets 130 labels, and only every 20th index is labelled (0, 20, …,
            // 120), which keeps the axis readable. The label count is fixed and does not follow
            // the series length.
            var xseries = chart.XValues.AddXSeries();
            var sequence = new string[130];
            for (var i = 0; i < 130; i++)
            {
                sequence[i] = (i % 20 == 0 ? i.ToString() : string.Empty);
            }
            xseries.Add(sequence);
        }

        /// <summary>
        /// Two rows, the admissible and the measured average deviation, each column taking the full
        /// columnWidth as in the target-temperature table.
        /// </summary>
        private Table GetHeatingCurveDataTable(Unit columnWidth, HeatingCurveReportData result)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Admissible average temperature deviation (abs.) [°C]:");
            firstRow.Cells[1].AddParagraph(result.TemperatureDeviationSpecification);

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("Measured average temperature deviation (abs.) [°C]:");
            secondRow.Cells[1].AddParagraph(result.AverageTemperatureDeviation);

            return table;
        }

        /// <summary>
        /// Opens a device's detail pages with a heading carrying its serial number and a five-row
        /// block of bold labels and part and serial values for the device and its adapter.
        /// </summary>
        private void AddGeneralDeviceInformation(Section section, DeviceVerificationReportData result)
        {
            InsertSpaceBefore(section, 50);
            section.AddParagraph("Verification Quasavel Heater Shaker 3G: SN " + result.SerialNumber).Style = "Heading1";

            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                TopPadding = 8.0
            };

            // The bold format on the first column makes every label in it bold. The value column
            // stays regular.
            var columnOne = table.AddColumn(GetWorkingWidth(section.PageSetup) / 2);
            columnOne.Format.Alignment = ParagraphAlignment.Left;
            columnOne.Format.Font.Bold = true;

            table.AddColumn(GetWorkingWidth(section.PageSetup) / 2).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Device Name / ID:");
            firstRow.Cells[1].AddParagraph("Quasavel Heater Shaker 3G");

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("HHS 3G Part Number:");
            secondRow.Cells[1].AddParagraph(result.PartNumber);

            var thirdRow = table.AddRow();
            thirdRow.Cells[0].AddParagraph("HHS 3G Serial Number:");
            thirdRow.Cells[1].AddParagraph(result.SerialNumber);

            var fourthRow = table.AddRow();
            fourthRow.Cells[0].AddParagraph("Smart Adapter Part Number:");
            fourthRow.Cells[1].AddParagraph(result.SmartAdapterPartNumber);

            var fifthRow = table.AddRow();
            fifthRow.Cells[0].AddParagraph("Smart Adapter Serial Number:");
            fifthRow.Cells[1].AddParagraph(result.SmartAdapterSerialNumber);

            section.Add(table);
        }

        /// <summary>
        /// Adds one continuation section per 40 remaining summary entries by calling itself with
        /// the skip count raised by 40. It stops on the first call whose window is empty. For 60
        /// results: skip 12 gives 40 entries, skip 52 gives 8, skip 92 gives none and returns.
        /// </summary>
        private void AddContinuationOfVerificationResultsTable(Document document, int numberOfEntriesToSkip)
        {
            var verificationResults = _reportData.VerificationResults
                .Skip(numberOfEntriesToSkip)
                .Take(MaximumNumberOfEntriesVerificationResultsTableContinuation).ToList();

            // This check is the only stop condition for the recursion. An empty window adds no
            // section.
            if (verificationResults.Count() > 0)
            {
                var section = document.AddSection();
                SetPageLayout(section.PageSetup, section.PageSetup.Orientation);
                AddHeader(section);
                AddVerificationResultsSummaryTableContinuation(section, verificationResults);
                AddFooter(section);

                var nextNumberOfEntriesVerificationResultsTableToSkip = numberOfEntriesToSkip + MaximumNumberOfEntriesVerificationResultsTableContinuation;
                AddContinuationOfVerificationResultsTable(document, nextNumberOfEntriesVerificationResultsTableToSkip);
            }
        }

        /// <summary>
        /// Builds the same six-column table as the first page, with its own header row, for the
        /// given window of results.
        /// </summary>
        private void AddVerificationResultsSummaryTableContinuation(Section section, List<DeviceVerificationReportData> verificationResults)
        {
            InsertSpaceBefore(section, 50);
            section.AddParagraph("Verification Results (continuation)").Style = "TableHeading";

            var table = CreateVerificationResultsTableColumns(section);
            CreateHeaderResultsTable(table);

            CreateVerificationResultTable(table, verificationResults);

            // Row 0 is the header row, so the top rule sits above the column titles and the bottom
            // rule under the last result row.
            SetTableRowBorderStyles(table, Edge.Top, 0, 0.75);
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);

            section.Add(table);
        }

        /// <summary>
        /// Six columns in width units of 1, 1.5, 1, 1, 1 and 1.5, which add up to 7 sevenths, so
        /// the table fills the working width exactly. Header and result rows both write cells 0–5
        /// and rely on this count.
        /// </summary>
        private Table CreateVerificationResultsTableColumns(Section section)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 5.0,
                TopPadding = 2.0
            };

            var columnWidth = GetWorkingWidth(section.PageSetup) / 7;

            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth * 1.5).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth * 1.5).Format.Alignment = ParagraphAlignment.Left;

            return table;
        }

        /// <summary>
        /// One row per device: serial number, the four test results as plain text and the overall
        /// result. Only the overall cell is coloured by pass or fail.
        /// </summary>
        private void CreateVerificationResultTable(Table table, List<DeviceVerificationReportData> verificationResults)
        {
            foreach (var result in verificationResults)
            {
                var currentRow = table.AddRow();
                currentRow.Cells[0].AddParagraph(result.SerialNumber);
                currentRow.Cells[1].AddParagraph(result.ControlledHeatingReportData.TestResult);
                currentRow.Cells[2].AddParagraph(result.HeatingCurveReportData.TestResult);
                currentRow.Cells[3].AddParagraph(result.SpeedTestReportData.TestResult);
                currentRow.Cells[4].AddParagraph(result.OrbitTestReportData.TestResult);
                currentRow.Cells[5].AddParagraph(result.OverallResult.TestResult).Style = result.OverallResult.TestResultPassed ? "VerificationResultsTableEntryPassedStyle" : "VerificationResultsTableEntryFailedStyle";
            }
        }

        /// <summary>
        /// The first page is the only section with general information and signature fields in its
        /// footer.
        /// </summary>
        private void AddFirstPage(Document document)
        {
            var section = document.AddSection();
            SetPageLayout(section.PageSetup, section.PageSetup.Orientation);

            AddHeader(section);
            AddGeneralInformation(section);
            AddVerificationResultsSummaryTable(section);
            AddFooterWithSignatureFields(section);
        }

        /// <summary>
        /// Shows at most the first 12 results and adds a note when more follow in the continuation
        /// sections.
        /// </summary>
        private void AddVerificationResultsSummaryTable(Section section)
        {
            InsertSpaceBefore(section, 20);
            section.AddParagraph("Verification Test Results").Style = "TableHeading";

            var table = CreateVerificationResultsTableColumns(section);
            CreateHeaderResultsTable(table);

            // Take works on counts below 12 too. With no results, only the header row is added,
            // and both rules then frame that row.
            CreateVerificationResultTable(table, _reportData.VerificationResults.Take(MaximumNumberOfEntriesVerificationResultsTableFirstPage).ToList());

            SetTableRowBorderStyles(table, Edge.Top, 0, 0.75);
            SetTableRowBorderStyles(table, Edge.Bottom, table.Rows.Count - 1, 0.75);

            section.Add(table);

            if (_reportData.VerificationResults.Count > MaximumNumberOfEntriesVerificationResultsTableFirstPage)
            {
                section.AddParagraph("The verification results summary table is continued on the next pages.");
            }

            InsertSpaceBefore(section, 20);

            section.AddParagraph("See verification details below.");
        }

        /// <summary>
        /// Fills cells 0–5 of a new row, so it must run right after the columns are created and
        /// before any result rows, to stay row 0. Only the overall-result title is bold.
        /// </summary>
        private static void CreateHeaderResultsTable(Table table)
        {
            var currentRow = table.AddRow();

            currentRow.Cells[0].AddParagraph("Serial Number");
            currentRow.Cells[1].AddParagraph("Temperature Control");
            currentRow.Cells[2].AddParagraph("Heat Transfer");
            currentRow.Cells[3].AddParagraph("Speed");
            currentRow.Cells[4].AddParagraph("Orbit");

            var cell = currentRow.Cells[5];
            cell.AddParagraph("Overall Result");
            cell.Format.Font.Bold = true;
        }

        /// <summary>
        /// Four columns of 2/7, 2/7, 2/7 and 1/7 of the working width: bold label, value,
        /// right-aligned bold label, value.
        /// </summary>
        private void AddGeneralInformation(Section section)
        {
            InsertSpaceBefore(section, 50);

            var table = new Table
            {
                LeftPadding = 4.0,
                RightPadding = 4.0,
                TopPadding = 8.0
            };

            var column0 = table.AddColumn(GetWorkingWidth(section.PageSetup) / 7 * 2);
            column0.Format.Alignment = ParagraphAlignment.Left;
            column0.Format.Font.Bold = true;
            table.AddColumn(GetWorkingWidth(section.PageSetup) / 7 * 2).Format.Alignment = ParagraphAlignment.Left;
            var column2 = table.AddColumn(GetWorkingWidth(section.PageSetup) / 7 * 2);
            column2.Format.Alignment = ParagraphAlignment.Right;
            column2.Format.Font.Bold = true;
            table.AddColumn(GetWorkingWidth(section.PageSetup) / 7 * 1).Format.Alignment = ParagraphAlignment.Left;

            var firstRow = table.AddRow();
            firstRow.Cells[0].AddParagraph("Instrument Name:");
            firstRow.Cells[1].AddParagraph(_reportData.InstrumentName);
            firstRow.Cells[2].AddParagraph("Date of Verification:");
            firstRow.Cells[3].AddParagraph(_reportData.DateOfVerification);

            var secondRow = table.AddRow();
            secondRow.Cells[0].AddParagraph("Instrument Serial No.:");
            secondRow.Cells[1].AddParagraph(_reportData.InstrumentSerialNumber);
            secondRow.Cells[2].AddParagraph("Time:");
            secondRow.Cells[3].AddParagraph(_reportData.TimeOfVerification);

            var thirdRow = table.AddRow();
            thirdRow.Cells[0].AddParagraph("Instrument User SW Version:");
            thirdRow.Cells[1].AddParagraph(_reportData.InstrumentUserSoftwareVersion);
            var rowNumber = table.Rows.Count - 1;
            // Rows with one long value merge cell 1 across columns 1–3, which leaves the second
            // label/value pair of that row unused.
            table.Rows[rowNumber].Cells[1].MergeRight = 2;

            var forthRow = table.AddRow();
            forthRow.Cells[0].AddParagraph("Location:");
            forthRow.Cells[1].AddParagraph(_reportData.Location);
            forthRow.Cells[2].AddParagraph("Ambient Temperature [°C]:");
            forthRow.Cells[3].AddParagraph(_reportData.AmbientTemperature);

            var fifthRow = table.AddRow();
            fifthRow.Cells[0].AddParagraph("Operator:");
            fifthRow.Cells[1].AddParagraph(_reportData.OperatorName);
            rowNumber = table.Rows.Count - 1;
            table.Rows[rowNumber].Cells[1].MergeRight = 2;

            var sixthRow = table.AddRow();
            sixthRow.Cells[0].AddParagraph("Reason for Verification:");
            sixthRow.Cells[1].AddParagraph(_reportData.ReasonForVerification);
            rowNumber = table.Rows.Count - 1;
            table.Rows[rowNumber].Cells[1].MergeRight = 2;

            var seventhRow = table.AddRow();
            seventhRow.Cells[0].AddParagraph("Report File:");
            seventhRow.Cells[1].AddParagraph(_reportData.ReportFileName);
            rowNumber = table.Rows.Count - 1;
            table.Rows[rowNumber].Cells[1].MergeRight = 2;

            section.Add(table);
        }

        /// <summary>
        /// Signature tables are added to the footer before the page-number table, so they appear
        /// above it.
        /// </summary>
        private void AddFooterWithSignatureFields(Section section)
        {
            AddSignatureFields(section);
            AddFooter(section);
        }

        /// <summary>
        /// Three equal columns, of which only the right one has content: the page number and total
        /// page count as "n / total", filled in by fields at render time. The left and middle cells
        /// hold empty paragraphs.
        /// </summary>
        private void AddFooter(Section section)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0
            };

            var columnWidth = GetWorkingWidth(section.PageSetup) / 3;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Justify;
            table.AddColumn(columnWidth).Format.Alignment = ParagraphAlignment.Right;

            var firstRow = table.AddRow();

            var cellOne = firstRow.Cells[0];
            cellOne.VerticalAlignment = VerticalAlignment.Center;
            cellOne.AddParagraph();

            var cellTwo = firstRow.Cells[1];
            cellTwo.VerticalAlignment = VerticalAlignment.Center;
            cellTwo.AddParagraph();

            var cellThree = firstRow.Cells[2];
            cellThree.VerticalAlignment = VerticalAlignment.Center;
            var paragraph = cellThree.AddParagraph();
            paragraph.AddPageField();
            paragraph.AddText(" / ");
            paragraph.AddNumPagesField();

            section.Footers.Primary.Add(table);
        }

        /// <summary>
        /// Adds one signature line for the operator, or two when the report is for an IVD-R system,
        /// where a laboratory manager line follows. Each line is a row of role, Date and Signature
        /// with a bottom rule to sign on.
        /// </summary>
        private void AddSignatureFields(Section section)
        {
            var signatureLabels = 1;

            if (_reportData.IsIvdRSystem)
            {
                signatureLabels = 2;
            }

            for (var i = 0; i < signatureLabels; i++)
            {
                var table = new Table
                {
                    LeftPadding = 0.0,
                    RightPadding = 0.0
                };
                // Column widths of 6, 3 and 3 twelfths add up to the full working width.
                table.AddColumn(GetWorkingWidth(section.PageSetup) / 12 * 6).Format.Alignment = ParagraphAlignment.Left;
                table.AddColumn(GetWorkingWidth(section.PageSetup) / 12 * 3).Format.Alignment = ParagraphAlignment.Left;
                table.AddColumn(GetWorkingWidth(section.PageSetup) / 12 * 3).Format.Alignment = ParagraphAlignment.Left;

                var firstRow = table.AddRow();

                var cellOne = firstRow.Cells[0];
                cellOne.VerticalAlignment = VerticalAlignment.Center;
                if (i == 0)
                {
                    cellOne.AddParagraph("Operator");
                }

                if (i == 1)
                {
                    cellOne.AddParagraph("Laboratory Manager");
                }

                var cellTwo = firstRow.Cells[1];
                cellTwo.VerticalAlignment = VerticalAlignment.Center;
                cellTwo.AddParagraph("Date");
                var cellThree = firstRow.Cells[2];
                cellThree.VerticalAlignment = VerticalAlignment.Center;
                cellThree.AddParagraph("Signature");

                // The bottom rule of row 0 is the line the form is signed on.
                SetTableRowBorderStyles(table, Edge.Bottom, 0, 0.75);

                section.Footers.Primary.Add(table);
                // An empty paragraph with 50 points of space after it keeps the signature blocks
                // apart and above the page-number row.
                section.Footers.Primary.AddParagraph().Format.SpaceAfter = 50;
            }
        }

        /// <summary>
        /// Header for every section: logo on the left and report title on the right over a bottom
        /// rule. It is rebuilt for each section that calls it.
        /// </summary>
        private void AddHeader(Section section)
        {
            var table = new Table
            {
                LeftPadding = 0.0,
                RightPadding = 0.0,
                BottomPadding = 4
            };
            table.AddColumn(GetWorkingWidth(section.PageSetup) / 2).Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn(GetWorkingWidth(section.PageSetup) / 2).Format.Alignment = ParagraphAlignment.Right;

            var firstRow = table.AddRow();
            var cellOne = firstRow.Cells[0];
            cellOne.VerticalAlignment = VerticalAlignment.Center;

            const string resourceName = "Quasavel.LannoDex.FieldVerification.Resources.HAM-ROB-Logo_RGB-blue_150.jpg";
            var paragraph = cellOne.AddParagraph();
            // The resource name works as the image's identifier, and the lambda loads the embedded
            // bytes through LoadImage when the image data is needed.
            var image = paragraph.AddImage(ImageSource.FromBinary(resourceName, () => LoadImage(resourceName)));
            image.Resolution = 250;
            // Width is set in points. Resolution is set too, and with Width set, the printed size
            // does not depend on the pixel size of the image.
            image.Width = 150;

            var cellTwo = firstRow.Cells[1];
            var paragraph1 = cellTwo.AddParagraph();
            paragraph1.AddText("HHS 3G Verification Report");
            paragraph1.Style = "Header";

            SetTableRowBorderStyles(table, Edge.Bottom, 0, 0.75);

            section.Headers.Primary.Add(table);
        }
    }
}
