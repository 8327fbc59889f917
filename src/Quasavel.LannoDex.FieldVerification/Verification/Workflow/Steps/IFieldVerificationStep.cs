/*
 * Defines a contract whose implementers expose only a read-only VerificationStepStatus value to
 * callers.
 */
using Quasavel.LannoDex.FieldVerification.Data.Verification;

namespace Quasavel.LannoDex.FieldVerification.Verification.Workflow.Steps
{
    public interface IFieldVerificationStep
    {
        VerificationStepStatus VerificationStepStatus { get; }
    }
}
