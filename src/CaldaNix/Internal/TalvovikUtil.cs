/*
 * Holds small static helpers: a query-string URI builder, a device-derived client id and a random
 * 64-bit transaction id.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CaldaNix.Internal
{
  internal class TalvovikUtil
  {
    /// <summary>
    /// Wraps UriBuilder so that path parts and query pairs can be added one at a time.
    /// </summary>
    public class Uri
    {
      private UriBuilder uri;

      public Uri(string baseUri)
      {
        uri = new UriBuilder(baseUri);
      }

      public void AddPath(string path)
      {
        // Appends with no separator, so the base path must end in '/' for a new segment: /a/ plus
        // tokenLogin.nhn gives /a/tokenLogin.nhn.
        uri.Path += path;
      }

      public void AddQueryString(string key, string value)
      {
        var keyValue = key + "=" + System.Uri.EscapeDataString(value);
        // UriBuilder.Query comes back with a leading '?', which Substring(1) drops before the new
        // pair is appended, and the setter adds it back. A value must not be null, since
        // EscapeDataString rejects null.
        if (uri.Query != null && uri.Query.Length > 1)
        {
          uri.Query = uri.Query.Substring(1) + "&" + keyValue;
        }
        else
        {
          uri.Query = keyValue;
        }
      }

      public override string ToString()
      {
        return uri.ToString();
      }
    }
    /// <summary>
    /// Returns 20 lowercase hex characters. A device id whose length is not 40 is first replaced by
    /// the hex SHA-1 of its UTF-8 bytes, which is 40 characters; a 40-character id is used as is
    /// and must be hex for the parse below.
    /// </summary>
    public static string CreateClientUdid()
    {
      var nativeDeviceId = SystemInfo.deviceUniqueIdentifier;

      if (nativeDeviceId.Length != 0x28)
      {
        SHA1 sha1 = new SHA1CryptoServiceProvider();
        byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(nativeDeviceId));
        StringBuilder sb = new StringBuilder();
        foreach (var b in hash)
        {
          sb.Append(b.ToString("x2"));
        }
        nativeDeviceId = sb.ToString();
      }

      byte[] clientUdid = new byte[10];

      // Folds the two 20-character halves together: pair i of the first half is XORed with pair i
      // of the second, e.g. ab and 0f give a4.
      for (int i = 0; i < clientUdid.Length; i++)
      {
        var high = Convert.ToByte(nativeDeviceId.Substring(i * 2, 2), 16);
        var low = Convert.ToByte(nativeDeviceId.Substring((i * 2 + 20), 2), 16);

        clientUdid[i] = (byte)(high ^ low);
      }

      StringBuilder hexUdids = new StringBuilder();
      for (int i = 0; i < clientUdid.Length; i++)
      {
        hexUdids.Append(clientUdid[i].ToString("x2"));
      }
      return hexUdids.ToString();
    }

    /// <summary>
    /// Packs GUID bytes 0 to 7 and 8 to 15 into two longs, most significant byte first, and XORs
    /// them; the result may be negative or zero.
    /// </summary>
    public static long CreateTransactionId()
    {
      long id = 0;
      long id2 = 0;
      var guid = System.Guid.NewGuid();

      byte[] bytes = guid.ToByteArray();

      for (int i = 0; i < 8; ++i)
      {
        // The shift comes before each OR, so all eight bytes are kept.
        id <<= 8;
        id |= bytes[i];
      }

      for (int i = 8; i < 16; ++i)
      {
        id2 <<= 8;
        id2 |= bytes[i];
      }

      id ^= id2;

      return id;
    }
    public static bool IsNullorEmpty<T>(ICollection<T> collection)
    {
      return collection == null || collection.Count == 0;
    }
  }
}
