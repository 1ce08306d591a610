using System;
using System.IO;
using System.Threading;
using Talvovik;
using Talvovik.Component;
using Xunit;

/// <summary>
/// Configure and initialise, launching data, sign-in, heartbeat, logout, session.
/// </summary>
public class AuthTests
{
    [Fact]
    public void InitLoadsLaunchingInfoOrFailsWithTheLaunchingState()
    {
        Sdk.Init();

        var auth = new Auth();
        auth.SetConfig(4242, "test", Sdk.GameVersion, MarketType.GOOGLE, Sdk.Server.Address, 1);
        // 4242 must not be among the server's games, so launching state 1 comes back as
        // LAUNCHING_ERROR_GAMEINFO_FAIL.
        Assert.Equal(OrangeErrorCode.LAUNCHING_ERROR_GAMEINFO_FAIL, Sdk.Call(auth.Init).Code);

        auth = new Auth();
        // This relies on 1.0.9 being below the lowest version the server holds for Sdk.GameNo,
        // which gives state 2.
        auth.SetConfig(Sdk.GameNo, "test", "1.0.9", MarketType.GOOGLE, Sdk.Server.Address, 1);
        Assert.Equal(OrangeErrorCode.LAUNCHING_ERROR_CLIENT_VERSION_FAIL, Sdk.Call(auth.Init).Code);
    }

    [Fact]
    public void SecondInitWhilePendingGetsClientInProgress()
    {
        var auth = new Auth();
        auth.SetConfig(Sdk.GameNo, "test", Sdk.GameVersion, MarketType.GOOGLE, Sdk.Server.Address, 1);
        OrangeResult second = null;
        OrangeResult third = null;
        OrangeResult first = Sdk.Call(done =>
        {
            auth.Init(done);
            // Both extra calls come while the first is pending. Each is refused on its own, and
            // the first still succeeds.
            auth.Init(result => second = result);
            auth.Init(result => third = result);
        });
        Assert.Equal(ErrorCode.CLIENT_IN_PROGRESS, second.Code);
        Assert.Equal("Duplicated request.", second.Message);
        Assert.Equal(ErrorCode.CLIENT_IN_PROGRESS, third.Code);
        Assert.True(first.IsSuccess());
    }

    [Fact]
    public void UnansweredRequestTimesOutAfterRequestTimeoutOfFrameTime()
    {
        var auth = new Auth();
        auth.SetConfig(Sdk.GameNo, "test", Sdk.GameVersion, MarketType.GOOGLE, Sdk.Server.Address, 1);
        Sdk.Server.DropRequests = 1;
        OrangeResult answer = null;
        auth.Init(result => answer = result);
        // The timeout runs on frame time: four frames of 1f leave the request unanswered, and six
        // time it out. The sleep lets a stray answer arrive before the check.
        Sdk.Frames(4, 1f);
        Thread.Sleep(200);
        Assert.Null(answer);
        Sdk.Frames(2, 1f);
        Assert.Equal(OrangeErrorCode.REQUEST_TIMEOUT, answer.Code);
        // The SDK closed the link; its worker sends the request again on a new one.
        Thread.Sleep(1000);
    }

    [Fact]
    public void LaunchingDataIsStoredUnderTheSdkKeys()
    {
        Sdk.Init();
        var launching = new Launching();
        // The SDK's keys differ from the JSON names: toastClientId comes from
        // idpInfo.toast.clientId, and fbAppSecret from idpInfo.facebook.channelSecret.
        Assert.Equal("TOASTGAME", launching.GetLaunchingData("serviceDomain"));
        Assert.Equal(PlatformStandIn.PlatformServer.ToastClientId, launching.GetLaunchingData("toastClientId"));
        Assert.Equal(PlatformStandIn.PlatformServer.FacebookAppSecret, launching.GetLaunchingData("fbAppSecret"));
        // An unknown key gives an empty string, not null.
        Assert.Equal("", launching.GetLaunchingData("noSuchKey"));
        var all = launching.GetLaunchingDataAll();
        Assert.Equal(Sdk.Server.Address, all["photoServerUrl"]);
        Assert.Equal(Sdk.Server.Address, all["toastLoginUrl"]);
        Assert.Equal("0", all["state"]);
    }

