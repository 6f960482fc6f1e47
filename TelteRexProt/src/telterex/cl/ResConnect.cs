using System;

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

    public class VerSite
    {
        private string name;
        private string url;
        private string path;
        private string hdrName;
        private string hdrValue;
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

        /// <summary>
        /// Id and Channel start at 0 so that a missing or unreadable registry key still leaves a
        /// usable campaign with zero values.
        /// </summary>
        public Cmpgn()
        {
            Id = 0;
            Channel = 0;
            
            try
            {
                // Only the campaign id and channel come from the registry; keyword, creative,
                // referring URL, landing page, download date and cookie keep their defaults unless
                // set later.
                Util.RegKey rgCampain = new Util.RegKey();
                Id = rgCampain.GetInt("CampaignID", 0);
                Channel = rgCampain.GetInt("Channel", 0);
                rgCampain.Close();
            }
            catch (Exception cmpEx)
            {
              Util.Log.SrvrLog("Could not extract campaign details, err: {0}", cmpEx.Message);
            }
        }

        /// <summary>
        /// Produces a single log-friendly line listing every campaign field; null strings format as
        /// empty text.
        /// </summary>
        public override string ToString()
        {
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
    
    /// <summary>
    /// Network tuning settings for the PC client, as returned by the server in a connect response.
    /// </summary>
    public class PcNetwork
    {
        private short pktRetry;
        private short pktTimeout;
        private int tplgyInterval;
        private int scanInterval;
        private short maxTplgySpots;

        public short PktRetry 
        {
            get { return pktRetry; }
            set { pktRetry = value; }
        }

        public short PktTimeout
        {
            get { return pktTimeout; }
            set { pktTimeout = value; }
        }

        public int TplgyInterval
        {
            get { return tplgyInterval; }
            set { tplgyInterval = value; }
        }

        public int ScanInterval
        {
            get { return scanInterval; }
            set { scanInterval = value; }
        }

        public short MaxTplgySpots
        {
            get { return maxTplgySpots; }
            set { maxTplgySpots = value; }
        }
    }

    /// <summary>
    /// Network tuning settings for the mobile client; unlike PcNetwork it carries a transaction
    /// timeout and a background scan value instead of topology and scan intervals.
    /// </summary>
    public class MobileNetwork
    {
        private short pktRetry;
        private short maxTplgySpots;
        private short pktTimeout;
        private short transTimeout;
        private int bgScan;

        public short PktRetry 
        {
            get { return pktRetry; }
            set { pktRetry = value; }
        }

        public short MaxTplgySpots
        {
            get { return maxTplgySpots; }
            set { maxTplgySpots = value; }
        }

        public short PktTimeout
        {
            get { return pktTimeout; }
            set { pktTimeout = value; }
        }

        public short TransTimeout
        {
            get { return transTimeout; }
            set { transTimeout = value; }
        }

        public int BgScan
        {
            get { return bgScan; }
            set { bgScan = value; }
        }
    }
}
