/*
 * Holds the instrument header values and the device results that a report needs, with several
 * inputs converted to display strings once in the constructor. The properties have private setters
 * and nothing in the class sets them again, so the text stays as it was first formatted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quasavel.LannoDex.FieldVerification.Reporting;

namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// This class contains the data needed to generate a field verification report.
    /// </summary>
    internal class FieldVerificationReportData
    {
        /// <summary>
        /// Reasons longer than this are shortened by ReportHelper.TruncateWithDots before they are
        /// stored.
        /// </summary>
        private const int MaxLengthOfReasonForVerification = 180;

        public FieldVerificationReportData(string instrumentName, string instrumentSerialNumber, string instrumentUserSoftwareVersion, DateTime dateTimeOfVerification, string location, string reasonForVerification, double ambientTemperature, string operatorName, string reportFileName, bool isIvdRSystem, List<DeviceVerificationReportData> verificationResults, bool isSimulated)
        {
            // Invariant culture keeps a dot as the decimal separator on any machine; for example
            // 21.47 becomes "21.5" and 20 becomes "20.0".
            AmbientTemperature = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", ambientTemperature);
            InstrumentName = instrumentName;
            InstrumentSerialNumber = instrumentSerialNumber;
            InstrumentUserSoftwareVersion = instrumentUserSoftwareVersion;
            // The date and the time are stored as separate strings. These custom formats use the
            // current culture, so the ":" in the time pattern becomes that culture's time
            // separator, and HH gives a 24-hour clock.
            DateOfVerification = dateTimeOfVerification.ToString("yyyy-MM-dd");
            TimeOfVerification = dateTimeOfVerification.ToString("HH:mm");
            Location = location;
            ReasonForVerification = ReportHelper.TruncateWithDots(reasonForVerification, MaxLengthOfReasonForVerification);
            OperatorName = operatorName;
            ReportFileName = reportFileName;
            IsIvdRSystem = isIvdRSystem;
            VerificationResults = verificationResults;
            IsSimulated = isSimulated;
        }

        public string InstrumentName { get; private set; }

        public string InstrumentSerialNumber { get; private set; }

        public string InstrumentUserSoftwareVersion { get; private set; }

        public string DateOfVerification { get; private set; }

        public string TimeOfVerification { get; private set; }

        public string Location { get; private set; }

        public string ReasonForVerification { get; private set; }

        public string AmbientTemperature { get; private set; }

        public string OperatorName { get; private set; }

        public string ReportFileName { get; private set; }

        public bool IsIvdRSystem { get; private set; }

        public List<DeviceVerificationReportData> VerificationResults { get; private set; }

        public bool IsSimulated { get; private set; }
    }
}
