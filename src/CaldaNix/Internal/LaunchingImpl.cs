/*
 * Fetches launching information from the server and turns it into OrangeResult values.
 * LoadLaunchingInfo schedules RequestLoadLaunchingInfo as a coroutine. That coroutine builds a
 * query URI from OrangeGameInfo and PlayerInfo, sends it through an OrangeLink, and polls every
 * frame until the link finishes or the request timeout passes. A successful answer is stored in
 * LaunchingInfo, and OnLoadLaunchingInfo then copies the service domain into OrangeGameInfo and
 * runs the callback registered under the same handle. GetLaunchingStateResult reads the stored
 * state later, so it depends on LaunchingInfo having been filled by a successful load.
 */
namespace CaldaNix.Internal
{
    using Network;
    using Protocol;
    using System;
    using System.Collections;
    using UnityEngine;
    using Talvovik;

    public class LaunchingImpl
    {
        public LaunchingImpl()
        {
        }
        
        /// <summary>
        /// Enum.Parse maps the state string either by member name or by numeric value, so these
        /// numbers decide which numeric strings are recognised. A number with no member, such as 5,
        /// still parses but reaches the default case.
        /// </summary>
        enum LaunchingState
        {
            STATE_LAUNCHING_NON_STATE = -1,
            STATE_LAUNCHING_OK = 0,
            STATE_LAUNCHING_GAMEINFO_FAIL = 1,
            STATE_LAUNCHING_CLIENT_VERSION_FAIL = 2,
            STATE_LAUNCHING_CLIENT_LATEST_VERSION_EXIST = 3,
            STATE_LAUNCHING_HANGAME_INSPECTION = 4,
            STATE_LAUNCHING_GAME_INSPECTION = 8,
            STATE_LAUNCHING_PLATFORM_INSPECTION = 10,
            STATE_LAUNCHING_RESOURCE_UPDATE_FAIL = 20,

            STATE_LAUNCHING_BLOCKED_DEVICE = 91,
            STATE_LAUNCHING_NOT_USABLE_DEVICE = 92,
            STATE_LAUNCHING_SERVICE_CLOSED = 98,
            STATE_LAUNCHING_INTERNAL_ERROR = 99,
        }

        protected internal OrangeResult GetLaunchingStateResult()
        {
            // An empty state string, as before any launching data is loaded, makes Enum.Parse
            // throw ArgumentException instead of producing a result.
            LaunchingState state = (LaunchingState)Enum.Parse(typeof(LaunchingState), LaunchingInfo.State);
            OrangeResult result = null;

            switch (state)
            {
                // Only state 0 counts as success; every other mapped state carries the server's
                // StateMessage as the result message.
                case LaunchingState.STATE_LAUNCHING_OK:
                    result = new OrangeResult(OrangeErrorCode.SUCCESS);
                    break;

                case LaunchingState.STATE_LAUNCHING_GAMEINFO_FAIL:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_GAMEINFO_FAIL, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_CLIENT_VERSION_FAIL:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_CLIENT_VERSION_FAIL, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_CLIENT_LATEST_VERSION_EXIST:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_CLIENT_LATEST_VERSION_EXIST, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_HANGAME_INSPECTION:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_HANGAME_INSPECTION, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_GAME_INSPECTION:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_GAME_INSPECTION, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_PLATFORM_INSPECTION:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_PLATFORM_INSPECTION, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_RESOURCE_UPDATE_FAIL:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_RESOURCE_UPDATE_FAIL, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_BLOCKED_DEVICE:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_BLOCKED_DEVICE, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_NOT_USABLE_DEVICE:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_NOT_USABLE_DEVICE, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_SERVICE_CLOSED:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_SERVICE_CLOSED, LaunchingInfo.StateMessage);
                    break;

                case LaunchingState.STATE_LAUNCHING_INTERNAL_ERROR:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_INTERNAL, LaunchingInfo.StateMessage);
                    break;
                // Reached by STATE_LAUNCHING_NON_STATE (-1) and by any numeric value with no
                // member; the server's StateMessage is not used here.
                default:
                    result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_UNKNOWN, "Unknown Launching Error");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns immediately; the outcome arrives later through the callback registered under
        /// handle in CallbackHandler.
        /// </summary>
        protected internal void LoadLaunchingInfo(long handle)
        {
            OrangeCoroutine.AddCoroutine(RequestLoadLaunchingInfo(handle));
        }

