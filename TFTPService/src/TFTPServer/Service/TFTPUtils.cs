using System;

namespace TFTPServer.Service
{
    internal sealed class TFTPUtils
    {
        private TFTPUtils() {}

        /// <summary>
        /// Class contains util methods for working with string values.
        /// </summary>
        public sealed class String
        {
            private String() {}

            /// <summary>
            /// Null stays null. A longer string is cut to size characters plus "...", so "abcdef"
            /// with size 4 gives "abcd...". A negative size throws from Substring.
            /// </summary>
            public static string Trim(string str, int size)
            {
                if (str == null)
                {
                    return null;
                }
                return str.Length <= size ? str : str.Substring(0, size) + "...";
            }
        }
    }
}
