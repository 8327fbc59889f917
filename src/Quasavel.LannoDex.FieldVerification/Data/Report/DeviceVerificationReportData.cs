/*
 * Bundles one device's serial and part numbers, its smart adapter numbers and the report data of
 * its four tests into one read-only record for the report. The overall pass flag is also wrapped
 * into an object here.
 */
namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    internal class DeviceVerificationReportData
    {
        public DeviceVerificationReportData(string deviceSerialNumber, string devicePartNumber, SpeedTestReportData speedTestReportData,
            OrbitTestReportData orbitTestReportData, ControlledHeatingReportData controlledHeatingReportData, HeatingCurveReportData heatingCurveReportData,
            bool overallResult, string smartAdapterPartNumber, string smartAdapterSerialNumber)
        {
            // The device serial and part number arguments are stored under the shorter names
            // SerialNumber and PartNumber. The test data objects are kept as the same references
            // the caller passed, not copied.
            SerialNumber = deviceSerialNumber;
            SpeedTestReportData = speedTestReportData;
            OrbitTestReportData = orbitTestReportData;
            ControlledHeatingReportData = controlledHeatingReportData;
            HeatingCurveReportData = heatingCurveReportData;
            // The overall result is the only member built here, from a plain bool, rather than
            // passed in ready-made.
            OverallResult = new OverAllResultReportData(overallResult);
            PartNumber = devicePartNumber;
            SmartAdapterPartNumber = smartAdapterPartNumber;
            SmartAdapterSerialNumber = smartAdapterSerialNumber;
        }

        public string SerialNumber { get; private set; }
        public string PartNumber { get; private set; }
        public string SmartAdapterPartNumber { get; private set; }
        public string SmartAdapterSerialNumber { get; private set; }
        public SpeedTestReportData SpeedTestReportData { get; private set; }
        public OrbitTestReportData OrbitTestReportData { get; private set; }
        public ControlledHeatingReportData ControlledHeatingReportData { get; private set; }
        public HeatingCurveReportData HeatingCurveReportData { get; private set; }
        public OverAllResultReportData OverallResult { get; private set; }
    }
}