        private IEnumerator RequestLoadLaunchingInfo(long handle)
        {
            LaunchingMessage packet = new LaunchingMessage(handle);
   
            string uri = GetLaunchingURI(OrangeGameInfo.GameNo,
                OrangeGameInfo.GameVersion,
                PlayerInfo.Instance.Language,
                OrangeGameInfo.SDKVersion,
                OrangeGameInfo.OSType,
                OrangeGameInfo.OSVer,
                OrangeGameInfo.ClientUdid);
            // The packet turns the path-and-query string into the binary request body sent by
            // OrangeLink.
            byte[] bytes = packet.MakeReqLoadLaunchingInfo(uri);

            OrangeLog.Debug(string.Format("Request to load launching Info[{0}].",handle), this); 

            // Constructing the link starts the send on a worker thread at once; the loop below
            // only polls IsDone.
            OrangeLink link = new OrangeLink(bytes);
            float elapsedTime = 0f;
            // Time.deltaTime is in seconds, so with the default RequestTimeout of 5 the loop gives
            // up after about 5 seconds of frames; nothing here stops the worker thread.
            while(!link.IsDone && elapsedTime < OrangeGameInfo.RequestTimeout)
            {
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            OrangeResult result = null;
            // Three outcomes: finished with status 200, finished with another status (Error is
            // non-null), or not finished within the timeout.
            if(link.IsDone && link.Error == null)
            {
                string outMsg = null;
                // On success, outMsg receives the text that SetLaunchingInfos deserializes into
                // the key/value dictionary.
                result = packet.CheckAnsLoadLaunchingInfo(link.Bytes, ref outMsg);
                                
                if (result.IsSuccess())
                {
                    OrangeLog.Debug(string.Format("Launching info : {0}", outMsg), this);
                    LaunchingInfo.SetLaunchingInfos(outMsg);
                    // A non-empty errorCode in the payload turns a successful transport result
                    // into a server inspection error carrying that code as an integer, e.g. "7"
                    // gives 7.
                    if(!string.IsNullOrEmpty(LaunchingInfo.Error))
                    {
                        result = new OrangeResult(OrangeErrorCode.LAUNCHING_ERROR_SERVERINSPETION, LaunchingInfo.ErrorMessage, Convert.ToInt32(LaunchingInfo.Error));
                    }
                }
            }
            else if(link.IsDone)
            {
                // Error has the form "status : message", as built by OrangeLink.Error.
                result = new OrangeResult(OrangeErrorCode.NETWORK_ERROR, link.Error);
            }
            else
            {
                // request timeout.
                OrangeLog.Error(string.Format("Request timeout({0})", handle));
                result = new OrangeResult(OrangeErrorCode.REQUEST_TIMEOUT);
            }

            // Called for every outcome, so a registered callback hears about success, failure and
            // timeout alike.
            OnLoadLaunchingInfo(handle, result);
        }

        private void OnLoadLaunchingInfo(long handle,OrangeResult result)
        {
            if (result.IsSuccess())
            {
                // LaunchingInfo.ServiceDomain is upper-cased, matching the upper-case domain names
                // that MakeAuthTicket and LaunchingInfo.ClientId compare against.
                OrangeGameInfo.ServiceDomain = LaunchingInfo.ServiceDomain;
                OrangeLog.Info("Load launching information success.");
            }
            else
            {
                if(result.Code == OrangeErrorCode.REQUEST_TIMEOUT)
                {
                    // Close drops the shared client and stream, so the next request's Connect
                    // starts from a new TcpClient.
                    Network.OrangeLink.Close();
                }
                OrangeLog.Error("Failed to load launching information.");
            }

            // execute callback
            OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
            // The callback runs once and is then removed, so a later completion for the same
            // handle finds nothing and does nothing.
            if(null != callback)
            {
                callback(result);
                CallbackHandler.RemoveCallback(handle);
            }
        }

        /// <summary>
        /// Example: gameNo 10, gameVer "1.2", language "en", sdkVer "S", osType 1, osVer "1.0" and
        /// udid "U" give
        /// "/getLaunchingInfos.json?gameNo=10&amp;gameClientVersion=1.2&amp;platformSdkVersion=S&amp;osType=1&amp;osVersion=1.0&amp;language=en&amp;udid=U".
        /// </summary>
        private string GetLaunchingURI(int gameNo, string gameVer, string language, string sdkVer, int osType, string osVer, string udid)
        {
            string _language = "";
            // An empty language omits the parameter entirely rather than sending "language=".
            if (!language.Equals(""))
            {
                _language = "&language=" + language;
            }

            return "/getLaunchingInfos.json?gameNo="+gameNo+"&gameClientVersion="+gameVer+"&platformSdkVersion="+sdkVer+"&osType="+osType+"&osVersion="+osVer+_language+"&udid="+udid;
        }
    }
}
