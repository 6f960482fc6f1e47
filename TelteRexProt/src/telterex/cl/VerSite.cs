/*
 * Holds five strings and one byte array as private fields, each behind a get/set property that
 * stores and returns the value unchanged, with no checks; every field is null until set.
 */
namespace telterex.cl
{
    public class VerSite
    {
        private string name;
        private string url;
        private string path;
        private string hdrName;
        private string hdrValue;
        /// <summary>
        /// The setter keeps the caller's array itself, not a copy, so changing that array
        /// afterwards, or the one the getter returns, changes the body this object holds.
        /// </summary>
        private byte[] body;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public string HdrName
        {
            get { return hdrName; }
            set { hdrName = value; }
        }

        public string HdrValue
        {
            get { return hdrValue; }
            set { hdrValue = value; }
        }

        public byte[] Body
        {
            get { return body; }
            set { body = value; }
        }
    }
}
