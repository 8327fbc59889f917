using System.ComponentModel;

namespace Quasavel.LannoDex.FieldVerification.Enumerations
{
    /// <summary> Values that represent the verification result.</summary>
    public enum VerificationResult
    {
        /// <summary> One or more device(s) of field verification failed. </summary>
        [Description("Any test/the test failed.")]
        Failed,

        /// <summary> All devices of the field verification passed. </summary>
        [Description("All tests/the test passed.")]
        Passed,
    }
}
