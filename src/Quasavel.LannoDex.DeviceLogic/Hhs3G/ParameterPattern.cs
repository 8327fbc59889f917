/*
 * Picks, for each device protocol, the regular expressions used to read parameter values. Every
 * property checks the protocol fixed at construction and returns the Regex with the same name from
 * Star.ParameterPattern or Xrp.ParameterPattern. Nothing is built or cached here, and the lookup
 * runs again on every read. The constructor accepts any protocol value, but a value other than
 * Star or Xrp makes every property throw InvalidOperationException when it is read. A new protocol
 * needs a case in every property's switch; a property without that case throws only when its
 * parameter is first parsed.
 */
using System;
using System.Text.RegularExpressions;

namespace Quasavel.LannoDex.DeviceLogic.Hhs3G
{
    /// <summary>
    /// Holds one protocol value and gives callers one place to ask for a parameter pattern by name,
    /// so they never branch on the protocol themselves. The class keeps no other state.
    /// </summary>
    internal class ParameterPattern
    {
        /// <summary>
        /// Stores the protocol without checking it. An undefined enum value, such as one made by
        /// casting an integer, is accepted here and fails only later, when a pattern property is
        /// read.
        /// </summary>
        internal ParameterPattern(ProtocolType protocolType)
        {
            this.ProtocolType = protocolType;
        }

        /// <summary>
        /// Private, with a private setter, and in this class set only by the constructor. An
        /// instance therefore answers with one protocol's patterns for its whole lifetime, and a
        /// caller that needs the other protocol's patterns needs a second instance.
        /// </summary>
        private ProtocolType ProtocolType { get; set; }

        #region General

        #region 2.2.12.3 Device actions

