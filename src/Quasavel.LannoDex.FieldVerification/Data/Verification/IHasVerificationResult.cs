using Quasavel.LannoDex.FieldVerification.Enumerations;

namespace Quasavel.LannoDex.FieldVerification.Data.Verification
{
    /// <summary>
    /// If an object implements this interface the object can return the verification result via its property.
    /// </summary>
    public interface IHasVerificationResult
    {
        /// <summary>
        /// Implementers expose one of two values: Failed or Passed.
        /// </summary>
        VerificationResult Result { get; }
    }
}
