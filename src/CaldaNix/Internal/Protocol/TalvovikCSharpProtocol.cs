/*
 * Defines the binary wire messages of a client protocol, plus the builder classes that turn SDK
 * calls into request bytes and turn replies back into results. Each IMessage subclass's Save
 * writes a four-byte message ID and then its fields in a fixed order through Serializer. Its Load
 * reads them back in the same order and throws XDRException on a wrong ID. The Message subclasses
 * fill a ReqHeader from the transaction ID, game number and member number given to their
 * constructors, serialize the request to a byte array, and later deserialize the matching answer
 * type. A reply counts as success only when it echoes the request's transaction ID, and a header
 * reply also needs status 0; values returned through ref are assigned only on success.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CaldaNix.Internal.XDR;
using System.Net;
using CaldaNix.Internal.XDR.Translator;


namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Reply to ReqGetProfileOnlineList, read by ProfileMessage.CheckAnsLoadProfile. After the header
/// come two length-prefixed collections: a list of member numbers and a map from member number to
/// ProfileOnline. The map key is written apart from the value's own memberNo, so the two can differ
/// on the wire. CheckAnsLoadProfile keys its result by the map key.
/// </summary>
public sealed class AnsGetProfileOnlineList : IMessage
{
  /// <summary>
  /// Written first when the message stands alone and compared first on Load; Load throws
  /// XDRException if any other value arrives in that position.
  /// </summary>
  public const int nMsgID = 154638890;

  /// <summary>
  /// When true, Save skips writing nMsgID and Load skips reading and checking it, so the message
  /// can sit inside another without its own ID. Writer and reader must agree on the flag, or every
  /// later field is misread by four bytes. The constructor starts it at false.
  /// </summary>
  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  /// <summary>
  /// Load clears this before filling it, so a reused instance does not keep the entries of an
  /// earlier reply.
  /// </summary>
  public List<long> memberNoList = new List<long>();
  /// <summary>
  /// Load adds entries with Dictionary.Add, so a reply that repeats a key throws ArgumentException.
  /// </summary>
  public Dictionary<long, ProfileOnline> profileMap = new Dictionary<long, ProfileOnline>();

  public AnsGetProfileOnlineList()
  {
    bSubMessageFlag = false;
  }

  /// <summary>
  /// Layout is: optional ID, header, an int count with that many longs, then an int count with that
  /// many key/value pairs. Counts go through HostToNetworkOrder before BinaryWriter writes them, so
  /// on a little-endian host they land big-endian, like the ID.
  /// </summary>
  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);

    // The count is taken at write time; a list of two members writes 2 followed by two SaveLong
    // values.
    stream.Write(IPAddress.HostToNetworkOrder(memberNoList.Count));
    foreach (long val in memberNoList)
    {
      Serializer.SaveLong(stream, val);
    }

    stream.Write(IPAddress.HostToNetworkOrder(profileMap.Count));
    // Pairs come out in the dictionary's enumeration order; Load rebuilds a dictionary, so the
    // order carries no meaning.
    foreach (KeyValuePair<long, ProfileOnline> pair in profileMap)
    {
      Serializer.SaveLong(stream, pair.Key);
      Serializer.SaveMessage(stream, pair.Value);
    }

  }

  /// <summary>
  /// Must read fields in exactly the order Save writes them; a change to one side needs the same
  /// change to the other and to the peer.
  /// </summary>
  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      // ReadInt32 throws EndOfStreamException when fewer than four bytes remain, so a truncated
      // reply fails here before the ID comparison.
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsGetProfileOnlineList.nMsgID != nMsgID2)
        throw new XDRException("AnsGetProfileOnlineList.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);

    memberNoList.Clear();
    // A negative count read here makes the loop run zero times rather than fail.
    Int32 cnt1 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
    for (int i = 0; i < cnt1; i++)
    {
      memberNoList.Add(Serializer.LoadLong(stream));
    }

    profileMap.Clear();
    Int32 cnt2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
    for (int i = 0; i < cnt2; i++)
    {
      long key = Serializer.LoadLong(stream);

      // A fresh ProfileOnline is created for each entry; reusing one object would make every map
      // value the same instance.
      ProfileOnline val = new ProfileOnline();
      Serializer.LoadMessage(stream, val);

      profileMap.Add(key, val);
    }

  }

  /// <summary>
  /// Takes effect for the next Save or Load call, so it must be set before either runs.
  /// </summary>
  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Common leading part of every reply that carries a header: transaction ID, status and a reserved
/// string. Message.CheckServerResponse accepts it only when transactionId equals the request's
/// value and status is 0.
/// </summary>
public sealed class AnsHeader : IMessage
{
  public const int nMsgID = 238343722;

  bool bSubMessageFlag;

  public long transactionId;
  /// <summary>
  /// 0 means success to Message.CheckServerResponse; any other value is handed on in the
  /// OrangeResult as the server's error code.
  /// </summary>
  public int status;
  public string reserved;

  public AnsHeader()
  {
    bSubMessageFlag = false;
  }

  /// <summary>
  /// Writes a long, an int and a UTF-8 string in that order after the optional ID.
  /// </summary>
  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, transactionId);
    Serializer.SaveInt(stream, status);
    // Strings are encoded with the encoding named here, and Load names the same one; the two must
    // stay matched.
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  /// <summary>
  /// Each field is overwritten in wire order, so nothing needs clearing beforehand.
  /// </summary>
  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsHeader.nMsgID != nMsgID2)
        throw new XDRException("AnsHeader.Load() - Invalid message identifier");
    }

    transactionId = Serializer.LoadLong(stream);
    status = Serializer.LoadInt(stream);
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Fields follow the header in the order member data, token, returnMessage, reserved.
/// AuthMessage.CheckAnsNeoGuestLogin deserializes it and copies the token and member data out.
/// </summary>
public sealed class AnsNeoGuestLogin : IMessage
{
  // Neo의 게스트로그인 응답 메세지
  public const int nMsgID = 48000970;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  /// <summary>
  /// Created together with the message so Load can fill it in place through Serializer.LoadMessage.
  /// </summary>
  public NeoLoginAnsMemberData memberData = new NeoLoginAnsMemberData();
  public string token;
  public string returnMessage;
  public string reserved;

  public AnsNeoGuestLogin()
  {
    bSubMessageFlag = false;
  }

  /// <summary>
  /// Header and member data are written as nested messages ahead of the three strings.
  /// </summary>
  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, memberData);
    Serializer.SaveString(stream, token, "utf-8");
    Serializer.SaveString(stream, returnMessage, "utf-8");
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  /// <summary>
  /// Reads the nested messages into the instances created at construction, then the three strings.
  /// </summary>
  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsNeoGuestLogin.nMsgID != nMsgID2)
        throw new XDRException("AnsNeoGuestLogin.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, memberData);
    token = Serializer.LoadString(stream, "utf-8");
    returnMessage = Serializer.LoadString(stream, "utf-8");
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Reply to ReqSetBirthDate: the header followed by a single int, read by
/// PlayerMessage.CheckAnsModifyAge.
/// </summary>
public sealed class AnsSetBirthDate : IMessage
{
  public const int nMsgID = 4866938;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  public int age;

  public AnsSetBirthDate()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    // The age follows the header; swapping the two would break the peer's reader.
    Serializer.SaveInt(stream, age);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsSetBirthDate.nMsgID != nMsgID2)
        throw new XDRException("AnsSetBirthDate.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    age = Serializer.LoadInt(stream);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Reply to ReqSetGender that carries only the header, so success is judged by its transaction ID
/// and status alone.
/// </summary>
public sealed class AnsSetGender : IMessage
{
  public const int nMsgID = 124621098;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();

  public AnsSetGender()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsSetGender.nMsgID != nMsgID2)
        throw new XDRException("AnsSetGender.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header-only reply to ReqSetNickname; PlayerMessage.CheckAnsModifyNickname needs nothing beyond
/// the header check.
/// </summary>
public sealed class AnsSetNickname : IMessage
{
  public const int nMsgID = 221192234;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();

  public AnsSetNickname()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsSetNickname.nMsgID != nMsgID2)
        throw new XDRException("AnsSetNickname.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header-only reply to ReqSetTodayWord, read by PlayerMessage.CheckAnsModifyStatusMessage.
/// </summary>
public sealed class AnsSetTodayWord : IMessage
{
  public const int nMsgID = 169898;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();

  public AnsSetTodayWord()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsSetTodayWord.nMsgID != nMsgID2)
        throw new XDRException("AnsSetTodayWord.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Same layout as AnsNeoGuestLogin but with ToastLoginAnsMemberData and its own ID. Neither can be
/// read in place of the other, because the ID check fails.
/// </summary>
public sealed class AnsToastGuestLogin : IMessage
{
  // Toast 게스트로그인 응답 메세지
  public const int nMsgID = 68008890;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  public ToastLoginAnsMemberData memberData = new ToastLoginAnsMemberData();
  public string token;
  public string returnMessage;
  public string reserved;

  public AnsToastGuestLogin()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, memberData);
    Serializer.SaveString(stream, token, "utf-8");
    Serializer.SaveString(stream, returnMessage, "utf-8");
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsToastGuestLogin.nMsgID != nMsgID2)
        throw new XDRException("AnsToastGuestLogin.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, memberData);
    token = Serializer.LoadString(stream, "utf-8");
    returnMessage = Serializer.LoadString(stream, "utf-8");
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Differs from AnsToastGuestLogin only by the oAuthAccessToken string between token and
/// returnMessage. That extra field shifts every later one, so the two layouts are not
/// interchangeable.
/// </summary>
public sealed class AnsToastLoginByOAuth : IMessage
{
  // Toast의 외부인증 로그인 응답 메세지
  public const int nMsgID = 209601722;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  public ToastLoginAnsMemberData memberData = new ToastLoginAnsMemberData();
  public string token;
  public string oAuthAccessToken;
  public string returnMessage;
  public string reserved;

  public AnsToastLoginByOAuth()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, memberData);
    Serializer.SaveString(stream, token, "utf-8");
    // Sits between token and returnMessage; reading it anywhere else would shift the strings after
    // it.
    Serializer.SaveString(stream, oAuthAccessToken, "utf-8");
    Serializer.SaveString(stream, returnMessage, "utf-8");
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsToastLoginByOAuth.nMsgID != nMsgID2)
        throw new XDRException("AnsToastLoginByOAuth.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, memberData);
    token = Serializer.LoadString(stream, "utf-8");
    oAuthAccessToken = Serializer.LoadString(stream, "utf-8");
    returnMessage = Serializer.LoadString(stream, "utf-8");
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Reply to ReqToastLogout: the header then a returnMessage string.
/// </summary>
public sealed class AnsToastLogout : IMessage
{
  public const int nMsgID = 120897802;

  bool bSubMessageFlag;

  public AnsHeader header = new AnsHeader();
  public string returnMessage;

  public AnsToastLogout()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, returnMessage, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (AnsToastLogout.nMsgID != nMsgID2)
        throw new XDRException("AnsToastLogout.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    returnMessage = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Builds login and logout requests for the two login families and reads their replies. The
/// constructor's values go into each request header through SetReqHeader, and each Check method
/// expects the reply to echo that transaction ID. A reply is therefore matched to the instance that
/// built its request.
/// </summary>
internal class AuthMessage : Message
{
  /// <summary>
  /// Stored once and read by SetReqHeader and the Make methods; the properties are protected, so
  /// only the class hierarchy can change them later.
  /// </summary>
  public AuthMessage(long transactionID, int gameNo, long memberNo) : base()
  {
    TransactionId = transactionID;
    GameNo = gameNo;
    PlayerMemberNo = memberNo;
  }

  /// <summary>
  /// Picks the target by the object's exact runtime type, so only NeoLoginReqOAuthData and
  /// ToastLoginReqOAuthData are filled; any other type is left untouched. Fields are set on the
  /// object the argument refers to, and the reference itself is not replaced. GetType throws
  /// NullReferenceException on null, so callers pass the instance the request created.
  /// </summary>
  void SetOAuthData<T>(ref T oauthData, string appId, string appSecret, string token)
  {
    if (oauthData.GetType() == typeof(NeoLoginReqOAuthData))
    {
      var data = oauthData as NeoLoginReqOAuthData;
      data.consumerKey = appId;
      data.consumerKeySecret = appSecret;
      data.token = token;
    }
    else if (oauthData.GetType() == typeof(ToastLoginReqOAuthData))
    {
      var data = oauthData as ToastLoginReqOAuthData;
      data.consumerKey = appId;
      data.consumerKeySecret = appSecret;
      data.token = token;
    }
  }

  /// <summary>
  /// Copies six values from OrangeGameInfo into either bi-data type, chosen by exact runtime type
  /// as in SetOAuthData. Both branches copy the same values into same-named fields because the two
  /// targets are separate classes.
  /// </summary>
  void SetBiData<T>(ref T biData)
  {
    if (biData.GetType() == typeof(NeoLoginReqBiData))
    {
      var data = biData as NeoLoginReqBiData;
      // Values are read at call time, so a later change in OrangeGameInfo shows up only in
      // requests built afterwards.
      data.clientIP = OrangeGameInfo.LocalIpAddress;
      data.countryCode = OrangeGameInfo.CountryCode;
      data.gameClientVersion = OrangeGameInfo.GameVersion;
      data.osNo = OrangeGameInfo.OSType;
      data.marketCode = OrangeGameInfo.MarketCode;
      data.gameUUID = OrangeGameInfo.ClientUdid;
    }
    else if (biData.GetType() == typeof(ToastLoginReqBiData))
    {
      var data = biData as ToastLoginReqBiData;
      data.clientIP = OrangeGameInfo.LocalIpAddress;
      data.countryCode = OrangeGameInfo.CountryCode;
      data.gameClientVersion = OrangeGameInfo.GameVersion;
      data.osNo = OrangeGameInfo.OSType;
      data.marketCode = OrangeGameInfo.MarketCode;
      data.gameUUID = OrangeGameInfo.ClientUdid;
    }
  }

  /// <summary>
  /// Builds a guest login request from the header, the bi data and the caller's values, with
  /// endpoint fixed to "client" and gameNo taken from the constructor. The order of assignments
  /// here does not matter; the wire order is fixed by ReqNeoGuestLogin.Save.
  /// </summary>
  public byte[] MakeReqNeoGuestLogin(string serviceDomain, string clientId, string clientUuid)
  {
    var req = new ReqNeoGuestLogin();

    // SetReqHeader mutates the header object that the request already owns.
    SetReqHeader(ref req.header);
    SetBiData<NeoLoginReqBiData>(ref req.biData);

    req.serviceDomain = serviceDomain;
    req.clientID = clientId;
    // The same game number also travels inside the header; both copies come from GameNo.
    req.gameNo = GameNo;
    req.endpoint = "client";
    req.clientUUID = clientUuid;

    return Serialize(req);
  }

  /// <summary>
  /// Deserializes with the Neo reply type, so a Toast reply or any other message throws
  /// XDRException on the ID check instead of returning a result. On success the five ref values are
  /// overwritten; after a failed check they keep what the caller passed in.
  /// </summary>
  public OrangeResult CheckAnsNeoGuestLogin(byte[] resBytes, ref long memberNo,
                                             ref string nickname, ref string photoURL, ref string thumbnailURL, ref string token)
  {
    var res = Deserialize<AnsNeoGuestLogin>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      token = res.token;
      memberNo = res.memberData.memberNo;
      nickname = res.memberData.nickname;
      photoURL = res.memberData.photoURL;
      thumbnailURL = res.memberData.thumbnailURL;
    }

    return result;
  }

  /// <summary>
  /// Same as the Neo guest request plus oAuthProvider, built on the Toast request and bi-data
  /// types.
  /// </summary>
  public byte[] MakeReqToastGuestLogin(string serviceDomain, string clientId, string oAuthProvider, string clientUuid)
  {
    var req = new ReqToastGuestLogin();

    SetReqHeader(ref req.header);
    SetBiData<ToastLoginReqBiData>(ref req.biData);

    req.serviceDomain = serviceDomain;
    req.clientID = clientId;
    req.gameNo = GameNo;
    req.endpoint = "client";
    req.oAuthProvider = oAuthProvider;
    req.clientUUID = clientUuid;

    return Serialize(req);
  }

  /// <summary>
  /// Mirror of CheckAnsNeoGuestLogin for AnsToastGuestLogin; outputs are assigned only after
  /// CheckServerResponse succeeds.
  /// </summary>
  public OrangeResult CheckAnsToastGuestLogin(byte[] resBytes, ref long memberNo,
                                               ref string nickname, ref string photoURL, ref string thumbnailURL, ref string token)
  {
    var res = Deserialize<AnsToastGuestLogin>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      token = res.token;
      memberNo = res.memberData.memberNo;
      nickname = res.memberData.nickname;
      photoURL = res.memberData.photoURL;
      thumbnailURL = res.memberData.thumbnailURL;
    }

    return result;
  }

  /// <summary>
  /// Maps appId to consumerKey, appSecret to consumerKeySecret and oAuthAccessToken to the OAuth
  /// data's token. Unlike the guest form, this request type has no clientUUID.
  /// </summary>
  public byte[] MakeReqToastLogin(string appId, string appSecret, string oAuthAccessToken, string serviceDomain, string clientId, string oAuthProvider)
  {
    var req = new ReqToastLoginByOAuth();

    SetReqHeader(ref req.header);
    // Filled before biData, matching the order in which Save writes them.
    SetOAuthData<ToastLoginReqOAuthData>(ref req.oAuthData, appId, appSecret, oAuthAccessToken);
    SetBiData<ToastLoginReqBiData>(ref req.biData);

    req.serviceDomain = serviceDomain;
    req.clientID = clientId;
    req.gameNo = GameNo;
    req.endpoint = "client";
    req.oAuthProvider = oAuthProvider;

    return Serialize(req);
  }

  /// <summary>
  /// Reads AnsToastLoginByOAuth; the token handed back is the reply's token field, not its
  /// oAuthAccessToken.
  /// </summary>
  public OrangeResult CheckAnsToastLogin(byte[] resBytes, ref long memberNo,
                                          ref string nickname, ref string photoURL, ref string thumbnailURL, ref string token)
  {
    var res = Deserialize<AnsToastLoginByOAuth>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      token = res.token;
      memberNo = res.memberData.memberNo;
      nickname = res.memberData.nickname;
      photoURL = res.memberData.photoURL;
      thumbnailURL = res.memberData.thumbnailURL;
    }

    return result;
  }

  /// <summary>
  /// The logout request carries the header, bi data, service domain, client ID and the given token.
  /// It has no gameNo or endpoint field, so the game number travels only inside the header.
  /// </summary>
  public byte[] MakeReqToastLogout(string serviceDomain, string clientId, string token)
  {
    var req = new ReqToastLogout();

    SetReqHeader(ref req.header);
    SetBiData<ToastLoginReqBiData>(ref req.biData);

    req.serviceDomain = serviceDomain;
    req.clientID = clientId;
    req.token = token;

    return Serialize(req);
  }

  /// <summary>
  /// The result comes from the header check alone.
  /// </summary>
  public OrangeResult CheckAnsToastLogout(byte[] resBytes)
  {
    var res = Deserialize<AnsToastLogout>(resBytes);
    return CheckServerResponse(res.header);
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Builds the heartbeat request; this class defines no reply check, so the caller decides what to
/// do with any answer.
/// </summary>
internal class HeartbeatMessage : Message
{
  public HeartbeatMessage(long transactionID, int gameNo, long memberNo) : base()
  {
    TransactionId = transactionID;
    GameNo = gameNo;
    PlayerMemberNo = memberNo;
  }

  /// <summary>
  /// Sends the header plus one string from JsonSerializer.SerializeJSONBIData built from the three
  /// arguments. The header's osNo still comes from OrangeGameInfo, independent of osType.
  /// </summary>
  public byte[] MakeReqHeartbeat(int osType, string gameVersion, string sdkVersion)
  {
    var req = new ReqHeartBeat2();

    SetReqHeader(ref req.header);
    req.extraDataInfo = JsonSerializer.SerializeJSONBIData(osType, gameVersion, sdkVersion);

    return Serialize(req);
  }
}
}

namespace CaldaNix.Internal.Protocol
{
public sealed class IdpInfo : IMessage
{
  public const int nMsgID = 91724554;

  bool bSubMessageFlag;

  public string idpCode;
  public string idpId;
  public bool expose;
  public string reserved;

  public IdpInfo()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveString(stream, idpCode, "utf-8");
    Serializer.SaveString(stream, idpId, "utf-8");
    Serializer.SaveBoolean(stream, expose);
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (IdpInfo.nMsgID != nMsgID2)
        throw new XDRException("IdpInfo.Load() - Invalid message identifier");
    }

    idpCode = Serializer.LoadString(stream, "utf-8");
    idpId = Serializer.LoadString(stream, "utf-8");
    expose = Serializer.LoadBoolean(stream);
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Builds the launching-info request, which carries no ReqHeader, only a transaction ID and a
/// request string. GameNo and PlayerMemberNo are left at their defaults because nothing here sends
/// them.
/// </summary>
internal class LaunchingMessage : Message
{
  public LaunchingMessage(long transactionID) : base()
  {
    TransactionId = transactionID;
  }

  /// <summary>
  /// reqInfo is passed through as a UTF-8 string without inspection.
  /// </summary>
  public byte[] MakeReqLoadLaunchingInfo(string reqInfo)
  {
    var req = new ReqGetLaunchingInfo();

    req.transactionId = TransactionId;
    req.reqInfo = reqInfo;

    return Serialize(req);
  }

  /// <summary>
  /// Only the reply's transaction ID is compared, and no status is checked, so any matching reply
  /// counts as success and its ansInfo goes to response. A mismatch returns
  /// TRANSACTION_ID_NOT_MATCH and leaves response unchanged.
  /// </summary>
  public OrangeResult CheckAnsLoadLaunchingInfo(byte[] resBytes, ref string response)
  {
    var res = Deserialize<AnsGetLaunchingInfo>(resBytes);
    if (TransactionId != res.transactionId)
    {
      return new OrangeResult(OrangeResult.InternalErrorCode.TRANSACTION_ID_NOT_MATCH);
    }

    response = res.ansInfo;
    return new OrangeResult(OrangeResult.InternalErrorCode.SUCCESS);
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Base for the request builders. It holds the IDs a request header needs, formats that header,
/// checks reply headers and turns messages into bytes and back. Subclasses set the properties in
/// their constructors before any Make call, because SetReqHeader reads them.
/// </summary>
internal class Message
{
  #region Properties

  /// <summary>
  /// Written into every request header and compared against every reply; a reply built for another
  /// request fails CheckServerResponse.
  /// </summary>
  protected long TransactionId
  {
    get;
    set;
  }

  protected int GameNo
  {
    get;
    set;
  }

  protected long PlayerMemberNo
  {
    get;
    set;
  }

  #endregion

  /// <summary>
  /// Status value treated as success; any other AnsHeader.status is reported as
  /// SERVER_RESPONSE_FAILURE.
  /// </summary>
  protected readonly int RESULT_SUCCESS_SERVER_RESPONSE = 0;

  /// <summary>
  /// Protected, so only subclasses create instances, and they set the properties themselves.
  /// </summary>
  protected Message()
  {

  }

  /// <summary>
  /// Formats the local UTC offset in force now, daylight saving included, as UTC±hh:mm from the
  /// [-]hh:mm:ss text of TimeSpan.ToString. +9h gives "09:00:00"; its hour has two characters, so
  /// "+" is prefixed, giving "UTC+09:00". −5h gives "-05:00:00", whose three-character hour already
  /// holds the sign, giving "UTC-05:00". +5:30 gives "UTC+05:30".
  /// </summary>
  string GetUTCOffset()
  {
    System.TimeZone currTZ = System.TimeZone.CurrentTimeZone;
    DateTime now = DateTime.Now;
    TimeSpan offset = currTZ.GetUtcOffset(now);

    var parts = offset.ToString().Split(':');
    string hour = "+00";
    string min = "00";

    // With two parts or fewer the defaults stand and the result is "UTC+00:00"; a zero offset
    // reaches the same text through the two-character branch.
    if (parts.Length > 2)
    {
      // Hour parts of any other length keep "+00", while the minutes may still be taken from the
      // second part.
      if (parts[0].Length == 2)
        hour = "+" + parts[0];
      else if (parts[0].Length == 3)
        hour = parts[0];
      if (parts[1].Length == 2)
        min = parts[1];

    }

    return String.Format("UTC{0}:{1}", hour, min);
  }

  /// <summary>
  /// Wraps the offset as a one-key JSON object, e.g. {"timezone":"UTC+09:00"}, built by
  /// concatenation. The offset text holds only digits, signs and colons, so no escaping is needed.
  /// </summary>
  string GetTimeZoneJSONFormat()
  {
    return "{\"timezone\":\"" + GetUTCOffset() + "\"}";
  }

  /// <summary>
  /// Fills every header field: fixed version numbers 1, 3 and 2, the OS from OrangeGameInfo, the
  /// three values set by the subclass constructor, an empty auth ticket and the time-zone JSON in
  /// reserved. Must run after those properties are set; a header filled earlier would carry zeros.
  /// </summary>
  protected void SetReqHeader(ref ReqHeader req)
  {
    req.verMajor = 1;
    req.verMinor = 3;
    req.verProtocol = 2;
    req.osNo = OrangeGameInfo.OSType;
    req.gameNo = GameNo;
    req.transactionId = TransactionId;
    req.memberNo = PlayerMemberNo;
    // Sent as an empty string rather than null.
    req.authTicket = "";
    req.reserved = GetTimeZoneJSONFormat();
  }

  /// <summary>
  /// Checks the transaction ID before the status, so a reply for another request is reported as
  /// TRANSACTION_ID_NOT_MATCH even when its status is also nonzero. Example: for request 7, a reply
  /// with transaction 7 and status 0 gives SUCCESS, while status 3 gives SERVER_RESPONSE_FAILURE
  /// carrying 3. Both failures are logged at debug level.
  /// </summary>
  protected OrangeResult CheckServerResponse(AnsHeader ans)
  {
    if (TransactionId != ans.transactionId)
    {
      OrangeLog.Debug(String.Format("The transaction ID is different. Req ID :{0}, Ans ID :{1}", TransactionId, ans.transactionId));
      return new OrangeResult(OrangeResult.InternalErrorCode.TRANSACTION_ID_NOT_MATCH);
    }
    if (ans.status != RESULT_SUCCESS_SERVER_RESPONSE)
    {
      OrangeLog.Debug(String.Format("Server response failure. Server error code : {0}", ans.status));
      // The server's status is passed as the third argument so callers can see the server's own
      // code.
      return new OrangeResult(OrangeResult.InternalErrorCode.SERVER_RESPONSE_FAILURE, null, ans.status);
    }

    return new OrangeResult(OrangeResult.InternalErrorCode.SUCCESS);
  }

  /// <summary>
  /// Runs the message's Save into a fresh MemoryStream and returns its whole contents. The Make
  /// methods never set the sub-message flag on their requests, so these bytes start with the
  /// message ID.
  /// </summary>
  protected byte[] Serialize(IMessage req)
  {
    MemoryStream reqStream = new MemoryStream();
    BinaryWriter reqWriter = new BinaryWriter(reqStream);

    req.Save(reqWriter);

    return reqStream.ToArray();
  }

  /// <summary>
  /// Creates T, loads it from the bytes and returns it. Load reads only what its layout needs, so
  /// trailing bytes are ignored. A wrong ID throws XDRException, fewer than four bytes throw
  /// EndOfStreamException, and neither is caught here.
  /// </summary>
  protected T Deserialize<T>(byte[] response) where T : IMessage, new()
  {
    T res = new T();
    MemoryStream resStream = new MemoryStream(response, 0, response.Length);
    BinaryReader resReader = new BinaryReader(resStream);

    res.Load(resReader);

    return res;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Member part of AnsNeoGuestLogin: a member number and three strings, which
/// AuthMessage.CheckAnsNeoGuestLogin copies into the caller's ref values.
/// </summary>
public sealed class NeoLoginAnsMemberData : IMessage
{
  public const int nMsgID = 24803769;

  bool bSubMessageFlag;

  public long memberNo;
  public string nickname;
  public string photoURL;
  public string thumbnailURL;

  public NeoLoginAnsMemberData()
  {
    bSubMessageFlag = false;
  }

  /// <summary>
  /// Same field layout as ToastLoginAnsMemberData, Profile and ProfileOnline; when the flag is
  /// false, only the ID tells them apart.
  /// </summary>
  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, memberNo);
    Serializer.SaveString(stream, nickname, "utf-8");
    Serializer.SaveString(stream, photoURL, "utf-8");
    Serializer.SaveString(stream, thumbnailURL, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (NeoLoginAnsMemberData.nMsgID != nMsgID2)
        throw new XDRException("NeoLoginAnsMemberData.Load() - Invalid message identifier");
    }

    memberNo = Serializer.LoadLong(stream);
    nickname = Serializer.LoadString(stream, "utf-8");
    photoURL = Serializer.LoadString(stream, "utf-8");
    thumbnailURL = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Client description sent inside ReqNeoGuestLogin, filled by AuthMessage.SetBiData from
/// OrangeGameInfo. It holds five strings and one int, with osNo written between countryCode and
/// gameUUID.
/// </summary>
public sealed class NeoLoginReqBiData : IMessage
{
  public const int nMsgID = 81892599;

  bool bSubMessageFlag;

  public string gameClientVersion;
  public string marketCode;
  public string clientIP;
  public string countryCode;
  public int osNo;
  public string gameUUID;

  public NeoLoginReqBiData()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveString(stream, gameClientVersion, "utf-8");
    Serializer.SaveString(stream, marketCode, "utf-8");
    Serializer.SaveString(stream, clientIP, "utf-8");
    Serializer.SaveString(stream, countryCode, "utf-8");
    // The single int sits between strings; reader and writer must keep it at this position.
    Serializer.SaveInt(stream, osNo);
    Serializer.SaveString(stream, gameUUID, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (NeoLoginReqBiData.nMsgID != nMsgID2)
        throw new XDRException("NeoLoginReqBiData.Load() - Invalid message identifier");
    }

    gameClientVersion = Serializer.LoadString(stream, "utf-8");
    marketCode = Serializer.LoadString(stream, "utf-8");
    clientIP = Serializer.LoadString(stream, "utf-8");
    countryCode = Serializer.LoadString(stream, "utf-8");
    osNo = Serializer.LoadInt(stream);
    gameUUID = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// OAuth credentials as three strings in the order consumerKey, consumerKeySecret, token;
/// AuthMessage.SetOAuthData fills them from appId, appSecret and the access token.
/// </summary>
public sealed class NeoLoginReqOAuthData : IMessage
{
  public const int nMsgID = 91946716;

  bool bSubMessageFlag;

  public string consumerKey;
  public string consumerKeySecret;
  public string token;

  public NeoLoginReqOAuthData()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveString(stream, consumerKey, "utf-8");
    Serializer.SaveString(stream, consumerKeySecret, "utf-8");
    Serializer.SaveString(stream, token, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (NeoLoginReqOAuthData.nMsgID != nMsgID2)
        throw new XDRException("NeoLoginReqOAuthData.Load() - Invalid message identifier");
    }

    consumerKey = Serializer.LoadString(stream, "utf-8");
    consumerKeySecret = Serializer.LoadString(stream, "utf-8");
    token = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Builds the signed-in player's own profile changes and reads their replies. Like AuthMessage, the
/// constructor's values go into every request header and the reply must echo the transaction ID.
/// </summary>
internal class PlayerMessage : Message
{
  /// <summary>
  /// Same three values as the AuthMessage constructor; SetReqHeader copies them into each request.
  /// </summary>
  public PlayerMessage(long transactionID, int gameNo, long memberNo) : base()
  {
    TransactionId = transactionID;
    GameNo = gameNo;
    PlayerMemberNo = memberNo;
  }

  /// <summary>
  /// Header then the nickname. The reply must go to CheckAnsModifyNickname on this same instance,
  /// since the transaction ID is compared.
  /// </summary>
  public byte[] MakeReqModifyNickname(string nickname)
  {
    var req = new ReqSetNickname();

    SetReqHeader(ref req.header);
    req.nickname = nickname;

    return Serialize(req);
  }

  public OrangeResult CheckAnsModifyNickname(byte[] resBytes)
  {
    var res = Deserialize<AnsSetNickname>(resBytes);
    return CheckServerResponse(res.header);
  }

  /// <summary>
  /// birthDate is "YYYYMMDD".
  /// </summary>
  public byte[] MakeReqModifyAge(string birthDate)
  {
    var req = new ReqSetBirthDate();

    SetReqHeader(ref req.header);
    // The string is sent unchanged; no format check happens before it goes out.
    req.birthDate = birthDate;

    return Serialize(req);
  }

  /// <summary>
  /// age is the server's computed age, assigned only on success.
  /// </summary>
  public OrangeResult CheckAnsModifyAge(byte[] resBytes, ref int age)
  {
    var res = Deserialize<AnsSetBirthDate>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      age = res.age;
    }

    return result;
  }

  /// <summary>
  /// The gender goes by its name, as AnsGetProfileDetail gives it back.
  /// </summary>
  public byte[] MakeReqModifyGender(Talvovik.GenderType gender)
  {
    var req = new ReqSetGender();

    SetReqHeader(ref req.header);
    // Enum ToString gives the member name, e.g. NONE becomes "NONE"; an undefined numeric value
    // would go out as its digits.
    req.gender = gender.ToString();

    return Serialize(req);
  }

  public OrangeResult CheckAnsModifyGender(byte[] resBytes)
  {
    var res = Deserialize<AnsSetGender>(resBytes);
    return CheckServerResponse(res.header);
  }

  public byte[] MakeReqModifyStatusMessage(string statusMessage)
  {
    var req = new ReqSetTodayWord();

    SetReqHeader(ref req.header);
    // The status message travels in the field named todayWord.
    req.todayWord = statusMessage;

    return Serialize(req);
  }

  public OrangeResult CheckAnsModifyStatusMessage(byte[] resBytes)
  {
    var res = Deserialize<AnsSetTodayWord>(resBytes);
    return CheckServerResponse(res.header);
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Member number, nickname and two URLs in the same four-field layout as ProfileOnline, under a
/// different ID.
/// </summary>
public sealed class Profile : IMessage
{
  public const int nMsgID = 19502518;

  bool bSubMessageFlag;

  public long memberNo;
  public string nickname;
  public string photoURL;
  public string thumbnailURL;

  public Profile()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, memberNo);
    Serializer.SaveString(stream, nickname, "utf-8");
    Serializer.SaveString(stream, photoURL, "utf-8");
    Serializer.SaveString(stream, thumbnailURL, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (Profile.nMsgID != nMsgID2)
        throw new XDRException("Profile.Load() - Invalid message identifier");
    }

    memberNo = Serializer.LoadLong(stream);
    nickname = Serializer.LoadString(stream, "utf-8");
    photoURL = Serializer.LoadString(stream, "utf-8");
    thumbnailURL = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Builds profile loads of other members and reads their replies, checked like AuthMessage's.
/// </summary>
internal class ProfileMessage : Message
{
  /// <summary>
  /// Same three values as the other builders; the header sent for each profile request names the
  /// requesting player.
  /// </summary>
  public ProfileMessage(long transactionID, int gameNo, long memberNo) : base()
  {
    TransactionId = transactionID;
    GameNo = gameNo;
    PlayerMemberNo = memberNo;
  }

  public byte[] MakeReqLoadProfile(List<long> memberNoList)
  {
    var req = new ReqGetProfileOnlineList();

    SetReqHeader(ref req.header);
    // AddRange copies the caller's list into the request, so later changes to that list do not
    // alter it. A null list throws ArgumentNullException, and an empty list sends a count of 0.
    req.memberNoList.AddRange(memberNoList);

    return Serialize(req);
  }

  /// <summary>
  /// Adds this reply's profiles to profileDic, creating it when null, so the batches of one load
  /// gather in one dictionary. Member numbers the server doesn't know are not in the reply.
  /// </summary>
  public OrangeResult CheckAnsLoadProfile(byte[] resBytes, ref Dictionary<long, Talvovik.ProfileInfo> profileDic)
  {
    var res = Deserialize<AnsGetProfileOnlineList>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      // Skipped on a failed check, so a null profileDic stays null.
      if (profileDic == null)
      {
        profileDic = new Dictionary<long, Talvovik.ProfileInfo>();
      }

      // Keys come from the map key and values from the ProfileOnline fields. An entry already in
      // profileDic is replaced by the indexer rather than throwing.
      foreach (KeyValuePair<long, ProfileOnline> pair in res.profileMap)
      {
        var profile = new Talvovik.ProfileInfo();
        profile.MemberNo = pair.Value.memberNo;
        profile.Nickname = pair.Value.nickname;
        profile.PhotoURL = pair.Value.photoURL;
        profile.ThumbnailURL = pair.Value.thumbnailURL;
        profileDic[pair.Key] = profile;
      }
    }

    return result;
  }

  /// <summary>
  /// Asks for one member per request; the header still names the requester.
  /// </summary>
  public byte[] MakeReqLoadDetailProfile(long memberNo)
  {
    var req = new ReqGetProfileDetail();

    SetReqHeader(ref req.header);
    req.memberNo = memberNo;

    return Serialize(req);
  }

  /// <summary>
  /// detailProfile is assigned only on success. A gender name the SDK doesn't know reads as NONE.
  /// </summary>
  public OrangeResult CheckAnsLoadDetailProfile(byte[] resBytes, ref Talvovik.DetailProfileInfo detailProfile)
  {
    var res = Deserialize<AnsGetProfileDetail>(resBytes);
    var result = CheckServerResponse(res.header);
    if (result.IsSuccess())
    {
      // Stays NONE for a null or empty name.
      var gender = Talvovik.GenderType.NONE;
      // Enum.IsDefined with a string matches member names exactly and case-sensitively, so
      // Enum.Parse below only sees exact names and cannot throw for these inputs.
      if (!String.IsNullOrEmpty(res.gender) && Enum.IsDefined(typeof(Talvovik.GenderType), res.gender))
      {
        gender = (Talvovik.GenderType)Enum.Parse(typeof(Talvovik.GenderType), res.gender);
      }

      detailProfile = new Talvovik.DetailProfileInfo();
      detailProfile.MemberNo = res.profile.memberNo;
      detailProfile.Nickname = res.profile.nickname;
      detailProfile.PhotoURL = res.profile.photoURL;
      detailProfile.ThumbnailURL = res.profile.thumbnailURL;
      detailProfile.StatusMessage = res.todayWord;
      detailProfile.Gender = gender;
      detailProfile.Age = res.age;
      // A new list is built on each success; an empty punish list leaves it empty rather than
      // null.
      detailProfile.Punishments = new List<Talvovik.PunishmentReasonType>();
      foreach (PunishInfo punish in res.punishInfoList)
      {
        // Plain cast from int: a number with no named member is kept as that number, not rejected.
        detailProfile.Punishments.Add((Talvovik.PunishmentReasonType)punish.punishType);
      }
    }

    return result;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Value of each AnsGetProfileOnlineList.profileMap entry; ProfileMessage.CheckAnsLoadProfile
/// copies its four fields into Talvovik.ProfileInfo.
/// </summary>
public sealed class ProfileOnline : IMessage
{
  public const int nMsgID = 236723604;

  bool bSubMessageFlag;

  public long memberNo;
  public string nickname;
  public string photoURL;
  public string thumbnailURL;

  public ProfileOnline()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, memberNo);
    Serializer.SaveString(stream, nickname, "utf-8");
    Serializer.SaveString(stream, photoURL, "utf-8");
    Serializer.SaveString(stream, thumbnailURL, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ProfileOnline.nMsgID != nMsgID2)
        throw new XDRException("ProfileOnline.Load() - Invalid message identifier");
    }

    memberNo = Serializer.LoadLong(stream);
    nickname = Serializer.LoadString(stream, "utf-8");
    photoURL = Serializer.LoadString(stream, "utf-8");
    thumbnailURL = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// A single int punishment type, which ProfileMessage.CheckAnsLoadDetailProfile casts to
/// Talvovik.PunishmentReasonType.
/// </summary>
public sealed class PunishInfo : IMessage
{
  public const int nMsgID = 10295075;

  bool bSubMessageFlag;

  public int punishType;

  public PunishInfo()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveInt(stream, punishType);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (PunishInfo.nMsgID != nMsgID2)
        throw new XDRException("PunishInfo.Load() - Invalid message identifier");
    }

    punishType = Serializer.LoadInt(stream);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Request without a ReqHeader: the transaction ID is a direct field, which LaunchingMessage sets
/// and later compares against the reply.
/// </summary>
public sealed class ReqGetLaunchingInfo : IMessage
{
  public const int nMsgID = 64139863;

  bool bSubMessageFlag;

  public long transactionId;
  public string reqInfo;

  public ReqGetLaunchingInfo()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, transactionId);
    Serializer.SaveString(stream, reqInfo, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqGetLaunchingInfo.nMsgID != nMsgID2)
        throw new XDRException("ReqGetLaunchingInfo.Load() - Invalid message identifier");
    }

    transactionId = Serializer.LoadLong(stream);
    reqInfo = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header plus the member number whose detail is asked for; the header's memberNo names the
/// requester.
/// </summary>
public sealed class ReqGetProfileDetail : IMessage
{
  public const int nMsgID = 44392704;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public long memberNo;

  public ReqGetProfileDetail()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveLong(stream, memberNo);
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqGetProfileDetail.nMsgID != nMsgID2)
        throw new XDRException("ReqGetProfileDetail.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    memberNo = Serializer.LoadLong(stream);
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header then an int count and that many longs, the same list encoding AnsGetProfileOnlineList
/// uses.
/// </summary>
public sealed class ReqGetProfileOnlineList : IMessage
{
  public const int nMsgID = 184074835;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public List<long> memberNoList = new List<long>();

  public ReqGetProfileOnlineList()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    // The count precedes the elements so Load can size its loop; three members write 3 followed by
    // three longs.
    stream.Write(IPAddress.HostToNetworkOrder(memberNoList.Count));
    foreach (long val in memberNoList)
    {
      Serializer.SaveLong(stream, val);
    }
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqGetProfileOnlineList.nMsgID != nMsgID2)
        throw new XDRException("ReqGetProfileOnlineList.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    // Cleared first so loading into a reused instance does not append to old entries.
    memberNoList.Clear();
    Int32 cnt1 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
    for (int i = 0; i < cnt1; i++)
    {
      memberNoList.Add(Serializer.LoadLong(stream));
    }
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// First nested part of every header-carrying request: five ints, two longs and two strings, filled
/// by Message.SetReqHeader. The ints precede the longs, so reordering any field would change every
/// offset after it.
/// </summary>
public sealed class ReqHeader : IMessage
{
  public const int nMsgID = 21950785;

  bool bSubMessageFlag;

  public int verMajor;
  public int verMinor;
  public int verProtocol;
  public int osNo;
  public int gameNo;
  public long transactionId;
  public long memberNo;
  /// <summary>
  /// Message.SetReqHeader sets this to an empty string.
  /// </summary>
  public string authTicket;
  /// <summary>
  /// On requests built by Message it carries the time-zone JSON from GetTimeZoneJSONFormat.
  /// </summary>
  public string reserved;

  public ReqHeader()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveInt(stream, verMajor);
    Serializer.SaveInt(stream, verMinor);
    Serializer.SaveInt(stream, verProtocol);
    Serializer.SaveInt(stream, osNo);
    Serializer.SaveInt(stream, gameNo);
    Serializer.SaveLong(stream, transactionId);
    Serializer.SaveLong(stream, memberNo);
    Serializer.SaveString(stream, authTicket, "utf-8");
    Serializer.SaveString(stream, reserved, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqHeader.nMsgID != nMsgID2)
        throw new XDRException("ReqHeader.Load() - Invalid message identifier");
    }

    verMajor = Serializer.LoadInt(stream);
    verMinor = Serializer.LoadInt(stream);
    verProtocol = Serializer.LoadInt(stream);
    osNo = Serializer.LoadInt(stream);
    gameNo = Serializer.LoadInt(stream);
    transactionId = Serializer.LoadLong(stream);
    memberNo = Serializer.LoadLong(stream);
    authTicket = Serializer.LoadString(stream, "utf-8");
    reserved = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header plus one extra-data string built by HeartbeatMessage.
/// </summary>
public sealed class ReqHeartBeat2 : IMessage
{
  public const int nMsgID = 80455758;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public string extraDataInfo;

  public ReqHeartBeat2()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, extraDataInfo, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqHeartBeat2.nMsgID != nMsgID2)
        throw new XDRException("ReqHeartBeat2.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    extraDataInfo = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Guest login request: header, bi data, then service domain, client ID, game number, endpoint and
/// client UUID in that order.
/// </summary>
public sealed class ReqNeoGuestLogin : IMessage
{
  public const int nMsgID = 219192084;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public NeoLoginReqBiData biData = new NeoLoginReqBiData();
  public string serviceDomain;
  public string clientID;
  public int gameNo;
  public string endpoint;
  public string clientUUID;

  public ReqNeoGuestLogin()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, biData);
    Serializer.SaveString(stream, serviceDomain, "utf-8");
    Serializer.SaveString(stream, clientID, "utf-8");
    Serializer.SaveInt(stream, gameNo);
    Serializer.SaveString(stream, endpoint, "utf-8");
    Serializer.SaveString(stream, clientUUID, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqNeoGuestLogin.nMsgID != nMsgID2)
        throw new XDRException("ReqNeoGuestLogin.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, biData);
    serviceDomain = Serializer.LoadString(stream, "utf-8");
    clientID = Serializer.LoadString(stream, "utf-8");
    gameNo = Serializer.LoadInt(stream);
    endpoint = Serializer.LoadString(stream, "utf-8");
    clientUUID = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header plus the birth-date string passed through from PlayerMessage.MakeReqModifyAge.
/// </summary>
public sealed class ReqSetBirthDate : IMessage
{
  public const int nMsgID = 148966490;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public string birthDate;

  public ReqSetBirthDate()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, birthDate, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqSetBirthDate.nMsgID != nMsgID2)
        throw new XDRException("ReqSetBirthDate.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    birthDate = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// The gender travels as text, the enum member name produced in PlayerMessage.MakeReqModifyGender.
/// </summary>
public sealed class ReqSetGender : IMessage
{
  public const int nMsgID = 16479517;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public string gender;

  public ReqSetGender()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, gender, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqSetGender.nMsgID != nMsgID2)
        throw new XDRException("ReqSetGender.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    gender = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header then the new nickname as UTF-8.
/// </summary>
public sealed class ReqSetNickname : IMessage
{
  public const int nMsgID = 175006482;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public string nickname;

  public ReqSetNickname()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, nickname, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqSetNickname.nMsgID != nMsgID2)
        throw new XDRException("ReqSetNickname.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    nickname = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Header then the status text; AnsSetTodayWord is its reply.
/// </summary>
public sealed class ReqSetTodayWord : IMessage
{
  public const int nMsgID = 147348162;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public string todayWord;

  public ReqSetTodayWord()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveString(stream, todayWord, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqSetTodayWord.nMsgID != nMsgID2)
        throw new XDRException("ReqSetTodayWord.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    todayWord = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Like ReqNeoGuestLogin, with Toast bi data and an oAuthProvider string inserted between endpoint
/// and clientUUID, so the two layouts differ from that point on.
/// </summary>
public sealed class ReqToastGuestLogin : IMessage
{
  public const int nMsgID = 6847783;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public ToastLoginReqBiData biData = new ToastLoginReqBiData();
  public string serviceDomain;
  public string clientID;
  public int gameNo;
  public string endpoint;
  public string oAuthProvider;
  public string clientUUID;

  public ReqToastGuestLogin()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, biData);
    Serializer.SaveString(stream, serviceDomain, "utf-8");
    Serializer.SaveString(stream, clientID, "utf-8");
    Serializer.SaveInt(stream, gameNo);
    Serializer.SaveString(stream, endpoint, "utf-8");
    Serializer.SaveString(stream, oAuthProvider, "utf-8");
    Serializer.SaveString(stream, clientUUID, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqToastGuestLogin.nMsgID != nMsgID2)
        throw new XDRException("ReqToastGuestLogin.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, biData);
    serviceDomain = Serializer.LoadString(stream, "utf-8");
    clientID = Serializer.LoadString(stream, "utf-8");
    gameNo = Serializer.LoadInt(stream);
    endpoint = Serializer.LoadString(stream, "utf-8");
    oAuthProvider = Serializer.LoadString(stream, "utf-8");
    clientUUID = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// OAuth login: header, OAuth data and bi data, then the same strings as the guest form without
/// clientUUID.
/// </summary>
public sealed class ReqToastLoginByOAuth : IMessage
{
  public const int nMsgID = 31685259;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public ToastLoginReqOAuthData oAuthData = new ToastLoginReqOAuthData();
  public ToastLoginReqBiData biData = new ToastLoginReqBiData();
  public string serviceDomain;
  public string clientID;
  public int gameNo;
  public string endpoint;
  public string oAuthProvider;

  public ReqToastLoginByOAuth()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, oAuthData);
    Serializer.SaveMessage(stream, biData);
    Serializer.SaveString(stream, serviceDomain, "utf-8");
    Serializer.SaveString(stream, clientID, "utf-8");
    Serializer.SaveInt(stream, gameNo);
    Serializer.SaveString(stream, endpoint, "utf-8");
    Serializer.SaveString(stream, oAuthProvider, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqToastLoginByOAuth.nMsgID != nMsgID2)
        throw new XDRException("ReqToastLoginByOAuth.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, oAuthData);
    // Read in the same order Save writes them, with the OAuth data before the bi data.
    Serializer.LoadMessage(stream, biData);
    serviceDomain = Serializer.LoadString(stream, "utf-8");
    clientID = Serializer.LoadString(stream, "utf-8");
    gameNo = Serializer.LoadInt(stream);
    endpoint = Serializer.LoadString(stream, "utf-8");
    oAuthProvider = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Logout request: header, bi data, service domain, client ID and the token passed to
/// AuthMessage.MakeReqToastLogout.
/// </summary>
public sealed class ReqToastLogout : IMessage
{
  public const int nMsgID = 30711744;

  bool bSubMessageFlag;

  public ReqHeader header = new ReqHeader();
  public ToastLoginReqBiData biData = new ToastLoginReqBiData();
  public string serviceDomain;
  public string clientID;
  public string token;

  public ReqToastLogout()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveMessage(stream, header);
    Serializer.SaveMessage(stream, biData);
    Serializer.SaveString(stream, serviceDomain, "utf-8");
    Serializer.SaveString(stream, clientID, "utf-8");
    Serializer.SaveString(stream, token, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ReqToastLogout.nMsgID != nMsgID2)
        throw new XDRException("ReqToastLogout.Load() - Invalid message identifier");
    }

    Serializer.LoadMessage(stream, header);
    Serializer.LoadMessage(stream, biData);
    serviceDomain = Serializer.LoadString(stream, "utf-8");
    clientID = Serializer.LoadString(stream, "utf-8");
    token = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}

namespace CaldaNix.Internal.Protocol
{
/// <summary>
/// Member part of the two Toast login replies; AuthMessage copies its four fields into the caller's
/// ref values on success.
/// </summary>
public sealed class ToastLoginAnsMemberData : IMessage
{
  public const int nMsgID = 164881662;

  bool bSubMessageFlag;

  public long memberNo;
  public string nickname;
  public string photoURL;
  public string thumbnailURL;

  public ToastLoginAnsMemberData()
  {
    bSubMessageFlag = false;
  }

  public override void Save(BinaryWriter stream)
  {
    if (bSubMessageFlag == false)
      stream.Write(IPAddress.HostToNetworkOrder(nMsgID));

    Serializer.SaveLong(stream, memberNo);
    Serializer.SaveString(stream, nickname, "utf-8");
    Serializer.SaveString(stream, photoURL, "utf-8");
    Serializer.SaveString(stream, thumbnailURL, "utf-8");
  }

  public override void Load(BinaryReader stream)
  {
    if (bSubMessageFlag == false)
    {
      Int32 nMsgID2 = IPAddress.NetworkToHostOrder(stream.ReadInt32());
      if (ToastLoginAnsMemberData.nMsgID != nMsgID2)
        throw new XDRException("ToastLoginAnsMemberData.Load() - Invalid message identifier");
    }

    memberNo = Serializer.LoadLong(stream);
    nickname = Serializer.LoadString(stream, "utf-8");
    photoURL = Serializer.LoadString(stream, "utf-8");
    thumbnailURL = Serializer.LoadString(stream, "utf-8");
  }

  public override void SetSubMessageFlag(bool bSubMessageFlag)
  {
    this.bSubMessageFlag = bSubMessageFlag;
  }

  public override bool GetSubMessageFlag()
  {
    return bSubMessageFlag;
  }
}
}
