/*
 * Runs the client side of setup, login and logout against the game server, and keeps the session
 * state that results. Each entry point registers the caller's callback with CallbackHandler under
 * a fresh handle. It then starts a coroutine through OrangeCoroutine that sends request bytes over
 * OrangeLink, checks once per frame until the reply arrives or OrangeGameInfo.RequestTimeout
 * seconds pass, and hands the outcome to OnRequestLogin, OnLogin or OnLogout. Those handlers
 * update the shared static OrangeGameInfo and PlayerInfo, start or stop the heartbeat, then run
 * and remove the callback. The initState and loginState fields turn away an overlapping call with
 * CLIENT_IN_PROGRESS, and login reads OrangeGameInfo.ServiceDomain and LaunchingInfo, so those
 * must be filled before any login call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Talvovik;
using Talvovik.Component;
using CaldaNix.Internal.Network;
using CaldaNix.Internal.Protocol;

namespace CaldaNix.Internal
{
  public class AuthImpl
  {
    /// <summary>
    /// Set only by a successful OnInitialize; once it is true, SetConfiguration ignores any further
    /// call.
    /// </summary>
    protected bool isInit;
    /// <summary>
    /// Turned on by a successful login and off by a successful logout; a failed login or logout
    /// leaves it as it was.
    /// </summary>
    protected bool isLoggedIn;
    /// <summary>
    /// Holds the lowercased LoginType name from the last successful login, and an empty string
    /// after a successful logout.
    /// </summary>
    protected string loggedInType; //facebook or guest
    /// <summary>
    /// Both start at STATE_INITIATE, the enum's zero value; STATE_WAIT marks a request in flight
    /// and is the only state the entry points test to refuse a call.
    /// </summary>
    private ProcessStatus initState;
    private ProcessStatus loginState;

    protected enum ProcessStatus
    {
      STATE_INITIATE = 0,
      STATE_WAIT,
      STATE_COMPLETED
    }

    /// <summary>
    /// Both properties read the shared static state on each access, so they reflect whatever the
    /// latest login or logout stored.
    /// </summary>
    protected long memberNo
    {
      get { return PlayerInfo.MemberNo; }
    }

    protected string ticket
    {
      get { return OrangeGameInfo.AuthTicket; }
    }

    /// <summary>
    /// Ignored while an init is pending or after one has succeeded, so the configuration can change
    /// only before the first successful Initialize; after a failed init it may be called again.
    /// </summary>
    protected internal void SetConfiguration(int gameNo, string gameId, string gameVer, MarketType market, string serverAddress, int osNo)
    {
      if (initState == ProcessStatus.STATE_WAIT || isInit)
      {
        return;
      }

      OrangeGameInfo.GameNo = gameNo;
      OrangeGameInfo.GameId = gameId;
      OrangeGameInfo.GameVersion = gameVer;
      OrangeGameInfo.OSType = osNo;
      OrangeGameInfo.ServerAddress = serverAddress;
      OrangeGameInfo.Instance.SetMarketCode(market);
      // Derived from the device id; a guest login given a non-empty testUserkey overwrites it
      // later.
      OrangeGameInfo.ClientUdid = TalvovikUtil.CreateClientUdid();

      OrangeLink.Init(OrangeGameInfo.ServerAddress);
    }

    /// <summary>
    /// Only a pending init is refused; after STATE_COMPLETED, even a successful one, a new call
    /// loads the launching info again.
    /// </summary>
    protected internal void Initialize(object callback)
    {
      // The handle is taken before the state check so that a refused call still has its own
      // callback run with CLIENT_IN_PROGRESS.
      long handle = CallbackHandler.AddCallback(callback);
      if (initState == ProcessStatus.STATE_WAIT)
      {
        OrangeLog.Warn("Init() has already been called.");
        OnInitialize(handle, new OrangeResult(ErrorCode.CLIENT_IN_PROGRESS));
        return;
      }
      // Set before the load starts, so a second call made before the load's callback fires is
      // refused.
      initState = ProcessStatus.STATE_WAIT;

      var launching = new Launching();
      // The result reaches OnInitialize through this closure, which carries the handle of this
      // call.
      launching.LoadLaunchingInfo(delegate(OrangeResult result)
      {
        OnInitialize(handle, result);
      });
    }

    /// <summary>
    /// A non-empty testUserkey overwrites OrangeGameInfo.ClientUdid, so this and every later
    /// request that reads it sends that key instead of the device-derived id.
    /// </summary>
    protected internal void HspLoginWithGuest(object callback, string testUserkey = null)
    {
      long handle = CallbackHandler.AddCallback(callback);
      // A refused call has its own callback run through OnLogin, while the pending login keeps its
      // handle and its STATE_WAIT.
      if (loginState == ProcessStatus.STATE_WAIT)
      {
        OnLogin(handle, new OrangeResult(ErrorCode.CLIENT_IN_PROGRESS));
        return;
      }
      loginState = ProcessStatus.STATE_WAIT;

      if (!string.IsNullOrEmpty(testUserkey))
      {
        OrangeGameInfo.ClientUdid = testUserkey;
      }

      OrangeGameInfo.LoginType = LoginType.GUEST;

      // ServiceDomain must be non-null here, as Equals is called on it. OAuthProvider is stored
      // before the coroutine starts because RequestToastGuestLogin puts it in its request.
      if (OrangeGameInfo.ServiceDomain.Equals("GLOBALGAME_ROYAL") ||
          OrangeGameInfo.ServiceDomain.Equals("TOASTGAME"))
      {
        OrangeGameInfo.OAuthProvider = OrangeGameInfo.OAUTH_PROVIDER_TOAST;
        OrangeCoroutine.AddCoroutine(RequestToastGuestLogin(handle));
      }
      else
      {
        OrangeGameInfo.OAuthProvider = OrangeGameInfo.OAUTH_PROVIDER_GUEST;
        OrangeCoroutine.AddCoroutine(RequestNeoGuestLogin(handle));
      }
    }

    /// <summary>
    /// Each reply field starts as zero or null and is filled through ref by the answer check;
    /// PlayerInfo changes only on success, and the token goes on to OnRequestLogin in every case.
    /// </summary>
    private IEnumerator RequestNeoGuestLogin(long handle)
    {
      AuthMessage msg = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
      byte[] reqBytes = msg.MakeReqNeoGuestLogin(
        OrangeGameInfo.ServiceDomain,
        LaunchingInfo.ClientId,
        OrangeGameInfo.ClientUdid);

      OrangeLog.Debug(string.Format("Request to log in[{0}].", handle), this);

      var www = new OrangeLink(reqBytes, false);
      float waitTime = 0.0f;
      // The wait is counted in frame time: with RequestTimeout 10 at 60 frames per second the loop
      // yields about 600 times before giving up, and a reply that lands after that is not read.
      while (www.IsDone == false && waitTime < OrangeGameInfo.RequestTimeout)
      {
        waitTime += Time.deltaTime;
        yield return null;
      }

      long memberNo = 0;
      string nickname = null;
      string photoURL = null;
      string thumbnailURL = null;
      string token = null;

      OrangeResult result;

      if (www.IsDone)
      {
        result = msg.CheckAnsNeoGuestLogin(www.Bytes,
          ref memberNo, ref nickname, ref photoURL, ref thumbnailURL, ref token);
        if (result.IsSuccess())
        {
          PlayerInfo.MemberNo = memberNo;
          PlayerInfo.Nickname = nickname;
          PlayerInfo.PhotoURL = photoURL;
          PlayerInfo.ThumbnailURL = thumbnailURL;
        }
      }
      else
      {
        OrangeLog.Error(string.Format("Request timeout({0})", handle));
        result = new OrangeResult(ErrorCode.COMM_CONNECTIONTIMEOUT);
      }
      OnRequestLogin(handle, token, result);
    }

    /// <summary>
    /// Follows the same wait-and-check steps as RequestNeoGuestLogin; it differs in sending
    /// OrangeGameInfo.OAuthProvider, set by HspLoginWithGuest, and in using the Toast message pair.
    /// </summary>
    private IEnumerator RequestToastGuestLogin(long handle)
    {
      AuthMessage msg = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
      byte[] reqBytes = msg.MakeReqToastGuestLogin(
        OrangeGameInfo.ServiceDomain,
        LaunchingInfo.ClientId,
        OrangeGameInfo.OAuthProvider,
        OrangeGameInfo.ClientUdid);

      OrangeLog.Debug(string.Format("Request to log in[{0}].", handle), this);

      var www = new OrangeLink(reqBytes, false);
      float waitTime = 0.0f;
      while (www.IsDone == false && waitTime < OrangeGameInfo.RequestTimeout)
      {
        waitTime += Time.deltaTime;
        yield return null;
      }

      long memberNo = 0;
      string nickname = null;
      string photoURL = null;
      string thumbnailURL = null;
      string token = null;

      OrangeResult result;

      if (www.IsDone)
      {
        result = msg.CheckAnsToastGuestLogin(www.Bytes,
          ref memberNo, ref nickname, ref photoURL, ref thumbnailURL, ref token);
        if (result.IsSuccess())
        {
          PlayerInfo.MemberNo = memberNo;
          PlayerInfo.Nickname = nickname;
          PlayerInfo.PhotoURL = photoURL;
          PlayerInfo.ThumbnailURL = thumbnailURL;
        }
      }
      else
      {
        OrangeLog.Error(string.Format("Request timeout({0})", handle));
        result = new OrangeResult(ErrorCode.COMM_CONNECTIONTIMEOUT);
      }
      OnRequestLogin(handle, token, result);
    }

    /// <summary>
    /// Both domain cases go through AuthenticateWithToast; they differ only in the OAuthProvider
    /// stored, which RequestToastLogin later sends to the server.
    /// </summary>
    protected internal void HspLoginWithFacebook(object callback, string accessToken)
    {
      long handle = CallbackHandler.AddCallback(callback);
      if (loginState == ProcessStatus.STATE_WAIT)
      {
        OnLogin(handle, new OrangeResult(ErrorCode.CLIENT_IN_PROGRESS));
        return;
      }
      loginState = ProcessStatus.STATE_WAIT;

      OrangeGameInfo.LoginType = LoginType.FACEBOOK;

      if (OrangeGameInfo.ServiceDomain.Equals("GLOBALGAME_ROYAL") ||
        OrangeGameInfo.ServiceDomain.Equals("TOASTGAME"))
      {
        OrangeGameInfo.OAuthProvider = OrangeGameInfo.OAUTH_PROVIDER_TOAST;
      }
      else
      {
        OrangeGameInfo.OAuthProvider = OrangeGameInfo.OAUTH_PROVIDER_FACEBOOK;
      }

      OrangeCoroutine.AddCoroutine(AuthenticateWithToast(handle, accessToken));
    }

    /// <summary>
    /// Works in two steps: this coroutine trades accessToken for a token from the URI built by
    /// MakeToastAuthUri, then chains RequestToastLogin with the same handle, so the callback runs
    /// once, after the second step. Every failure here ends in OnRequestLogin with a null token,
    /// which clears loginState through OnLogin.
    /// </summary>
    private IEnumerator AuthenticateWithToast(long handle, string accessToken)
    {
      var toastAuthUri = MakeToastAuthUri(false, "facebook", LaunchingInfo.FBAppId,
        LaunchingInfo.FBAppSecret, accessToken);

      OrangeLog.Debug("Authenticate with Toast.", this);

      // The WWW request is disposed on every exit path, on success only after its text has been
      // read.
      var wwwAuth = new WWW(toastAuthUri);
      float waitTime = 0.0f;
      while (wwwAuth.isDone == false && waitTime < OrangeGameInfo.RequestTimeout)
      {
        waitTime += Time.deltaTime;
        yield return null;
      }
      if (wwwAuth.isDone)
      {
        // A non-null error, such as an HTTP failure, is reported as AUTH_FAILED rather than as a
        // timeout.
        if (wwwAuth.error != null)
        {
          OrangeLog.Debug(string.Format("Failed to authenticate with Toast. error : {0}",
            wwwAuth.error));
          wwwAuth.Dispose();
          OnRequestLogin(handle, null, new OrangeResult(ErrorCode.AUTH_FAILED));
          yield break;
        }
        else
        {
          OrangeLog.Debug("Toast auth response received.");
          var toastAccessToken = ExtractToastAuthToken(wwwAuth.text);
          wwwAuth.Dispose();
          if (toastAccessToken != null)
          {
            // No callback runs here; RequestToastLogin reports through OnRequestLogin when it
            // ends.
            OrangeCoroutine.AddCoroutine(RequestToastLogin(handle, toastAccessToken));
            yield break;
          }
          else
          {
            OrangeLog.Debug(string.Format("Failed to get toast auth token"));
            OnRequestLogin(handle, null, new OrangeResult(ErrorCode.AUTH_FAILED));
            yield break;
          }
        }
      }
      else
      {
        OrangeLog.Error("Request timeout");
        wwwAuth.Dispose();
        OnRequestLogin(handle, null, new OrangeResult(ErrorCode.COMM_CONNECTIONTIMEOUT));
        yield break;
      }
    }

    /// <summary>
    /// On success PlayerInfo takes the returned profile, and OnRequestLogin turns the returned
    /// token into the auth ticket.
    /// </summary>
    private IEnumerator RequestToastLogin(long handle, string toastAccessToken)
    {
      AuthMessage msg = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
      byte[] reqBytes = msg.MakeReqToastLogin(LaunchingInfo.ToastAppId, null, toastAccessToken,
        OrangeGameInfo.ServiceDomain,
        LaunchingInfo.ClientId, OrangeGameInfo.OAuthProvider);

      OrangeLog.Debug(string.Format("Request to log in with Toast[{0}].", handle), this);

      var www = new OrangeLink(reqBytes, false);
      float waitTime = 0.0f;
      while (www.IsDone == false && waitTime < OrangeGameInfo.RequestTimeout)
      {
        waitTime += Time.deltaTime;
        yield return null;
      }

      long memberNo = 0;
      string nickname = null;
      string photoURL = null;
      string thumbnailURL = null;
      string token = null;

      OrangeResult result;

      if (www.IsDone)
      {
        result = msg.CheckAnsToastLogin(www.Bytes,
          ref memberNo, ref nickname, ref photoURL, ref thumbnailURL, ref token);
        if (result.IsSuccess())
        {
          PlayerInfo.MemberNo = memberNo;
          PlayerInfo.Nickname = nickname;
          PlayerInfo.PhotoURL = photoURL;
          PlayerInfo.ThumbnailURL = thumbnailURL;
        }
      }
      else
      {
        OrangeLog.Error(string.Format("Request timeout({0})", handle));
        result = new OrangeResult(ErrorCode.COMM_CONNECTIONTIMEOUT);
      }

      OnRequestLogin(handle, token, result);
    }

    /// <summary>
    /// Logout has no in-progress guard and no logged-in check; each call sends its own request.
    /// </summary>
    protected internal void HspLogout(object callback)
    {
      long handle = CallbackHandler.AddCallback(callback);
      OrangeCoroutine.AddCoroutine(RequestToastLogout(handle));
    }

    private IEnumerator RequestToastLogout(long handle)
    {
      AuthMessage msg = new AuthMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
      byte[] reqBytes = msg.MakeReqToastLogout(
        OrangeGameInfo.ServiceDomain,
        LaunchingInfo.ClientId, OrangeGameInfo.Token);

      OrangeLog.Debug(string.Format("Request to log out with Toast[{0}].", handle), this);

      var www = new OrangeLink(reqBytes, false);
      float waitTime = 0.0f;
      while (www.IsDone == false && waitTime < OrangeGameInfo.RequestTimeout)
      {
        waitTime += Time.deltaTime;
        yield return null;
      }

      OrangeResult result;

      if (www.IsDone)
      {
        // Only a result is taken from the logout reply; clearing the local session waits for
        // OnLogout.
        result = msg.CheckAnsToastLogout(www.Bytes);
      }
      else
      {
        OrangeLog.Error(string.Format("Request timeout({0})", handle));
        result = new OrangeResult(ErrorCode.COMM_CONNECTIONTIMEOUT);
      }

      OnLogout(handle, result);
    }
    private void OnInitialize(long handle, OrangeResult result)
    {
      // isInit is set before the callback runs, so the callback already sees initialization as
      // done.
      if (result.IsSuccess())
      {
        isInit = true;
      }

      // The callback is removed only after it runs. A callback that starts another init sees
      // initState still in STATE_WAIT, because the reset happens afterwards. A duplicate call's
      // CLIENT_IN_PROGRESS leaves the pending init in STATE_WAIT.
      var del = CallbackHandler.GetCallback(handle) as OrangeDelegate;
      if (del != null)
      {
        del(result);
        CallbackHandler.RemoveCallback(handle);
      }
      if (result.Code != ErrorCode.CLIENT_IN_PROGRESS)
      {
        initState = ProcessStatus.STATE_COMPLETED;
      }
    }

    /// <summary>
    /// Final step of every login path, reached directly for a refused duplicate and through
    /// OnRequestLogin otherwise.
    /// </summary>
    private void OnLogin(long handle, OrangeResult result)
    {
      // The state is cleared before the callback so the callback can start a new login. A
      // duplicate call's CLIENT_IN_PROGRESS leaves the pending login in STATE_WAIT.
      if (result.Code != ErrorCode.CLIENT_IN_PROGRESS)
      {
        loginState = ProcessStatus.STATE_COMPLETED;
      }

      if (result.IsSuccess())
      {
        OrangeLog.Info("Log in success.");
        isLoggedIn = true;
        // For example, LoginType.GUEST gives "guest".
        loggedInType = OrangeGameInfo.LoginType.ToString().ToLower();

        // StopHeartbeat removes the loop held in Heartbeat.running, so it must run before that
        // field is replaced by the new loop.
        Heartbeat.StopHeartbeat();
        var coroutine = Heartbeat.running = Heartbeat.SendHeartbeat();
        OrangeCoroutine.AddCoroutine(coroutine);
      }
      else
      {
        if (result.Code == ErrorCode.COMM_CONNECTIONTIMEOUT)
        {
          // Only a timeout closes the link; other failures leave it as it is.
          OrangeLink.Close();
        }

        OrangeLog.Error("Failed to log in.");
      }

      var del = CallbackHandler.GetCallback(handle) as OrangeDelegate;
      if (del != null)
      {
        del(result);
        CallbackHandler.RemoveCallback(handle);
      }
    }

    /// <summary>
    /// Session data is cleared only on success; a failed logout keeps the ticket, PlayerInfo, the
    /// heartbeat and isLoggedIn.
    /// </summary>
    private void OnLogout(long handle, OrangeResult result)
    {
      if (result.IsSuccess())
      {
        OrangeLog.Info("Log out success.");
        Heartbeat.StopHeartbeat();
        PlayerInfo.Instance.Clear();
        OrangeGameInfo.AuthTicket = "";
        isLoggedIn = false;
        loggedInType = "";
      }
      else
      {
        if (result.Code == ErrorCode.COMM_CONNECTIONTIMEOUT)
        {
          OrangeLink.Close();
        }

        OrangeLog.Error("Failed to log out.");
      }

      var del = CallbackHandler.GetCallback(handle) as OrangeDelegate;
      if (del != null)
      {
        del(result);
        CallbackHandler.RemoveCallback(handle);
      }
    }

    /// <summary>
    /// Builds OrangeGameInfo.AuthTicket from a successful reply's token before OnLogin runs, so the
    /// ticket is in place when OnLogin starts the heartbeat and runs the callback. A punished user
    /// is only logged; the result passes on unchanged.
    /// </summary>
    private void OnRequestLogin(long handle, string token, OrangeResult result)
    {
      if (result.IsSuccess())
      {
        OrangeGameInfo.AuthTicket = OrangeGameInfo.MakeAuthTicket(token, LaunchingInfo.ClientId);
      }
      else
      {
        if (result.Code == ErrorCode.AUTH_USERSTATE && result.DetailCode == ErrorCode.DETAIL_USER_PUNISHED)
        {
          OrangeLog.Debug("Player is a punished user");
        }
      }

      OnLogin(handle, result);
    }

    /// <summary>
    /// Parses only the span from the first '{' to the last '}', so text around one JSON object is
    /// ignored: in cb({"access_token":"x"}) only the braces and what they enclose are parsed.
    /// Returns null when either brace is missing or the access_token field is absent.
    /// </summary>
    private string ExtractToastAuthToken(string authData)
    {
      string accessToken = null;

      var startIndex = authData.IndexOf('{');
      var endIndex = authData.LastIndexOf('}');
      if (startIndex != -1 && endIndex != -1)
      {
        var toastAuthInfo = JsonSerializer.DeserializeJSONToastAuthInfo(
          authData.Substring(startIndex, endIndex - startIndex + 1));

        toastAuthInfo.TryGetValue(JsonSerializer.LOGIN_KEY_TOAST_ACCESS_TOKEN, out accessToken);
      }
      return accessToken;
    }

    /// <summary>
    /// The one caller passes useAgreement false, so agreeYn is N there. tokenLogin.nhn is added to
    /// the base URL's path, then the pairs are appended in the order written; values are escaped,
    /// keys are not.
    /// </summary>
    private string MakeToastAuthUri(bool useAgreement, string domain, string appId, string appSecret, string token)
    {
      var agreeYn = useAgreement ? "Y" : "N";

      var uri = new TalvovikUtil.Uri(LaunchingInfo.ToastLoginUrl);
      uri.AddPath("tokenLogin.nhn");
      uri.AddQueryString("agreeYn", agreeYn);
      uri.AddQueryString("snsCd", domain);
      uri.AddQueryString("clientId", LaunchingInfo.ClientId);
      uri.AddQueryString("snsClientId", appId);
      uri.AddQueryString("snsClientSecret", appSecret);
      uri.AddQueryString("snsToken", token);

      return uri.ToString();
    }
  }
}
