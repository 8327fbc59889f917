namespace Quasavel.LannoDex.FieldVerification.Data.Measurement
{
    /// <summary>
    /// Base class of the measured data of a verification test.
    /// </summary>
    internal abstract class MeasuredDataBase
    {
        /// <summary>
        /// Shared base so that a step can hold any measurement type; readers cast to the concrete
        /// class.
        /// </summary>
        protected MeasuredDataBase()
        {
        }
    }
}
