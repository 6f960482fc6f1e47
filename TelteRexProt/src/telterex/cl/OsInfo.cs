/*
 * Captures the running OS version, platform, OEM info and current culture once at construction,
 * and formats most of them on one line for reporting.
 */
using System;
using System.Globalization;

namespace telterex.cl
{
    public class OsInfo
    {
        #region Clss parameters
        private int osMaj;
        private int osMin;
        private short osSp;
        private int osBuild;
        private int osRev;
        private string osEdit;
        private int language;
        #endregion

        #region ctor
        public OsInfo() 
        {
            this.osMaj = System.Environment.OSVersion.Version.Major;
            this.osMin = System.Environment.OSVersion.Version.Minor;
            // Build and Revision read as -1 when the OS Version does not define them.
            this.osBuild = System.Environment.OSVersion.Version.Build;
            this.osRev = System.Environment.OSVersion.Version.Revision;
            // osSp receives the numeric PlatformID value of the OS, cast to short.
            this.osSp = (short)System.Environment.OSVersion.Platform;
            this.osEdit = Util.PlatformDetector.GetOEMInfo();
            // The culture is the one current on the constructing thread, so a later culture change
            // is not reflected.
            this.language = CultureInfo.CurrentCulture.LCID;
        } 
        #endregion

        #region ToString
        public override string ToString()
        {
            // osEdit is left out; version 5.2.1235.0, platform value 3 and LCID 1033 give
            // "OS:5.2.1235.0,Sp:3,Lang:1033".
            return string.Format("OS:{0}.{1}.{2}.{3},Sp:{4},Lang:{5}", 
                this.osMaj, this.osMin, this.osBuild, this.osRev, this.osSp, this.language);
        } 
        #endregion

        #region Properties
        public int OsMaj
        {
            get { return osMaj; }
            set { osMaj = value; }
        }

        public int OsMin
        {
            get { return osMin; }
            set { osMin = value; }
        }

        public short OsSp
        {
            get { return osSp; }
            set { osSp = value; }
        }

        public int OsBuild
        {
            get { return osBuild; }
            set { osBuild = value; }
        }

        public int OsRev
        {
            get { return osRev; }
            set { osRev = value; }
        }

        public string OsEdit
        {
            get { return osEdit; }
            set { osEdit = value; }
        }

        public int Language
        {
            get { return language; }
            set { language = value; }
        }
        #endregion
    }
}
