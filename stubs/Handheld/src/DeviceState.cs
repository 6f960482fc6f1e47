// Stand-in for the handheld (not the product's code): the device's state that every process on
// this machine shares lives in files under ~/.handheld (HANDHELD_DIR overrides it).
using System;
using System.Collections.Generic;
using System.IO;

namespace Handheld
{
    public static class DeviceState
    {
        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("HANDHELD_DIR");
                if (String.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".handheld");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The key=value lines of ~/.handheld/system.txt, which a user edits (CradlePresent=1, PhoneOperatorName=X).</summary>
        public static string Get(string key, string def)
        {
            string file = Path.Combine(Folder, "system.txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    {
                        return line.Substring(eq + 1).Trim();
                    }
                }
            }
            return def;
        }
    }
}
