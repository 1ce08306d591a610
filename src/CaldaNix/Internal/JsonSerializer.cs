/*
 * Converts between server JSON and flat string dictionaries using LitJson. Each deserializer
 * parses a response and copies every field that exists into a Dictionary<string, string> under one
 * of the key constants, renaming fields and lifting nested ones into the flat map.
 * JsonDataContainsKey guards every read, so missing fields, null nodes and non-object nodes are
 * skipped rather than indexed. The one serializer builds a fixed set of string fields from an OS
 * number and two version strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNix.Internal
{
  internal class JsonSerializer
  {
    /// <summary>
    /// Output keys under which the deserializers store values; callers such as
    /// ExtractToastAuthToken look values up by these names, not by the server's field names.
    /// </summary>
    public const string LOGIN_KEY_TOAST_ACCESS_TOKEN = "accessToken";
    public const string LOGIN_KEY_TOAST_ACCESS_TOKEN_SECRET = "accessTokenSecret";
    public const string LOGIN_KEY_TOAST_EXPIRE_TIME = "expireTime";
    public const string LOGIN_KEY_TOAST_ERR_TYPE = "errType";

    public const string LNCINFO_KEY_PLAYABLE = "playable";
    public const string LNCINFO_KEY_LOGINABLE = "loginable";
    public const string LNCINFO_KEY_STATE = "state";
    public const string LNCINFO_KEY_STATE_MSG = "stateMessage";
    public const string LNCINFO_KEY_SERVICE_DOMAIN = "serviceDomain";
    public const string LNCINFO_KEY_PHOTO_SERVER_URL = "photoServerUrl";
    public const string LNCINFO_KEY_GAME_SERVER_ADDRESS = "gameServerAddress";
    public const string LNCINFO_KEY_CS_URL = "csUrl";
    public const string LNCINFO_KEY_MAINTENANCE_URL = "maintenanceUrl";
    public const string LNCINFO_KEY_TOAST_LOGIN_URL = "toastLoginUrl";
    public const string LNCINFO_KEY_TOAST_CLIENTID = "toastClientId";
    public const string LNCINFO_KEY_TOAST_APPID = "toastAppId";
    public const string LNCINFO_KEY_FACEBOOK_CLIENTID = "fbClientId";
    public const string LNCINFO_KEY_FACEBOOK_APPID = "fbAppId";
    public const string LNCINFO_KEY_FACEBOOK_APPSECRET = "fbAppSecret";
    public const string LNCINFO_KEY_ERR_CODE = "errorCode";
    public const string LNCINFO_KEY_ERR_MSG = "errorMessage";
    public const string LNCINFO_KEY_HAN_CLIENTID = "hanClientId";
    public const string LNCINFO_KEY_KAKAO_CLIENTID = "kakaoClientId";

    public const string IMAGE_URL_KEY_PHOTO = "photoURL";
    public const string IMAGE_URL_KEY_THUMBNAIL = "thumbnailURL";

    public const string RESETTIME_KEY_RESETTIME = "resetTime";

    public const string ITEMINFO_KEY_STOREID = "storeId";
    public const string ITEMINFO_KEY_SENT_MEMBERNO = "sentMemberNo";

    public const string PAYMENTINFO_KEY_REQUESTID = "requestId";

    public const string FBPROFILEINFO_KEY_FIRST_NAME = "firstName";
    public const string FBPROFILEINFO_KEY_NAME = "name";
    public const string FBPROFILEINFO_KEY_USERID = "userId";
    public const string FBPROFILEINFO_KEY_GENDER = "gender";
    public const string FBPROFILEINFO_KEY_LOCALE = "locale";
    public const string FBPROFILEINFO_KEY_PHOTO_URL = "photoUrl";

    public const string FBPAYMENTINFO_KEY_PAYMENTID = "paymentId";
    public const string FBPAYMENTINFO_KEY_QUANTITY = "quantity";
    public const string FBPAYMENTINFO_KEY_STATUS = "status";
    public const string FBPAYMENTINFO_KEY_SIGNED_REQUEST = "signedRequest";
    public const string FBPAYMENTINFO_KEY_ERR_CODE = "errorCode";
    public const string FBPAYMENTINFO_KEY_ERR_MSG = "errorMessage";

    /// <summary>
    /// Returns false for a null node, a non-object node or a missing key, so callers index only
    /// after a true result; the LitJson object is searched through its IDictionary view.
    /// </summary>
    private static bool JsonDataContainsKey(LitJson.JsonData data, string key)
    {
      bool res = false;
      if (data == null)
        return res;

      if (data.IsObject == false)
        return res;

      var obj = data as System.Collections.IDictionary;
      if (obj == null)
        return res;

      if (obj.Contains(key))
      {
        res = true;
      }

      return res;
    }

    /// <summary>
    /// Every value is a string, including os_no, so osType 2 becomes "2"; telecom_cd, devicemodel
    /// and marketcode are sent empty and countrycode is fixed at ZZ.
    /// </summary>
    public static string SerializeJSONBIData(int osType, string gameVer, string sdkVer)
    {
      Dictionary<string, string> biData = new Dictionary<string, string>();
      biData.Add("os_no", osType.ToString());
      biData.Add("telecom_cd", "");
      biData.Add("game_ver", gameVer);
      biData.Add("platform_sdk_ver", sdkVer);
      biData.Add("devicemodel", "");
      biData.Add("countrycode", "ZZ");
      biData.Add("marketcode", "");
      return LitJson.JsonMapper.ToJson(biData);
    }

    /// <summary>
    /// Null or empty input gives an empty map. Each output key is written by one branch only, so
    /// Add never meets a duplicate, and each value read must be a JSON string for the (string) cast
    /// to succeed.
    /// </summary>
    public static Dictionary<string, string> DeserializeJSONLaunchingInfo(string jsonData)
    {
      Dictionary<string, string> res = new Dictionary<string, string>();
      if (string.IsNullOrEmpty(jsonData))
        return res;

      // LitJson throws on malformed text, and this method does not catch it.
      var root = LitJson.JsonMapper.ToObject(jsonData);

      if (JsonDataContainsKey(root, LNCINFO_KEY_PLAYABLE))
      {
        res.Add(LNCINFO_KEY_PLAYABLE, (string)root[LNCINFO_KEY_PLAYABLE]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_LOGINABLE))
      {
        res.Add(LNCINFO_KEY_LOGINABLE, (string)root[LNCINFO_KEY_LOGINABLE]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_STATE))
      {
        res.Add(LNCINFO_KEY_STATE, (string)root[LNCINFO_KEY_STATE]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_STATE_MSG))
      {
        res.Add(LNCINFO_KEY_STATE_MSG, (string)root[LNCINFO_KEY_STATE_MSG]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_SERVICE_DOMAIN))
      {
        res.Add(LNCINFO_KEY_SERVICE_DOMAIN, (string)root[LNCINFO_KEY_SERVICE_DOMAIN]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_ERR_CODE))
      {
        res.Add(LNCINFO_KEY_ERR_CODE, (string)root[LNCINFO_KEY_ERR_CODE]);
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_ERR_MSG))
      {
        res.Add(LNCINFO_KEY_ERR_MSG, (string)root[LNCINFO_KEY_ERR_MSG]);
      }

      // Nested fields are lifted into the flat map: serverInfos.PHOTO becomes photoServerUrl and
      // serverInfos.GAMESVR becomes gameServerAddress.
      if (JsonDataContainsKey(root, "serverInfos"))
      {
        var serverInfo = root["serverInfos"];
        if (JsonDataContainsKey(serverInfo, "PHOTO"))
        {
          var value = (string)serverInfo["PHOTO"];
          res.Add(LNCINFO_KEY_PHOTO_SERVER_URL, value);
        }
        if (JsonDataContainsKey(serverInfo, "GAMESVR"))
        {
          var value = (string)serverInfo["GAMESVR"];
          res.Add(LNCINFO_KEY_GAME_SERVER_ADDRESS, value);
        }
      }

      // loginUrl is an object, and only its toastLoginUrl member is kept, under the same name.
      if (JsonDataContainsKey(root, "loginUrl"))
      {
        var loginUrl = root["loginUrl"];
        if (JsonDataContainsKey(loginUrl, LNCINFO_KEY_TOAST_LOGIN_URL))
        {
          var value = (string)loginUrl[LNCINFO_KEY_TOAST_LOGIN_URL];
          res.Add(LNCINFO_KEY_TOAST_LOGIN_URL, value);
        }
      }

      if (JsonDataContainsKey(root, LNCINFO_KEY_CS_URL))
      {
        res.Add(LNCINFO_KEY_CS_URL, (string)root[LNCINFO_KEY_CS_URL]);
      }

      // Read as maintenanceInfoUrl but stored as maintenanceUrl.
      if (JsonDataContainsKey(root, "maintenanceInfoUrl"))
      {
        res.Add(LNCINFO_KEY_MAINTENANCE_URL, (string)root["maintenanceInfoUrl"]);
      }
      // Under idpInfo.facebook, clientId, channelId and channelSecret become fbClientId, fbAppId
      // and fbAppSecret; under idpInfo.toast, clientId and channelId become toastClientId and
      // toastAppId.
      if (JsonDataContainsKey(root, "idpInfo"))
      {
        var idpInfo = root["idpInfo"];
        if (JsonDataContainsKey(idpInfo, "facebook"))
        {
          var fbData = idpInfo["facebook"];
          if (JsonDataContainsKey(fbData, "clientId"))
          {
            res.Add(LNCINFO_KEY_FACEBOOK_CLIENTID, (string)fbData["clientId"]);
          }
          if (JsonDataContainsKey(fbData, "channelId"))
          {
            res.Add(LNCINFO_KEY_FACEBOOK_APPID, (string)fbData["channelId"]);
          }
          if (JsonDataContainsKey(fbData, "channelSecret"))
          {
            res.Add(LNCINFO_KEY_FACEBOOK_APPSECRET, (string)fbData["channelSecret"]);
          }
        }

        if (JsonDataContainsKey(idpInfo, "toast"))
        {
          var toastData = idpInfo["toast"];
          if (JsonDataContainsKey(toastData, "clientId"))
          {
            res.Add(LNCINFO_KEY_TOAST_CLIENTID, (string)toastData["clientId"]);
          }
          if (JsonDataContainsKey(toastData, "channelId"))
          {
            res.Add(LNCINFO_KEY_TOAST_APPID, (string)toastData["channelId"]);
          }
        }
      }

      return res;
    }

    /// <summary>
    /// Expands the short fields pho and thm into photoURL and thumbnailURL.
    /// </summary>
    public static Dictionary<string, string> DeserializeJSONImageURL(string jsonData)
    {
      Dictionary<string, string> res = new Dictionary<string, string>();
      if (string.IsNullOrEmpty(jsonData))
        return res;

      var root = LitJson.JsonMapper.ToObject(jsonData);

      if (JsonDataContainsKey(root, "pho"))
      {
        res.Add(IMAGE_URL_KEY_PHOTO, (string)root["pho"]);
      }

      if (JsonDataContainsKey(root, "thm"))
      {
        res.Add(IMAGE_URL_KEY_THUMBNAIL, (string)root["thm"]);
      }

      return res;
    }

    /// <summary>
    /// Maps the auth reply's snake_case names to the LOGIN_KEY_TOAST constants; for example
    /// {"access_token":"x"} yields accessToken = x, which ExtractToastAuthToken then looks up.
    /// </summary>
    public static Dictionary<string, string> DeserializeJSONToastAuthInfo(string jsonData)
    {
      Dictionary<string, string> res = new Dictionary<string, string>();
      if (string.IsNullOrEmpty(jsonData))
        return res;

      var root = LitJson.JsonMapper.ToObject(jsonData);

      if (JsonDataContainsKey(root, "access_token"))
      {
        res.Add(LOGIN_KEY_TOAST_ACCESS_TOKEN, (string)root["access_token"]);
      }

      if (JsonDataContainsKey(root, "access_token_secret"))
      {
        res.Add(LOGIN_KEY_TOAST_ACCESS_TOKEN_SECRET, (string)root["access_token_secret"]);
      }

      if (JsonDataContainsKey(root, "expires_in"))
      {
        res.Add(LOGIN_KEY_TOAST_EXPIRE_TIME, (string)root["expires_in"]);
      }

      if (JsonDataContainsKey(root, "errorType"))
      {
        res.Add(LOGIN_KEY_TOAST_ERR_TYPE, (string)root["errorType"]);
      }

      return res;
    }
  }
}
