/*
 * A firmware command and its parameter text; AddParameter takes a pattern plus up to three values.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    using System.Text.RegularExpressions;

    internal interface IFwCommand
    {
        string Command { get; }
        string ParameterString { get; }

        void AddParameter(Regex parameterPattern, object value1, object value2 = null, object value3 = null);
    }
}