    [Fact]
    public void ToastGuestLoginGivesTheSameMemberForTheSameKey()
    {
        Auth auth = Sdk.Login("toast-guest");
        long memberNo = auth.MemberNo;
        Assert.True(memberNo > 0);
        Assert.True(auth.IsLoggedIn);
        Assert.Matches("^toast\\^" + PlatformStandIn.PlatformServer.ToastClientId + "\\^[0-9a-f]{32}$", auth.Ticket);
        var player = new Player();
        Assert.Equal("Player" + memberNo, player.GetPlayerProfile(PlayerInfoType.NICKNAME));
        Assert.EndsWith("hsp1_1/profiles/" + memberNo + "/slots/1/photo", player.GetPlayerProfile(PlayerInfoType.PHOTO_URL));
        string ticket = auth.Ticket;

        Auth again = Sdk.Login("toast-guest");
        Assert.Equal(memberNo, again.MemberNo);
        // The member is the same, but every sign-in issues a fresh token, so the ticket changes.
        Assert.NotEqual(ticket, again.Ticket);
        Assert.NotEqual(memberNo, Sdk.Login("another-guest").MemberNo);

        // Logins made while one is pending are turned away, each of them.
        OrangeResult second = null;
        OrangeResult third = null;
        Assert.True(Sdk.Call(done =>
        {
            again.Login(LoginType.GUEST, done, null, "toast-guest");
            again.Login(LoginType.GUEST, result => second = result, null, "another-guest");
            again.Login(LoginType.GUEST, result => third = result, null, "another-guest");
        }).IsSuccess());
        Assert.Equal(ErrorCode.CLIENT_IN_PROGRESS, second.Code);
        Assert.Equal(ErrorCode.CLIENT_IN_PROGRESS, third.Code);
        Assert.Equal(memberNo, again.MemberNo);
    }

    [Fact]
    public void GuestLoginUnderAnotherDomainTakesThePlainGuestFlow()
    {
        // The server is shared, so its domain is restored in finally for the other tests.
        Sdk.Server.ServiceDomain = "HANGAME";
        try
        {
            Auth auth = Sdk.Login("plain-guest");
            Assert.True(auth.MemberNo > 0);
            Assert.Equal("Player" + auth.MemberNo, new Player().GetPlayerProfile(PlayerInfoType.NICKNAME));
            Assert.Equal(auth.MemberNo, Sdk.Login("plain-guest").MemberNo);
        }
        finally
        {
            Sdk.Server.ServiceDomain = "TOASTGAME";
        }
    }

    [Fact]
    public void FacebookLoginExchangesTheTokenWithToast()
    {
        Auth auth = Sdk.Init();
        Assert.Equal(0, Sdk.Call(done => auth.Login(LoginType.FACEBOOK, done, "facebook-user-1")).Code);
        long memberNo = auth.MemberNo;
        Assert.True(memberNo > 0);
        Assert.StartsWith("toast^", auth.Ticket);
        Assert.Equal(0, Sdk.Call(done => auth.Login(LoginType.FACEBOOK, done, "facebook-user-1")).Code);
        Assert.Equal(memberNo, auth.MemberNo);

        // The server refuses an empty social token, and the SDK reports it as AUTH_FAILED.
        OrangeResult refused = Sdk.Call(done => Sdk.Init().Login(LoginType.FACEBOOK, done, ""));
        Assert.Equal(ErrorCode.AUTH_FAILED, refused.Code);
    }

    [Fact]
    public void HeartbeatIsPushedEveryIntervalUntilLogout()
    {
        // A second login replaces the first one's series.
        Sdk.Login("heartbeat");
        Auth auth = Sdk.Login("heartbeat");
        int before = Sdk.Server.Heartbeats;
        // 119 one-second frames give no push and two more give one, so the interval lies between
        // 119 and 121 seconds of frame time.
        Sdk.Frames(119, 1f);
        Thread.Sleep(200);
        Assert.Equal(before, Sdk.Server.Heartbeats);
        Sdk.Frames(2, 1f);
        Sdk.WaitWhile(() => Sdk.Server.Heartbeats == before);
        Assert.Equal(before + 1, Sdk.Server.Heartbeats);

        Assert.True(Sdk.Call(auth.Logout).IsSuccess());
        // After logout, 250 more seconds of frames add no push.
        Sdk.Frames(250, 1f);
        Thread.Sleep(200);
        Assert.Equal(before + 1, Sdk.Server.Heartbeats);
    }

    [Fact]
    public void LogoutClearsTheSession()
    {
        Auth auth = Sdk.Login("logout");
        Assert.True(auth.CheckLoggedin("LogoutClearsTheSession"));
        Assert.True(Sdk.Call(auth.Logout).IsSuccess());
        Assert.False(auth.IsLoggedIn);
        Assert.Equal(0, auth.MemberNo);
        Assert.Equal("", auth.Ticket);
        Assert.Equal("", new Player().GetPlayerProfile(PlayerInfoType.NICKNAME));

        var error = new StringWriter();
        TextWriter console = Console.Error;
        // CheckLoggedin reports to Console.Error. The output is captured here and the console
        // restored in finally for later tests.
        Console.SetError(error);
        try
        {
            Assert.False(auth.CheckLoggedin("SendGift"));
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("[Auth::SendGift] ", error.ToString());

        // The server took the token back: a second logout is refused.
        Assert.Equal(OrangeResult.InternalErrorCode.SERVER_RESPONSE_FAILURE, Sdk.Call(auth.Logout).Code);
    }
}
