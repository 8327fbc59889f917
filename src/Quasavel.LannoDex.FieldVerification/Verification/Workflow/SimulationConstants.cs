/*
 * Holds the fixed values that simulated devices report in place of real readings: identity
 * numbers, target and measured orbit, shaker frequencies, the earlier verification record, and
 * temperature series for heating-curve and controlled-heating runs. FieldVerificationDevice reads
 * several of these when its simulation flag is set. CleanUpStep sleeps for StepTime before
 * passing.
 */
using System;
using System.Collections.Generic;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow
{
    /// <summary>
    /// Constants used in simulation mode
    /// </summary>
    internal class SimulationConstants
    {
        /// <summary>
        /// Passed to Thread.Sleep, so 5000 means a five-second pause wherever it is used.
        /// </summary>
        public const int StepTime = 5000; // simulate some processing

        /// <summary>
        /// Three repeats of the same ten values, ranging from 950 to 1080. Their mean is 1009, so
        /// the simulated speeds scatter around the 1000 rpm target.
        /// </summary>
        public static readonly List<int> MeasuredFrequenciesInRpm = new List<int> // measured frequencies should differ to demonstrate the different values
            {
                1000,1050,1080,980,960,1010,1070,950,970,1020,
                1000,1050,1080,980,960,1010,1070,950,970,1020,
                1000,1050,1080,980,960,1010,1070,950,970,1020
            }; // 30 values are returned by the devices

        /// <summary>
        /// Also reported as the orbit of the simulated earlier verification record.
        /// </summary>
        public const double TargetOrbitInMm = 2;
        /// <summary>
        /// Kept as strings. FieldVerificationDevice parses SmartAdapterPartNumber to int, so that
        /// value must stay numeric.
        /// </summary>
        public const string PartNumber = "16661616";
        public const string SmartAdapterPartNumber = "10120567";
        public const int SmartAdapterSerialNumber = 561651616;
        public const string TemperatureSensor1SerialNumber = "1234";
        public const string TemperatureSensor2SerialNumber = "5678";
        public const int SmartAdapterWeight = 100;

        /// <summary>
        /// Temperature of the simulated earlier record, paired with LastVerificationDate and
        /// TargetOrbitInMm in GetVerificationData.
        /// </summary>
        public const double LastVerificationTemperature = 56.7;
        /// <summary>
        /// 0.1 mm above TargetOrbitInMm, so a simulated orbit measurement differs from the target.
        /// </summary>
        public const double MeasuredOrbitInMm = 2.1;

        // with this year - 200 days we can simulate that not all devices require verification this year and next year.
        public static DateTime LastVerificationDate { get; } = DateTime.Now - TimeSpan.FromDays(200);

        // sensor 1
        public static readonly List<double> ControlledHeatingTemperatureValuesSensor1 = new List<double>
        {
            71, 70, 72, 68, 71, 70, 71, 71, 72, 68,
            69, 68, 68, 72, 68, 69, 71, 69, 71, 72,
            72, 72, 72, 71, 68, 72, 68, 69, 72, 69
        }; // 30 values are returned by the devices

        // sensor 2
        public static readonly List<double> ControlledHeatingTemperatureValuesSensor2 = new List<double>
        {
            71, 71, 71, 70, 70, 70, 71, 68, 68, 69,
            68, 70, 71, 69, 69, 69, 70, 70, 72, 71,
            71, 69, 68, 69, 68, 69, 72, 72, 70, 70
        }; // 30 values are returned by the devices

        // heating is faster at the beginning and then slows down
        public static readonly List<double> HeatingCurveTemperatureValuesSensor1 = new List<double>
        {
            29.6, 29.6, 29.6, 29.8, 29.8, 31.0, 31.0, 32.8, 32.8, 34.8,
            34.8, 36.8, 36.8, 39.0, 39.0, 40.9, 40.9, 42.7, 42.7, 44.5,
            44.5, 46.1, 46.1, 47.7, 47.7, 49.2, 49.2, 50.7, 50.7, 52.1,
            52.1, 53.3, 53.3, 54.5, 54.5, 55.8, 55.8, 56.9, 56.9, 58.0,
            58.0, 59.1, 59.1, 60.1, 60.1, 61.1, 61.1, 62.0, 62.0, 62.9,
            62.9, 63.8, 63.8, 64.6, 64.6, 65.5, 65.5, 66.3, 66.3, 67.1,
            67.1, 67.9, 67.9, 68.6, 68.6, 69.4, 69.4, 70.2, 70.2, 70.9,
            70.9, 71.6, 71.6, 72.3, 72.3, 73.0, 73.0, 73.7, 73.7, 74.4,
            74.4, 75.1, 75.1, 75.7, 75.7, 76.4, 76.4, 77.0, 77.0, 77.7,
            77.7, 78.4, 78.4, 79.0, 79.0, 79.6, 79.6, 80.2, 80.2, 80.8,
            80.8, 81.4, 81.4, 82.0, 82.0, 82.6, 82.6, 83.2, 83.2, 83.8,
            83.8, 84.4, 84.4, 84.9, 84.9, 85.5, 85.5, 86.1, 86.1, 86.7, 86.7
        };

        // sensor 2
        public static readonly List<double> HeatingCurveTemperatureValuesSensor2 = new List<double>
        {
            30.1, 29.8, 29.8, 29.8, 29.8, 31.2, 31.2, 32.9, 32.9, 34.7,
            34.7, 36.6, 36.6, 38.5, 38.5, 40.2, 40.2, 41.9, 41.9, 43.4,
            43.4, 44.9, 44.9, 46.3, 46.3, 47.6, 47.6, 48.8, 48.8, 50.0,
            50.0, 51.1, 51.1, 52.2, 52.2, 53.3, 53.3, 54.3, 54.3, 55.3,
            55.3, 56.3, 56.3, 57.2, 57.2, 58.1, 58.1, 58.9, 58.9, 59.8,
            59.8, 60.6, 60.6, 61.4, 61.4, 62.2, 62.2, 62.9, 62.9, 63.7,
            63.7, 64.4, 64.4, 65.2, 65.2, 65.9, 65.9, 66.6, 66.6, 67.4,
            67.4, 68.0, 68.0, 68.7, 68.7, 69.4, 69.4, 70.1, 70.1, 70.7,
            70.7, 71.4, 71.4, 72.0, 72.0, 72.7, 72.7, 73.3, 73.3, 73.9,
            73.9, 74.5, 74.5, 75.2, 75.2, 75.8, 75.8, 76.4, 76.4, 77.0,
            77.0, 77.6, 77.6, 78.2, 78.2, 78.8, 78.8, 79.4, 79.4, 80.0,
            80.0, 80.5, 80.5, 81.1, 81.1, 81.6, 81.6, 82.2, 82.2, 82.7, 82.7
        };

        /// <summary>
        /// Like the two sensor series above, this holds 121 values, the same count as
        /// HeatingTimeForHeatingCurve in FieldVerificationDevice. After the first few entries, each
        /// value appears twice in a row, rising from 30.0 to 82.9.
        /// </summary>
        public static readonly List<double> HeatingCurveTemperatureValuesReference = new List<double>
        {
            30.0, 30.0, 30.0, 30.2, 30.2, 31.2, 31.2, 32.9, 32.9, 34.7,
            34.7, 36.5, 36.5, 38.3, 38.3, 40.0, 40.0, 41.6, 41.6, 43.2,
            43.2, 44.6, 44.6, 46.0, 46.0, 47.3, 47.3, 48.6, 48.6, 49.8,
            49.8, 50.9, 50.9, 52.0, 52.0, 53.1, 53.1, 54.1, 54.1, 55.1,
            55.1, 56.0, 56.0, 57.0, 57.0, 57.9, 57.9, 58.7, 58.7, 59.6,
            59.6, 60.4, 60.4, 61.2, 61.2, 62.1, 62.1, 62.8, 62.8, 63.6,
            63.6, 64.3, 64.3, 65.1, 65.1, 65.8, 65.8, 66.5, 66.5, 67.2,
            67.2, 67.9, 67.9, 68.6, 68.6, 69.3, 69.3, 70.0, 70.0, 70.7,
            70.7, 71.4, 71.4, 72.0, 72.0, 72.6, 72.6, 73.3, 73.3, 73.9,
            73.9, 74.6, 74.6, 75.2, 75.2, 75.8, 75.8, 76.4, 76.4, 77.1,
            77.1, 77.7, 77.7, 78.3, 78.3, 78.9, 78.9, 79.5, 79.5, 80.0,
            80.0, 80.6, 80.6, 81.2, 81.2, 81.8, 81.8, 82.3, 82.3, 82.9, 82.9
        };
    }
}
