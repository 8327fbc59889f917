/*
 * Gives an enum value's display text: the DescriptionAttribute text on its declared field when
 * there is one, otherwise the value's ToString result.
 */
using System;
using System.Reflection;
using System.Linq;
using System.ComponentModel;

namespace Quasavel.LannoDex.FieldVerification.Enumerations
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum e)
        {
            var attribute =
              e?.GetType()
                .GetTypeInfo()
                ?.GetMember(e.ToString())
                .FirstOrDefault(member => member.MemberType == MemberTypes.Field)
                ?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .SingleOrDefault() as DescriptionAttribute;
            // A null enum gives null. A value with no matching field, such as an undefined number,
            // falls back to ToString.
            return attribute?.Description ?? e?.ToString();
        }
    }
}
