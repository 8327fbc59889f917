/*
 * Holds three named color values as hex strings for shared use by reporting code.
 */
namespace Quasavel.LannoDex.FieldVerification.Reporting
{
    internal static class CustomColors
    {
        public const string QuasavelBlueHex = "#00467f";

        public const string QuasavelBlackHex = "#000000";

        public const string QuasavelRedHex = "#ff0000";
    }
}
