using System.Text.RegularExpressions;
using Quasavel.LannoDex.DeviceLogic.Exceptions;

namespace Quasavel.LannoDex.DeviceLogic
{
    /// <summary>
    /// The FwResponse class represents a firmware response.
    /// </summary>
    internal sealed class FwResponse : IFwResponse
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FwResponse"/> class.
        /// </summary>
        /// <param name="responseString">The response string.</param>
        public FwResponse(string responseString)
        {
            this.ResponseString = responseString;
            // The error code is parsed during construction, so a response that does not fit the
            // format fails here with ErrorCodeNotExtractableException. A null response makes Regex
            // throw ArgumentNullException instead.
            this.ErrorCode = GetErrorCode(responseString);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the response string.
        /// </summary>
        /// <value>
        /// The response string.
        /// </value>
        public string ResponseString { get; private set; }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public int ErrorCode { get; private set; }

        #endregion Properties

        #region Methods

        #region Interface IFwResponse

        /// <summary>
        /// Gets the numeric parameter value.
        /// </summary>
        /// <param name="parameterPattern">The parameter pattern.</param>
        /// <param name="valueIndex">Index of the value.</param>
        /// <returns>
        /// The numeric parameter value.
        /// </returns>
        /// <exception cref="Quasavel.LannoDex.DeviceLogic.Exceptions.ParameterNotExtractableException">Cannot get parameter because the parameter pattern ' + parameterPattern + ' does not match the response '
        ///             + this.ResponseString
        ///             + '</exception>
        public int GetNumericParameterValue(Regex parameterPattern, int valueIndex = 1)
        {
            if (!parameterPattern.IsMatch(this.ResponseString))
            {
                throw new ParameterNotExtractableException(@"Cannot get parameter because the parameter pattern '"
                    + parameterPattern
                    + @"' does not match the response '"
                    + this.ResponseString
                    + @"'");
            }

            // valueIndex is a regex group number, and 0 is the whole match. An unknown or
            // unmatched group yields an empty value, which int.Parse rejects with FormatException.
            // Digits beyond int range throw OverflowException.
            return int.Parse(parameterPattern.Match(this.ResponseString).Groups[valueIndex].Value);
        }

        /// <summary>
        /// Gets the string parameter value.
        /// </summary>
        /// <param name="parameterPattern">The parameter pattern.</param>
        /// <param name="valueIndex">Index of the value.</param>
        /// <returns>
        /// The string parameter value.
        /// </returns>
        /// <exception cref="Quasavel.LannoDex.DeviceLogic.Exceptions.ParameterNotExtractableException">Cannot get parameter because the parameter pattern ' + parameterPattern.ToString() + '
        ///             does not match the response ' + ResponseString + '
        /// </exception>
        public string GetStringParameterValue(Regex parameterPattern, int valueIndex = 1)
        {
            if (!parameterPattern.IsMatch(this.ResponseString))
            {
                throw new ParameterNotExtractableException(@"Cannot get parameter because the parameter pattern '" + parameterPattern + @"' does not match the response '" + this.ResponseString + @"'");
            }

            // Unlike the numeric variant, an unknown or unmatched group returns an empty string
            // instead of throwing.
            return parameterPattern.Match(this.ResponseString).Groups[valueIndex].Value;
        }

        #endregion Interface IFwResponse

        #region Privates

        /// <summary>Gets the error code.</summary>
        /// <param name="responseString">The response string.</param>
        /// <returns>The error code</returns>
        /// <exception cref="Quasavel.LannoDex.DeviceLogic.Exceptions.ErrorCodeNotExtractableException">The firmware response string does not match the defined format.</exception>
        private static int GetErrorCode(string responseString)
        {
            // The pattern is unanchored and everything after the letters is optional, so any
            // string containing two uppercase letters matches. Example: "DMLPid12er03/07" gives
            // master 3 and slave 7.
            var responseMatch = new Regex(@"[A-Z]{2,4}(id[0-9]*)?(er(?<MasterError>[0-9]+)([/](?<SlaveError>[0-9]+))?)?.*");
            if (!responseMatch.IsMatch(responseString))
            {
                throw new ErrorCodeNotExtractableException("The firmware response string does not match the defined format.");
            }

            var slaveError = responseMatch.Match(responseString).Groups["SlaveError"].Value;

            // A slave error takes precedence over the master error, so the example above yields 7.
            // int.Parse throws OverflowException for digit runs beyond int range.
            if (slaveError != string.Empty)
            {
                return int.Parse(slaveError);
            }

            var masterError = responseMatch.Match(responseString).Groups["MasterError"].Value;
            if (masterError != string.Empty)
            {
                return int.Parse(masterError);
            }

            // 0 means the response carried no er field.
            return 0;
        }

        #endregion Privates

        #endregion Methods
    }
}
