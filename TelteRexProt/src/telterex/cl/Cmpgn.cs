/*
 * Holds campaign attribution details. The constructor loads the campaign ID and channel from a
 * registry key, and the other fields are set only through their properties. ToString renders every
 * field on one comma-separated line.
 */
using System;

namespace telterex.cl
{
    public class Cmpgn
    {
        private int channel;
        private int id;
        private int keyword;
        private int creative;
        private string referringUrl;
        private int landPage;
        private long downloadDate;
        private string cookie;

        public Cmpgn()
        {
            // Zeroing first gives defined values if the registry read below fails, and a failure
            // after Id is read leaves Id set and Channel at 0.
            Id = 0;
            Channel = 0;
            
            try
            {
                Util.RegKey rgCampain = new Util.RegKey();
                Id = rgCampain.GetInt("CampaignID", 0);
                Channel = rgCampain.GetInt("Channel", 0);
                rgCampain.Close();
            }
            catch (Exception cmpEx)
            {
              // Failures are only logged, and construction still completes.
              Util.Log.SrvrLog("Could not extract campaign details, err: {0}", cmpEx.Message);
            }
        }

        public override string ToString()
        {
            // Null strings print as empty, so a fresh object whose registry read failed gives
            // "chnl:0,id:0,key:0,crtv:0,ref:,landPg:0,downDate:0,cookie:".
            return string.Format("chnl:{0},id:{1},key:{2},crtv:{3},ref:{4},landPg:{5},downDate:{6},cookie:{7}",
                channel, id, keyword, creative, referringUrl, landPage, downloadDate, cookie);
        }

        public int Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int Keyword
        {
            get { return keyword; }
            set { keyword = value; }
        }

        public int Creative
        {
            get { return creative; }
            set { creative = value; }
        }

        public string ReferringUrl
        {
            get { return referringUrl; }
            set { referringUrl = value; }
        }

        public int LandPage
        {
            get { return landPage; }
            set { landPage = value; }
        }

        public long DownloadDate
        {
            get { return downloadDate; }
            set { downloadDate = value; }
        }

        public string Cookie
        {
            get { return cookie; }
            set { cookie = value; }
        }
    }
}
