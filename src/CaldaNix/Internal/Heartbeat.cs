/*
 * Runs an endless coroutine that waits HeartbeatInterval seconds of frame time, sends a heartbeat
 * message, and waits up to RequestTimeout for it before the next wait begins.
 */
using System.Collections;
using UnityEngine;

using CaldaNix.Internal.Protocol;

namespace CaldaNix.Internal
{
  internal class Heartbeat
  {
    /// <summary>
    /// Holds the loop last started, which StopHeartbeat removes from OrangeCoroutine.
    /// </summary>
    internal static IEnumerator running;

    public static IEnumerator SendHeartbeat()
    {
      while (true)
      {
        float time = 0.0f;
        while (time < OrangeGameInfo.HeartbeatInterval)
        {
          time += Time.deltaTime;
          yield return null;
        }

        HeartbeatMessage msg = new HeartbeatMessage(
          TalvovikUtil.CreateTransactionId(),
          OrangeGameInfo.GameNo,
          PlayerInfo.MemberNo);

        byte[] reqBytes = msg.MakeReqHeartbeat(OrangeGameInfo.OSType, OrangeGameInfo.GameVersion, OrangeGameInfo.SDKVersion);
        var www = new Network.OrangeLink(reqBytes, true);

        float waitTime = 0.0f;
        while (www.IsDone == false && waitTime < OrangeGameInfo.RequestTimeout)
        {
          waitTime += Time.deltaTime;
          yield return null;
        }

        // The reply is never read; only a timeout is logged and the loop goes on either way, so
        // one cycle lasts HeartbeatInterval plus the reply time, e.g. 30 plus 1 gives about 31
        // seconds.
        if (www.IsDone == false)
        {
          OrangeLog.Error("Failed to send heartbeat.");
        }
      }
    }

    public static void StopHeartbeat()
    {
      OrangeCoroutine.RemoveCoroutine(running);
    }
  }
}
