using System.ComponentModel;

namespace Quasavel.LannoDex.FieldVerification.Enumerations
{
    /// <summary>
    /// Enum which describes the different field verification steps for one heater shaker.
    /// </summary>
    public enum VerificationStep
    {
        /// <summary>The shaker orbit test</summary>
        [Description("Orbit Test")]
        ShakerOrbitTest,

        /// <summary>The shaker speed test</summary>
        [Description("Speed Test")]
        ShakerSpeedTest,

        /// <summary>The heating curve</summary>
        [Description("Heating Curve")]
        HeatingCurveTest,

        /// <summary>The cool down of the heater shaker</summary>
        [Description("Cool Down")]
        CoolDown,

        /// <summary>Controll the heating of the heater shaker</summary>
        [Description("Controlled Heating")]
        ControlledHeating,

        /// <summary>Prepare the device for verification, i.e. lock tool plate, ...</summary>
        [Description("Preparation")]
        Preparation,

        /// <summary>Revert temperature offsets, ...</summary>
        [Description("Clean up")]
        CleanUp,

        /// <summary>No verification step</summary>
        [Description("None")]
        None,
    }
}
