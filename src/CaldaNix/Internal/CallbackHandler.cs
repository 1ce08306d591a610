/*
 * Keeps caller callbacks in one static dictionary keyed by transaction id, so any code holding a
 * handle can fetch and remove its callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNix.Internal
{
  internal class CallbackHandler
  {
    private static Dictionary<long, object> handlerDic = new Dictionary<long, object>();

    internal static long AddCallback(object callback)
    {
      var handle = TalvovikUtil.CreateTransactionId();

      // A null callback or an id already in use is not stored, yet the handle is still returned;
      // GetCallback then gives null and callers skip the call.
      if (callback != null && handlerDic.ContainsKey(handle) == false)
      {
        handlerDic.Add(handle, callback);
      }

      return handle;
    }

    public static object GetCallback(long handle)
    {
      if (handlerDic.ContainsKey(handle))
      {
        return handlerDic[handle];
      }
      return null;
    }

    public static void RemoveCallback(long handle)
    {
      if (handlerDic.ContainsKey(handle))
      {
        handlerDic.Remove(handle);
      }
    }
  }
}
