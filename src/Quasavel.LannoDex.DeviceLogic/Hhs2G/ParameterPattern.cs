/*
 * Picks, per instance, which firmware protocol's regular expressions the device logic uses, so
 * callers can ask for a pattern by meaning without branching on the protocol themselves. The
 * protocol is fixed once in the constructor and kept in a private property. Every Regex property
 * then switches on it and returns the like-named member of either Star.ParameterPattern or
 * Xrp.ParameterPattern. Nothing is cached here, so each read repeats the switch, and the protocol
 * is not checked until a property is first read.
 */
using System;
using System.Text.RegularExpressions;

namespace Quasavel.LannoDex.DeviceLogic.Hhs2G
{
  /// <summary>
  /// helps to handle the different firmware protocols (star and xrp).
  /// </summary>
  internal class ParameterPattern
  {
    /// <summary>
    /// Stores the protocol without validating it. An enum value other than Star or Xrp, such as
    /// (ProtocolType)99, still constructs fine and only fails later, when any pattern property is
    /// read.
    /// </summary>
    internal ParameterPattern(ProtocolType protocolType)
    {
      // Inside this class the simple name ProtocolType refers to this property, yet
      // ProtocolType.Star in the switches still reaches the enum member. C# allows a member to
      // share its type's name and resolves such member access to the type when the property has
      // that same type.
      ProtocolType = protocolType;
    }

    /// <summary>
    /// The setter is private and is used only by the constructor, so an instance answers for one
    /// protocol for its whole life. Using a different protocol means creating a new
    /// ParameterPattern.
    /// </summary>
    private ProtocolType ProtocolType { get; set; }

    /// <summary>
    /// This is the template for every property below: read the stored protocol, return the matching
    /// member from the Star or Xrp pattern type, and throw for anything else. Adding a pattern
    /// means adding the member to both of those types and a property with the same three arms here.
    /// </summary>
    internal Regex ShakerDriveTime
    {
      get
      {
        // The switch is evaluated on every access. With ProtocolType.Xrp, for example, reading
        // ShakerDriveTime lands on the second case and returns
        // Xrp.ParameterPattern.ShakerDriveTime.
        switch (ProtocolType)
        {
          case ProtocolType.Star: return Star.ParameterPattern.ShakerDriveTime;
          case ProtocolType.Xrp: return Xrp.ParameterPattern.ShakerDriveTime;
          // Reached for any value without a case. An undefined enum value turns into its number
          // when concatenated, so (ProtocolType)99 gives a message containing 99. Adding a new
          // protocol to the enum needs a new case in every property of this class, or each of them
          // throws here for it.
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch as ShakerDriveTime. The case bodies sit on separate lines but behave
    /// identically.
    /// </summary>
    internal Regex ShakerDriveDirectionOfRotation
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.ShakerDriveDirectionOfRotation;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.ShakerDriveDirectionOfRotation;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// As with the other shaker drive properties, only the stored protocol decides which pattern
    /// comes back; the text being parsed plays no part in the choice.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Both protocol types must expose a member of exactly this name, assignable to Regex, or this
    /// getter stops compiling.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Returns whatever object the protocol type exposes. Whether that is one shared Regex or a new
    /// one per read is decided there, not here.
    /// </summary>
    internal Regex ShakerDriveMovingState
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.ShakerDriveMovingState;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.ShakerDriveMovingState;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Reading this repeatedly on one instance always resolves to the same protocol branch, because
    /// the protocol cannot change after construction.
    /// </summary>
    internal Regex ShakerDriveRotationSpeed
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.ShakerDriveRotationSpeed;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.ShakerDriveRotationSpeed;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// The plate lock drive patterns use the same dispatch as the shaker ones. For an undefined
    /// protocol no property can succeed, so the failure shows up at whichever pattern is read
    /// first.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same three-arm switch. Star and Xrp are the only protocols with a pattern here.
    /// </summary>
    internal Regex PlateLockDriveMaxSpeed
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.PlateLockDriveMaxSpeed;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.PlateLockDriveMaxSpeed;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. Any protocol other than Star or Xrp throws the shared
    /// InvalidOperationException.
    /// </summary>
    internal Regex PlateLockDriveMoveTorque
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.PlateLockDriveMoveTorque;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.PlateLockDriveMoveTorque;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// The temperature controller properties start here. Like the rest, they carry no validation of
    /// their own and rely on the protocol chosen in the constructor.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch as the other temperature controller properties.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Resolved independently of the security tolerance property below. Each reads its own
    /// like-named member from the chosen protocol type.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. A protocol without a case throws here before any matching can happen.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same per-protocol lookup. Which values the pattern captures is defined in the Star or Xrp
    /// type, not here.
    /// </summary>
    internal Regex TemperatureSensorValues
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.TemperatureSensorValues;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.TemperatureSensorValues;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. The returned Regex comes straight from the protocol type, with nothing added
    /// or changed.
    /// </summary>
    internal Regex TemperatureControlStatus
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.TemperatureControlStatus;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.TemperatureControlStatus;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. The protocol check happens at this read, not when the instance is created.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// An unknown protocol raises an InvalidOperationException from this class. That is not a
    /// device error code, and callers parsing error codes get it before any matching is attempted.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. For Star it returns Star.ParameterPattern.FirmwareVersion; for Xrp, the Xrp
    /// member of the same name.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same three-arm switch.
    /// </summary>
    internal Regex HeatingUpStatus
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.HeatingUpStatus;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.HeatingUpStatus;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Kept apart from ErrorCode above. Each is looked up on its own, so the two protocol types
    /// must define both members.
    /// </summary>
    internal Regex TemperatureErrorNumber
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.TemperatureErrorNumber;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.TemperatureErrorNumber;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch.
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
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// The start index and the value count below are separate patterns, each resolved on its own
    /// per protocol.
    /// </summary>
    internal Regex StartIndexOfRequestedTemperatureData
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.StartIndexOfRequestedTemperatureData;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.StartIndexOfRequestedTemperatureData;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch as the start index property above.
    /// </summary>
    internal Regex NumberOfRequestedTemperatureDataValues
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.NumberOfRequestedTemperatureDataValues;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.NumberOfRequestedTemperatureDataValues;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch. Nothing here checks how the returned pattern relates to the start index or
    /// value count patterns.
    /// </summary>
    internal Regex RecordedTemperatureData
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.RecordedTemperatureData;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.RecordedTemperatureData;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Same dispatch.
    /// </summary>
    internal Regex TemperatureRecordingParameter
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.TemperatureRecordingParameter;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.TemperatureRecordingParameter;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

    /// <summary>
    /// Last of the dispatch properties. Any change to the error handling has to be repeated here
    /// and in every property above, because each switch carries its own default arm.
    /// </summary>
    internal Regex RequestParameterValue
    {
      get
      {
        switch (ProtocolType)
        {
          case ProtocolType.Star:
            return Star.ParameterPattern.RequestParameterValue;
          case ProtocolType.Xrp:
            return Xrp.ParameterPattern.RequestParameterValue;
          default: throw new InvalidOperationException("The defined ProtocolType '" + ProtocolType +
                                                       " has not been defined.");
        }
      }
    }

  }
}
