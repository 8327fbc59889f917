using System.Collections.Generic;

namespace Quasavel.LannoDex.FieldVerification.Data.Measurement
{
    /// <summary>
    /// Contains measured data of a speed test.
    /// </summary>
    internal class ShakerSpeedData : MeasuredDataBase
    {
        public ShakerSpeedData()
        {
        }

        /// <summary>
        /// The report shows this value rounded to whole rpm, e.g. 299.6 → "300".
        /// </summary>
        internal double AverageFrequencyInRpm { get; set; }

        internal List<int> MeasuredFrequenciesInRpm { get; set; }
    }
}
