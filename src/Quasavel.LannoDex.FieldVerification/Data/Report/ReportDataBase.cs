/*
 * Stores a step's pass flag together with its "Passed" or "Failed" text, and gives derived report
 * classes virtual formatting helpers. All the helpers use invariant culture, so numbers always
 * print with a dot as separator.
 */
using System.Globalization;

namespace Quasavel.LannoDex.FieldVerification.Data.Report
{
    /// <summary>
    /// Base class of the report data of a verification step, holding the test result and formatting helpers.
    /// </summary>
    internal abstract class ReportDataBase
    {
        protected ReportDataBase(bool testResultPassed)
        {
            TestResultPassed = testResultPassed;
            TestResult = testResultPassed ? "Passed" : "Failed";
        }

        public bool TestResultPassed { get; private set; }

        public string TestResult { get; }

        protected virtual string ConvertDoubleToStringWithSign(double value, string format = "{0:0.0}")
        {
            // The plus sign is added only for values above zero: 2.34 gives "+2.3", -1.2 gives
            // "-1.2" and 0 gives "0.0". A value of 0.04 gives "+0.0", because the sign is chosen
            // before rounding.
            return value > 0 ? string.Format(CultureInfo.InvariantCulture, "+" + format, value) : string.Format(CultureInfo.InvariantCulture, format, value);
        }

        protected virtual string ConvertDoubleToString(double value, string format = "{0:0.0}")
        {
            return string.Format(CultureInfo.InvariantCulture, format, value);
        }

        protected virtual string ConvertIntegerToSpecificationString(int value)
        {
            return "≤ +/- " + value.ToString(CultureInfo.InvariantCulture);
        }

        protected virtual string ConvertDoubleToSpecificationString(double value, string format = "{0:0.0}", bool withPlusMinusSign = true)
        {
            // A value of 2.5 becomes "≤ +/- 2.5", or "≤ 2.5" when withPlusMinusSign is false.
            return withPlusMinusSign ? "≤ +/- " + string.Format(CultureInfo.InvariantCulture, format, value) : "≤ " + string.Format(CultureInfo.InvariantCulture, format, value);
        }
    }
}
