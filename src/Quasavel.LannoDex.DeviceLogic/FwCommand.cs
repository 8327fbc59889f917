using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quasavel.LannoDex.DeviceLogic.Exceptions;

namespace Quasavel.LannoDex.DeviceLogic
{
    /// <summary>
    /// The FwCommand class represents a firmware command.
    /// </summary>
    internal sealed class FwCommand : IFwCommand
    {
        #region Constants

        /// <summary>
        /// This separator splits a parameter pattern into one piece per value and also joins the
        /// values of a single AddParameter call, so it must not appear inside a value's piece.
        /// </summary>
        private const char ValueSeparator = ' ';
        private const char DecimalPaddingChar = '0';

        #endregion Constants

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FwCommand"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameterString">The parameter string.</param>
        public FwCommand(string command, string parameterString = "")
        {
            this.Command = command;
            this.ParameterString = parameterString;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The command.
        /// </summary>
        public string Command { get; }

        /// <summary>
        /// The parameter string.
        /// </summary>
        public string ParameterString { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameterPattern">The parameter pattern.</param>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="value3">The value3.</param>
        /// <exception cref="Quasavel.LannoDex.DeviceLogic.Exceptions.ParameterNotAddableException">
        /// Cannot add parameter because the same paramaeter has already been added to the parameter string
        /// or
        /// Cannot add parameter because the value cannot be converted to a string that matches the value
        /// pattern.
        /// </exception>
        public void AddParameter(Regex parameterPattern, object value1, object value2 = null, object value3 = null)
        {
            // A parameter whose pattern already matches the string built so far is rejected, so
            // each parameter can be added only once. A pattern that also matches an empty string
            // can therefore never be added.
            if (parameterPattern.IsMatch(this.ParameterString))
            {
                throw new ParameterNotAddableException("Cannot add parameter because the same paramaeter has already been added to the parameter string");
            }

            var individualParameterPatterns = parameterPattern.ToString().Split(new[] { ValueSeparator }).ToList();

            // Only an IEnumerable<string> is expanded, and value2 and value3 are then ignored. A
            // plain string is not one, so it goes through the three-value list.
            var values = (value1 is IEnumerable<string>) ? (from object value in (System.Collections.IEnumerable)value1 select value).ToList()
                : new List<object>() { value1, value2, value3 };

            var index = 1;

            foreach (var value in values)
            {
                // The first null ends the call. Values after it are dropped, and values already
                // appended stay in ParameterString. A null value1 adds nothing at all.
                if (value == null)
                {
                    return;
                }

                // The separator goes only between values of this call. Nothing is inserted between
                // separate calls, so each pattern's piece must carry its own leading text.
                if (index > 1)
                {
                    this.ParameterString += ValueSeparator;
                }

                // The greedy group takes everything from the first '(' to the last ')' of the
                // piece, e.g. piece "xy([0-9]{3})" gives value pattern "([0-9]{3})". Passing more
                // values than the pattern has pieces makes the list indexer throw
                // ArgumentOutOfRangeException.
                var valuePattern = new Regex(new Regex(@"(\(.*\))").Match(individualParameterPatterns[index - 1]).Groups[1].Value);
                var valueString = value.ToString();
                if (value is int)
                {
                    int requiredMinLength;
                    // Only boxed int values are padded, to the first {n} count found in the value
                    // pattern: 7 with {3} becomes "007". Strings are used as given.
                    if (int.TryParse(new Regex(@"\{([0-9]+)\}").Match(valuePattern.ToString()).Groups[1].Value, out requiredMinLength))
                    {
                        valueString = valueString.PadLeft(requiredMinLength, DecimalPaddingChar);
                    }
                }

                if (!valuePattern.IsMatch(valueString))
                {
                    throw new ParameterNotAddableException("Cannot add parameter because the value cannot be converted to a string that matches the value pattern.");
                }

                // Replacing the value pattern's text keeps the literal part of the piece:
                // "xy([0-9]{3})" with "007" becomes "xy007".
                this.ParameterString += individualParameterPatterns[index - 1].Replace(valuePattern.ToString(), valueString);

                index++;
            }
        }

        #endregion Methods
    }
}
