/*
 * A raw firmware reply and its integer error code; the getters match a pattern and return capture
 * group valueIndex, by default the first.
 */
namespace Quasavel.LannoDex.DeviceLogic
{
    using System.Text.RegularExpressions;

    internal interface IFwResponse
    {
        string ResponseString { get; }

        int ErrorCode { get; }

        int GetNumericParameterValue(Regex parameterPattern, int valueIndex = 1);
        string GetStringParameterValue(Regex parameterPattern, int valueIndex = 1);
    }
}
