/*
 * Checks that an XDR message saved to memory loads back field by field and saves again to the same
 * bytes, and that Load throws XDRException on bytes saved by a different message type. Both
 * helpers wrap the message's own Save and Load around a MemoryStream.
 */
using System.IO;
using CaldaNix.Internal.Protocol;
using CaldaNix.Internal.XDR;
using Xunit;

/// <summary>
/// The XDR wire messages.
/// </summary>
public class ProtocolTests
{
    static byte[] Save(IMessage message)
    {
        var stream = new MemoryStream();
        message.Save(new BinaryWriter(stream));
        return stream.ToArray();
    }

    /// <summary>
    /// Fills the given instance in place and returns it, so callers keep its concrete type.
    /// </summary>
    static T Load<T>(T message, byte[] bytes) where T : IMessage
    {
        message.Load(new BinaryReader(new MemoryStream(bytes)));
        return message;
    }

    [Fact]
    public void SavedAnswerLoadsBackWholeAndOtherIdsAreRefused()
    {
        var ans = new AnsGetProfileDetail();
        ans.header.transactionId = -1234567890123L;
        ans.header.status = 7;
        ans.profile.memberNo = 10000001;
        // A non-ASCII nickname checks that multi-byte characters survive the round trip.
        ans.profile.nickname = "Élodie";
        ans.todayWord = "Hi";
        ans.gender = "FEMALE";
        ans.age = 27;
        ans.idpInfoList.Add(new IdpInfo { idpCode = "facebook", idpId = "fb-1", expose = true });
        ans.punishInfoList.Add(new PunishInfo { punishType = 1 });
        ans.playedGameNoList.Add(1001);
        ans.playedGameNoList.Add(1002);
        byte[] bytes = Save(ans);

        AnsGetProfileDetail back = Load(new AnsGetProfileDetail(), bytes);
        Assert.Equal(-1234567890123L, back.header.transactionId);
        Assert.Equal(7, back.header.status);
        Assert.Equal(10000001, back.profile.memberNo);
        Assert.Equal("Élodie", back.profile.nickname);
        // photoURL was never set, so it must still load as null.
        Assert.Null(back.profile.photoURL);
        Assert.Equal("Hi", back.todayWord);
        Assert.Equal("FEMALE", back.gender);
        Assert.Equal(27, back.age);
        Assert.Equal("fb-1", back.idpInfoList[0].idpId);
        Assert.True(back.idpInfoList[0].expose);
        Assert.Equal(1, back.punishInfoList[0].punishType);
        Assert.Equal(new[] { 1001, 1002 }, back.playedGameNoList);
        // Identical bytes on re-save show that no field was lost or reordered.
        Assert.Equal(bytes, Save(back));

        Assert.Throws<XDRException>(() => Load(new AnsSetNickname(), bytes));
        // Bytes saved by the request must not load as the answer.
        Assert.Throws<XDRException>(() => Load(new AnsGetProfileDetail(), Save(new ReqGetProfileDetail())));
    }
}
