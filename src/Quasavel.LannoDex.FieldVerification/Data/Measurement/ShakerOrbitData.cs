/*
 * Holds the results of an orbit test: the average orbit in millimetres, which the report uses, and
 * the orbit measured on the X and Y axes of each sensor; nothing is computed here.
 */
namespace Quasavel.LannoDex.FieldVerification.Data.Measurement
{
    /// <summary>
    /// Contains the measured data of a orbit test.
    /// </summary>
    internal class ShakerOrbitData : MeasuredDataBase
    {
        internal ShakerOrbitData()
        {
        }

        internal double AverageOrbitInMm { get; set; }

        internal double MeasuredOrbitInMmSensor1Xaxis { get; set; }

        internal double MeasuredOrbitInMmSensor1Yaxis { get; set; }

        internal double MeasuredOrbitInMmSensor2Xaxis { get; set; }

        internal double MeasuredOrbitInMmSensor2Yaxis { get; set; }
    }
}
