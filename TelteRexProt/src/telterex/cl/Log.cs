/*
 * Carries two plain read-write values, a file size and a server time, with no checks; both start
 * at zero.
 */
namespace telterex.cl
{
    public class Log
    {
        private int fileSize;
        private long serverTime;

        public int FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }

        public long ServerTime
        {
            get { return serverTime; }
            set { serverTime = value; }
        }
    }
}
