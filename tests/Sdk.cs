using System;
using System.Diagnostics;
using System.Threading;
using PlatformStandIn;
using Talvovik;
using Talvovik.Component;
using UnityEngine;
using Xunit;

// The SDK's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays Unity's part for the tests: one stand-in server, and frames that set Time.deltaTime and
/// call the SDK's MonoBehaviour.
/// </summary>
static class Sdk
{
    public const int GameNo = 1001;
    public const string GameVersion = "1.2.0";

    public static readonly PlatformServer Server = StartServer();
    static readonly OrangeBehaviour behaviour = new OrangeBehaviour();

    static PlatformServer StartServer()
    {
        var server = new PlatformServer();
        server.Games[GameNo] = "1.1.0";
        server.Start();
        return server;
    }

    public static void Frames(int count, float deltaTime)
    {
        for (int i = 0; i < count; i++)
        {
            Time.deltaTime = deltaTime;
            behaviour.Update();
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Sleeps while the condition holds, for two seconds at most: for what other threads do.
    /// </summary>
    public static void WaitWhile(Func<bool> condition)
    {
        for (int i = 0; i < 100 && condition(); i++)
        {
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Runs short frames until the call answers, or fails after ten seconds.
    /// </summary>
    public static T Call<T>(Action<Action<T>> start) where T : class
    {
        T answer = null;
        start(result => answer = result);
        var clock = Stopwatch.StartNew();
        while (answer == null)
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "no answer");
            Frames(1, 0.001f);
        }
        return answer;
    }

    public static OrangeResult Call(Action<OrangeDelegate> start)
    {
        return Call<OrangeResult>(done => start(result => done(result)));
    }

    public static Auth Init()
    {
        var auth = new Auth();
        auth.SetConfig(GameNo, "test", GameVersion, MarketType.GOOGLE, Server.Address, 1);
        Assert.Equal(0, Call(auth.Init).Code);
        return auth;
    }

    public static Auth Login(string testUserKey)
    {
        Auth auth = Init();
        Assert.Equal(0, Call(done => auth.Login(LoginType.GUEST, done, null, testUserKey)).Code);
        return auth;
    }
}
