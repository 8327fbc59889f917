using System.ComponentModel;

namespace Quasavel.LannoDex.FieldVerification.Enumerations
{
    /// <summary>
    /// Enum which describes the return code of the field verification.
    /// </summary>
    public enum VerificationReturnCode
    {
        /// <summary>The field verification finished successfully.</summary>
        [Description("The field verification finished successfully.")]
        Success,

        /// <summary>The field verification was aborted by the user.</summary>
        [Description("The field verification was aborted by the user.")]
        AbortedByUser,

        /// <summary>An unexpected error occured.</summary>
        [Description("An unexpected error occured.")]
        UnexpectedError,

        /// <summary>A firmware command returned an error.</summary>
        [Description("A firmware command returned an error.")]
        FirmwareError
    }
}
