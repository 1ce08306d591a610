/*
 * Holds the key/value launching data received from the server in one lazily created dictionary and
 * exposes its entries through static read-only properties. SetLaunchingInfos replaces the whole
 * dictionary with the deserialized response. Every property reads through GetLaunchingInfoByKey,
 * which returns an empty string for a missing key, so reads before a load yield "" rather than
 * null. IsLoginableGame and ClientId derive their values from entries instead of returning them
 * directly.
 */
namespace CaldaNix.Internal
{
    using System.Collections.Generic;
    internal class LaunchingInfo
    {
        private Dictionary<string, string> launchingInfoDic;
        private static LaunchingInfo instance;

        public static LaunchingInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LaunchingInfo();
                    instance.launchingInfoDic = new Dictionary<string, string>();
                }

                return instance;
            }
        }

        public static bool IsLoginableGame
        {
            get
            {
                // Compared after upper-casing, so "y" and "Y" both count; a missing key gives ""
                // and therefore false.
                if (!GetLaunchingInfoByKey("loginable").ToUpper().Equals("Y"))
                {
                    return false;
                }

                return true;
            }
        }

        public static string State
        {
            get
            {
                return GetLaunchingInfoByKey("state");
            }
        }

        public static string StateMessage
        {
            get
            {
                return GetLaunchingInfoByKey("stateMessage");
            }
        }

        public static string ServiceDomain
        {
            get
            {
                // Upper-cased so the domain comparisons elsewhere ignore case; a missing key gives
                // "".
                return GetLaunchingInfoByKey("serviceDomain").ToUpper();
            }
        }

        public static string ClientId
        {
            get
            {
                // E.g. a stored serviceDomain "kakaogame" becomes "KAKAOGAME" and selects
                // kakaoClientId; any unlisted or missing domain yields "".
                if (ServiceDomain.Equals("HANGAME"))
                {
                    return GetLaunchingInfoByKey("hanClientId");
                }
                else if (ServiceDomain.Equals("KAKAOGAME"))
                {
                    return GetLaunchingInfoByKey("kakaoClientId");
                }
                else if (ServiceDomain.Equals("GLOBALGAME_ROYAL") || ServiceDomain.Equals("TOASTGAME"))
                {
                    return GetLaunchingInfoByKey("toastClientId");
                }
                else
                {
                    return "";
                }
            }
        }

        public static string FBAppId
        {
            get
            {
                return GetLaunchingInfoByKey("fbAppId");
            }
        }

        public static string FBAppSecret
        {
            get
            {
                return GetLaunchingInfoByKey("fbAppSecret");
            }
        }

        public static string ToastAppId
        {
            get
            {
                return GetLaunchingInfoByKey("toastAppId");
            }
        }

        public static string PhotoServerURL
        {
            get
            {
                return GetLaunchingInfoByKey("photoServerUrl");
            }
        }

        public static string ToastLoginUrl
        {
            get
            {
                return GetLaunchingInfoByKey("toastLoginUrl");
            }
        }

        public static string Error
        {
            get
            {
                return GetLaunchingInfoByKey("errorCode");
            }
        }

        public static string ErrorMessage
        {
            get
            {
                return GetLaunchingInfoByKey("errorMessage");
            }
        }

        public static void SetLaunchingInfos(string jsonData)
        {
            // Replaces rather than merges, so keys absent from the new data disappear.
            Instance.launchingInfoDic = JsonSerializer.DeserializeJSONLaunchingInfo(jsonData);
        }

        public static Dictionary<string, string> GetLaunchingInfos()
        {
            // Returns the dictionary held by the instance itself, so a caller's changes affect
            // what every property reads until the next SetLaunchingInfos.
            return Instance.launchingInfoDic;
        }

        public static string GetLaunchingInfoByKey(string key)
        {
            // A null or empty key, or a key that is not present, gives "".
            string value = "";
            if (!string.IsNullOrEmpty(key))
            {
                if (Instance.launchingInfoDic.ContainsKey(key))
                {
                    value = Instance.launchingInfoDic[key];
                }
            }

            return value;
        }
    }
}
