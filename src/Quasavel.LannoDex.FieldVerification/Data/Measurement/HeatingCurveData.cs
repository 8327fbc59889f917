/*
 * Holds the results of a heating curve test. The average deviation and the reference and average
 * temperature series feed the report, while the per-sensor series are only kept here; the lists
 * are null until set.
 */
using System.Collections.Generic;

namespace Quasavel.LannoDex.FieldVerification.Data.Measurement
{
    /// <summary>
    /// Contains the measured data of a heating curve test.
    /// </summary>
    internal class HeatingCurveData : MeasuredDataBase
    {
        internal HeatingCurveData()
        {
        }

        internal double AverageTemperatureDeviation { get; set; }

        internal List<double> ReferenceTemperatureValues { get; set; }

        internal List<double> AverageTemperatureValues { get; set; }

        internal List<double> TemperatureValuesSensor1 { get; set; }

        internal List<double> TemperatureValuesSensor2 { get; set; }
    }
}
