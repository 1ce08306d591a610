/*
 * Keeps the client's game, platform and session settings in one lazily created instance and
 * exposes them as static properties, some read-only and some write-only. LaunchingImpl reads the
 * game number, versions, OS data and UDID to build its query, and writes the service domain here
 * after a successful load. Connector records the local IP address here. MakeAuthTicket combines
 * the service domain with a token and client id, and SetMarketCode fills the market code and store
 * id from a market type.
 */
namespace CaldaNix.Internal
{
    using System;
    using UnityEngine;

    internal class OrangeGameInfo
    {
        /// <summary>
        /// Read by Connector.Initialize for the web-player socket policy prefetch.
        /// </summary>
        public static readonly int POLICY_SERVER_PORT = 10843;

        public static readonly string OAUTH_PROVIDER_FACEBOOK = "facebook";
        public static readonly string OAUTH_PROVIDER_TOAST = "toast";
        public static readonly string OAUTH_PROVIDER_GUEST = "guest";

        private static OrangeGameInfo instance;

        public static OrangeGameInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OrangeGameInfo();
                }

                return instance;
            }
        }

        private int gameNo;
        private Talvovik.LoginType loginType;
        private int osType;

        private readonly string sdkVersion = "2.30.3";
        private string serviceDomain = "";
        private string gameId = "";
        private string gameVer = "";
        private string oauthProvider = "";
        private string token = "";
        private string authTicket = "";
        private string osVer = "1.0";
        private string clientUdid = "abcdefghij0123456789";
        private string marketCode = "";
        private string storeId = "";
        private string countryCode = "ZZ";

        private string localIpAddress = "";
        private string serverAddress = "";

        /// <summary>
        /// Exposed as RequestTimeout; LaunchingImpl compares it with summed Time.deltaTime, so it
        /// is in seconds.
        /// </summary>
        private int connectionTimeout = 5;

        private int heartbeatInterval = 120;

        public static string SDKVersion
        {
            get
            {
                return Instance.sdkVersion;
            }
        }

        /// <summary>
        /// Set from the upper-cased LaunchingInfo.ServiceDomain after a successful launching load.
        /// </summary>
        public static string ServiceDomain
        {
            get
            {
                return Instance.serviceDomain;
            }
            set
            {
                Instance.serviceDomain = value;
            }
        }

        public static int GameNo
        {
            get
            {
                return Instance.gameNo;
            }
            set
            {
                Instance.gameNo = value;
            }
        }

        public static string GameId
        {
            set
            {
                Instance.gameId = value;
            }
        }

        public static string GameVersion
        { 
            get
            {
                return Instance.gameVer;
            }
            set
            {
                Instance.gameVer = value;
            }
        }

        public static string OAuthProvider
        {
            get
            {
                return Instance.oauthProvider;
            }
            set
            {
                Instance.oauthProvider = value;
            }
        }

        public static Talvovik.LoginType LoginType
        {
            get
            {
                return Instance.loginType;
            }
            set
            {
                Instance.loginType = value;
            }
        }

        public static string Token
        {
            get { return Instance.token; }
        }

        public static string AuthTicket
        {
            get
            {
                return Instance.authTicket;
            }
            set
            {
                Instance.authTicket = value;
            }
        }

        public static int OSType
        {
            get
            {
                return Instance.osType;
            }
            set
            {
                Instance.osType = value;
            }
        }

        public static string OSVer
        {
            get
            {
                return Instance.osVer;
            }
        }

        public static string ClientUdid
        {
            get
            {
                return Instance.clientUdid;
            }
            set
            {
                Instance.clientUdid = value;
            }
        }

        public static string MarketCode
        {
            get
            {
                return Instance.marketCode;
            }
            set
            {
                Instance.marketCode = value;
            }
        }

        public static string StoreId
        {
            set
            {
                Instance.storeId = value;
            }
        }

        public static string CountryCode
        {
            get
            {
                return Instance.countryCode;
            }
        }

        public static string LocalIpAddress
        {
            get
            {
                return Instance.localIpAddress;
            }
            set
            {
                Instance.localIpAddress = value;
            }
        }

        public static string ServerAddress
        {
            get
            {
                return Instance.serverAddress;
            }
            set
            {
                Instance.serverAddress = value;
            }
        }

        public static int RequestTimeout
        {
            get
            {
                return Instance.connectionTimeout;
            }
        }

        public static int HeartbeatInterval
        {
            get
            {
                return Instance.heartbeatInterval;
            }
        }

        public static string MakeAuthTicket(string token, string clientId)
        {
            string authTicket = null;
            string prefix = null;

            // An exact, case-sensitive match; any other domain, including the empty default before
            // launching data is loaded, gets the "neo" prefix.
            if (ServiceDomain.Equals("GLOBALGAME_ROYAL") || ServiceDomain.Equals("TOASTGAME"))
            {
                prefix = "toast";
            }
            else
            {
                prefix = "neo";
            }
            

            // The token is stored even when no ticket is made.
            Instance.token = token;
            if (token != "" && clientId != "")
            {              
                // E.g. domain TOASTGAME, clientId "c1" and token "t9" give "toast^c1^t9"; an empty
                // token or clientId returns null.
                authTicket = string.Format("{0}^{1}^{2}", prefix, clientId, token);
            }

            return authTicket;
        }

        /// <summary>
        /// An instance method that writes the static properties, so it sets the shared values
        /// whichever instance it is called on.
        /// </summary>
        public void SetMarketCode(Talvovik.MarketType type)
        {
            switch(type)
            {
                case Talvovik.MarketType.FACEBOOK:
                    MarketCode = "GF";
                    StoreId = "FB";
                    break;

                case Talvovik.MarketType.GOOGLE:
                    MarketCode = "KG";
                    StoreId = "GG";
                    break;

                case Talvovik.MarketType.APPLE:
                    MarketCode = "KA";
                    StoreId = "AS";
                    break;

                case Talvovik.MarketType.TSTORE:
                // TSTORE and any other type leave the previously set market code and store id
                // unchanged.
                default:
                    break;
            }
        }
    }
}
