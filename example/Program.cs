// Plays Unity's part against the platform stand-in: it creates the SDK's MonoBehaviour and
// components, advances Time.deltaTime and calls the MonoBehaviour once a frame, and runs
// SetConfig, Init, a guest Login and Logout, printing each result.
using System;
using System.Threading;
using CaldaNix;
using PlatformStandIn;
using Talvovik;
using Talvovik.Component;
using UnityEngine;

class Program
{
    const int GameNo = 1001;

    static readonly OrangeBehaviour behaviour = new OrangeBehaviour();

    static void Main()
    {
        using (var server = new PlatformServer(int.Parse(Environment.GetEnvironmentVariable("PLATFORM_PORT") ?? "0")))
        {
            server.Games[GameNo] = "1.0.0";
            server.Start();
            OrangeLog.LogLevel = LogLevelType.INFO;
            OrangeLog.ComponentName = "Example";

            var auth = new Auth();
            auth.SetConfig(GameNo, "example", "1.0.0", MarketType.GOOGLE, server.Address, 1);
            Print("Init", Call(auth.Init));
            Print("Login", Call(done => auth.Login(LoginType.GUEST, done, null)));
            Console.WriteLine("member number: {0}", auth.MemberNo);
            Console.WriteLine("nickname: {0}", new Player().GetPlayerProfile(PlayerInfoType.NICKNAME));
            Console.WriteLine("ticket: {0}", auth.Ticket);
            Print("Logout", Call(auth.Logout));
        }
    }

    /// <summary>
    /// Starts the call and runs frames of 1/60 s until its delegate answers.
    /// </summary>
    static OrangeResult Call(Action<OrangeDelegate> start)
    {
        OrangeResult answer = null;
        start(result => answer = result);
        while (answer == null)
        {
            Time.deltaTime = 1 / 60f;
            behaviour.Update();
            Thread.Sleep(5);
        }
        return answer;
    }

    static void Print(string call, OrangeResult result)
    {
        Console.WriteLine("{0}: code {1} {2}", call, result.Code, result.Message);
    }
}
