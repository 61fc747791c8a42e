using System;

namespace ValteMex.Common.Utility
{
    public static class EnumHelper
    {
        /// <summary>
        /// Parses an enum value from its name or number, ignoring case.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            // Numeric text parses even when no member has that value; text that parses as neither
            // a name nor a number throws.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
