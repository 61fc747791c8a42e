/*
 * Option names matched, after lowercasing, against request options and written into option
 * acknowledgements.
 */
namespace TFTPServer.Service
{
    public static class OptionsNames
    {
        public const string BLKSIZE = "blksize";
        public const string TSIZE = "tsize";
        public const string TIMEOUT = "timeout";
    }
}
