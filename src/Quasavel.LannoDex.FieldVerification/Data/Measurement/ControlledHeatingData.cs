/*
 * Holds the results of a controlled heating test. The per-sensor maximum temperature deviations
 * feed the report, while the per-sensor temperature series are only kept here; all properties are
 * internal, settable and unvalidated.
 */
using System.Collections.Generic;

namespace Quasavel.LannoDex.FieldVerification.Data.Measurement
{
    /// <summary>
    /// Contains the measured data of a controlled heating test.
    /// </summary>
    internal class ControlledHeatingData : MeasuredDataBase
    {
        internal ControlledHeatingData()
        {
        }

        internal double MaximumTemperatureDeviationSensor1 { get; set; }

        internal double MaximumTemperatureDeviationSensor2 { get; set; }

        internal List<double> TemperatureValuesSensor1 { get; set; }

        internal List<double> TemperatureValuesSensor2 { get; set; }
    }
}
