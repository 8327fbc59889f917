/*
 * Lists the states a test can be in; each member carries an uppercase Description text, for
 * example "IN PROGRESS" for InProgress.
 */
using System.ComponentModel;

namespace Quasavel.LannoDex.FieldVerification.Enumerations
{
    /// <summary>
    /// Status of a test.
    /// </summary>
    public enum Status
    {
        [Description(("PENDING"))] Pending,
        [Description(("IN PROGRESS"))] InProgress,
        [Description(("DONE"))] Done,
        [Description(("ABORTED"))] Aborted,
    }
}
