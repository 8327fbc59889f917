using System;
using System.Linq;
using System.Collections.Generic;
using Quasavel.LannoDex.DeviceLogic;
using Quasavel.LannoDex.DeviceLogic.Hhs3G;
using Quasavel.LannoDex.FieldVerification.Data.Exception;
using Quasavel.LannoDex.FieldVerification.Data.Verification;
using Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps;

namespace Quasavel.LannoDex.FieldVerification.Verification
{
    /// <summary>
    /// Interface of a HHS3G field verification device.
    /// </summary>
    internal interface IFieldVerificationDevice : IDevice, IHhs3GSpecificCommands
    {
        /// <summary>
        /// Gets the field verification steps.
        /// </summary>
        List<FieldVerificationStepBase> FieldVerificationSteps { get; }

        /// <summary>
        /// Gets the verification temperature in celsius.
        /// </summary>
        double VerificationTemperature { get; }

        /// <summary> Gets or sets the serial number of the HHS3G. </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// The communication used for this device.
        /// </summary>
        ICommunication Communication { get; }

        /// <summary>
        /// Gets the array of verification information (verification date, verification status, verification temperature, verification orbit) the device. The arrays have 30 entries.
        /// </summary>
        /// <param name="verificationDates">Out. The dates of the last 30 verification.</param>
        /// <param name="verificationStatus">Out. The verification statuses of the last 30 verification.</param>
        /// <param name="verificationTemperatures">Out. The verification temperatures of the last 30 verification.</param>
        /// <param name="verificationOrbits">Out. The verification orbits of the last 30 verification.</param>
        void GetVerificationData(out DateTime[] verificationDates, out int[] verificationStatus, out double[] verificationTemperatures, out double[] verificationOrbits);

        /// <summary> Gets or sets the serial number of the temperature sensor 1 of the HHS3G. </summary>
        string TemperatureSensor1SerialNumber { get; set; }

        /// <summary> Gets or sets the serial number of the temperature sensor 2 of the HHS3G. </summary>
        string TemperatureSensor2SerialNumber { get; set; }

        /// <summary>
        /// Gets the time in seconds The target temperature is kept to test the temperature stability.
        /// </summary>
        int TimeAtVerificationTemperature { get; }

        /// <summary>
        /// Gets the heating time in seconds of the heating curve test.
        /// </summary>
        int HeatingTimeForHeatingCurve { get; }

        /// <summary>
        /// Gets the power for heating used in the heating curve test.
        /// </summary>
        int PowerInWattForHeatingCurve { get; }

        /// <summary>
        /// Gets or sets the target orbit in mm.
        /// </summary>
        double TargetOrbitInMm { get; set; }

        /// <summary>
        /// Gets the target frequency given in rpm
        /// </summary>
        int TargetFrequencyInRpm { get; }

        /// <summary>
        /// gets or sets the part number
        /// </summary>
        string PartNumber { get; set; }

        /// <summary>
        /// gets or sets the smart adapter part number
        /// </summary>
        string SmartAdapterPartNumber { get; set; }

        /// <summary>
        /// gets or sets the smart adapter serial number
        /// </summary>
        string SmartAdapterSerialNumber { get; set; }

        /// <summary>
        /// Gets the target temperature for the heating curve test.
        /// </summary>
        double StartTemperatureForHeatingCurve { get; }

        /// <summary>
        /// Gets or sets the hardware safety temperature in celsius.
        /// </summary>
        double InitialHardwareSecurityTemperature { get; set; }

        /// <summary>
        /// Gets the 5% temporary hardware safety temperature for the heating (usually, when the set verification temperature is below 37°C).
        /// </summary>
        double MaximalTemperatureBeforeStartOfVerification { get; }

        /// <summary>
        /// Get data from the smart adapter
        /// </summary>
        ErrorCode GetSmartAdapterData(out int partNumber, out int serialNumber, out int weight);
    }
}