        /// <summary>
        /// Returns the shaker drive time pattern for the stored protocol. The pattern is fetched
        /// from the matching static pattern class on each read.
        /// </summary>
        internal Regex ShakerDriveTime
        {
            get
            {
                // This switch is repeated in every property below. Star and Xrp each map to their
                // own static pattern class, and any other value reaches the default branch.
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveTime;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveTime;
                    default:
                        // Thrown when the property is read, not when the object is built.
                        // Enum.ToString gives the number for an undefined value, so a protocol
                        // cast from 7 puts 7 into the message. That tells an out-of-range value
                        // apart from a named value that lacks a case.
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the direction-of-rotation pattern for the shaker drive. The Star or Xrp member
        /// is chosen by the protocol stored at construction.
        /// </summary>
        internal Regex ShakerDriveDirectionOfRotation
        {
            get
            {
                // With Star or Xrp stored, this returns whatever the chosen static member yields.
                // A null from that member would be passed straight to the caller, because nothing
                // here checks the result.
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveDirectionOfRotation;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveDirectionOfRotation;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Supplies the shaker drive maximum speed pattern. The caller applies the returned Regex
        /// to the device text; this property only selects which protocol's expression is used.
        /// </summary>
        internal Regex ShakerDriveMaxSpeed
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveMaxSpeed;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveMaxSpeed;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Supplies the shaker drive acceleration ramp pattern. The same rules apply: Star and Xrp
        /// are served, and any other value throws when read.
        /// </summary>
        internal Regex ShakerDriveAccelerationRamp
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveAccelerationRamp;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveAccelerationRamp;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.4 Get variable device data  

        /// <summary>
        /// Returns the shaker drive status pattern. This is the first property in the data-reading
        /// group, and it follows the same protocol dispatch as the action properties above.
        /// </summary>
        internal Regex ShakerDriveStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the pattern for the shaker drive's current speed, taken from whichever static
        /// pattern class matches the stored protocol.
        /// </summary>
        internal Regex ShakerDriveCurrentSpeed
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveCurrentSpeed;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveCurrentSpeed;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.5 Device plate locking device commands

        /// <summary>
        /// Returns the plate lock drive's predefined-position pattern. This property starts the
        /// plate lock group, and its dispatch is the same as for the shaker properties.
        /// </summary>
        internal Regex PlateLockDrivePredefinedPosition
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.PlateLockDrivePredefinedPosition;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.PlateLockDrivePredefinedPosition;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the plate lock drive speed pattern for the stored protocol. A protocol other
        /// than Star or Xrp throws here as it does in every other property.
        /// </summary>
        internal Regex PlateLockDriveSpeed
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.PlateLockDriveSpeed;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.PlateLockDriveSpeed;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the plate lock drive acceleration pattern, chosen by the same two-way switch.
        /// </summary>
        internal Regex PlateLockDriveAcceleration
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.PlateLockDriveAcceleration;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.PlateLockDriveAcceleration;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.4 Get variable device data  

        /// <summary>
        /// Returns the plate lock drive status pattern. It is grouped separately from the plate
        /// lock command patterns but resolves the same way.
        /// </summary>
        internal Regex PlateLockDriveStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.PlateLockDriveStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.PlateLockDriveStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.6 Smart adapter device commands

        /// <summary>
        /// Returns the smart adapter curve pattern from Star.ParameterPattern or
        /// Xrp.ParameterPattern, depending on the stored protocol.
        /// </summary>
        internal Regex SmartAdapterCurve
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.SmartAdapterCurve;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.SmartAdapterCurve;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.8 Device temperature control commands

        /// <summary>
        /// Returns the temperature sensor serial numbers pattern for the stored protocol. How many
        /// serial numbers one match holds is decided by the returned expression, not by this class.
        /// </summary>
        internal Regex TemperatureSensorSerialNumbers
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureSensorSerialNumbers;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureSensorSerialNumbers;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the temperature controller target temperature pattern. Only the protocol decides
        /// which expression comes back; no unit or range is checked here.
        /// </summary>
        internal Regex TemperatureControllerTargetTemperature
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerTargetTemperature;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerTargetTemperature;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the temperature controller timeout pattern. The value is read fresh from the
        /// protocol's static class each time the property is accessed.
        /// </summary>
        internal Regex TemperatureControllerTimeout
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerTimeout;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerTimeout;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the temperature controller supervision tolerance pattern. It is kept separate
        /// from the security tolerance pattern below, and each is looked up by its own name.
        /// </summary>
        internal Regex TemperatureControllerSupervisionTolerance
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerSupervisionTolerance;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerSupervisionTolerance;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the temperature controller security tolerance pattern. Star and Xrp are both
        /// served, and anything else throws InvalidOperationException.
        /// </summary>
        internal Regex TemperatureControllerSecurityTolerance
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerSecurityTolerance;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerSecurityTolerance;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.9 Get variable temperature control data  

        /// <summary>
        /// Returns the temperature controller status pattern. This property opens the group that
        /// reads temperature control data, as opposed to sending temperature commands.
        /// </summary>
        internal Regex TemperatureControllerStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the pattern for the controller's current sensor value. Like every property here,
        /// it switches on the stored protocol each time it is read.
        /// </summary>
        internal Regex TemperatureControllerCurrentSensorValue
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TemperatureControllerCurrentSensorValue;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TemperatureControllerCurrentSensorValue;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.11 Get variable device data

        /// <summary>
        /// Returns the technical status pattern for the stored protocol, taken from the matching
        /// static pattern class.
        /// </summary>
        internal Regex TechnicalStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.TechnicalStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.TechnicalStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the smart adapter data pattern. This is a separate member from the smart adapter
        /// curve pattern above, and each protocol class supplies both.
        /// </summary>
        internal Regex SmartAdapterData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.SmartAdapterData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.SmartAdapterData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the error code pattern. A parser that needs it for an unsupported protocol gets
        /// InvalidOperationException rather than a null Regex.
        /// </summary>
        internal Regex ErrorCode
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ErrorCode;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ErrorCode;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the firmware version pattern for the stored protocol. Whatever the static member
        /// returns is passed through unchanged.
        /// </summary>
        internal Regex FirmwareVersion
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.FirmwareVersion;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.FirmwareVersion;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the initialize status pattern, chosen by the same Star or Xrp switch.
        /// </summary>
        internal Regex InitializeStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.InitializeStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.InitializeStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        #region 2.2.12.13 Get complete device datasets  

        /// <summary>
        /// Returns the recorder buffer selection pattern. This property starts the group for
        /// complete recorder datasets.
        /// </summary>
        internal Regex RecorderBufferSelection
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.RecorderBufferSelection;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.RecorderBufferSelection;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the pattern for the recorder's total number of data. Its lookup does not depend
        /// on any of the other recorder properties.
        /// </summary>
        internal Regex RecorderTotalNumberOfData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.RecorderTotalNumberOfData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.RecorderTotalNumberOfData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the recorder data field settings pattern from the static class that matches the
        /// stored protocol.
        /// </summary>
        internal Regex RecorderDataFieldSettings
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.RecorderDataFieldSettings;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.RecorderDataFieldSettings;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the recorder data pattern. Nothing here links it to the field settings or
        /// total-count patterns; callers combine the matches themselves.
        /// </summary>
        internal Regex RecorderData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.RecorderData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.RecorderData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the heater shaker configuration data pattern for the stored protocol.
        /// </summary>
        internal Regex HeaterShakerConfigurationData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.HeaterShakerConfigurationData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.HeaterShakerConfigurationData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the shaker drive initialization metadata pattern. This is the last member of the
        /// complete-dataset group.
        /// </summary>
        internal Regex ShakerDriveInitializationMetaData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.ShakerDriveInitializationMetaData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.ShakerDriveInitializationMetaData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the verification data pattern. Like the three properties after it, it sits
        /// outside the region groupings but dispatches in the same way.
        /// </summary>
        internal Regex VerificationData
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.VerificationData;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.VerificationData;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the verification status pattern from Star.ParameterPattern or
        /// Xrp.ParameterPattern, depending on the protocol set at construction.
        /// </summary>
        internal Regex VerificationStatus
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.VerificationStatus;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.VerificationStatus;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the heater power pattern for the stored protocol. Any protocol other than Star
        /// or Xrp throws when the property is read.
        /// </summary>
        internal Regex HeaterPower
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.HeaterPower;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.HeaterPower;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Declared public, but the containing class is internal, so the property is still visible
        /// only inside its assembly, like the internal members.
        /// </summary>
        public Regex HardwareTemperatureLimit
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.HardwareTemperatureLimit;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.HardwareTemperatureLimit;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        // 0.32.07.02	Storage of verification data to NorFlash

        public Regex VerificationIndexStorage
        {
            // Returns the verification index storage pattern. It is the first of three storage
            // patterns that sit under the storage heading above.
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.VerificationIndexStorage;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.VerificationIndexStorage;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the verification data storage pattern. Each storage pattern is a separate member
        /// and is looked up on its own.
        /// </summary>
        public Regex VerificationDataStorage
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.VerificationDataStorage;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.VerificationDataStorage;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        /// <summary>
        /// Returns the verification status storage pattern. It follows the same Star and Xrp
        /// dispatch and the same read-time exception as every other property.
        /// </summary>
        public Regex VerificationStatusStorage
        {
            get
            {
                switch (ProtocolType)
                {
                    case ProtocolType.Star:
                        return Star.ParameterPattern.VerificationStatusStorage;
                    case ProtocolType.Xrp:
                        return Xrp.ParameterPattern.VerificationStatusStorage;
                    default:
                        throw new InvalidOperationException($"The defined {nameof(ProtocolType)} '{ProtocolType.ToString()} has not been defined.");
                }
            }
        }

        #endregion
    }
}
