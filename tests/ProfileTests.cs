using System.Collections.Generic;
using System.Linq;
using Talvovik;
using Talvovik.Component;
using UnityEngine;
using Xunit;

/// <summary>
/// Other members' profiles and photos.
/// </summary>
public class ProfileTests
{
    readonly Profile profile = new Profile();

    Dictionary<long, ProfileInfo> Load(List<long> memberNos, out OrangeResult result)
    {
        Dictionary<long, ProfileInfo> profiles = null;
        result = Sdk.Call<OrangeResult>(done => profile.LoadProfile(memberNos, (answer, dic) =>
        {
            profiles = dic;
            done(answer);
        }));
        return profiles;
    }

    [Fact]
    public void LoadProfileSendsBatchesOfFiveHundred()
    {
        long first = Sdk.Login("batch-first").MemberNo;
        Auth auth = Sdk.Login("batch-second");
        Assert.True(Sdk.Call(done => new Player().ModifyNickname("Second", done)).IsSuccess());

        // The stand-in refuses a list of more than 500; the known members sit in both batches.
        var memberNos = Enumerable.Range(1, 1001).Select(i => 90000000L + i).ToList();
        memberNos[10] = first;
        memberNos[1000] = auth.MemberNo;
        OrangeResult result;
        Dictionary<long, ProfileInfo> profiles = Load(memberNos, out result);
        Assert.True(result.IsSuccess());
        Assert.Equal(new[] { first, auth.MemberNo }, profiles.Keys.OrderBy(no => no));
        Assert.Equal("Second", profiles[auth.MemberNo].Nickname);
        Assert.Equal("Player" + first, profiles[first].Nickname);

        Assert.Null(Load(new List<long>(), out result));
        Assert.Equal(ErrorCode.INVALID_PARAM, result.Code);
    }

    [Fact]
    public void LoadDetailProfileGivesWhatTheServerHolds()
    {
        Auth auth = Sdk.Login("detail");
        var player = new Player();
        Assert.True(Sdk.Call(done => player.ModifyStatusMessage("Busy", done)).IsSuccess());
        Assert.True(Sdk.Call(done => player.ModifyGender(GenderType.MALE, done)).IsSuccess());
        Assert.True(Sdk.Call(done => player.ModifyAge("20000101", done)).IsSuccess());
        Sdk.Server.GetMember(auth.MemberNo).Punishments.Add((int)PunishmentReasonType.PHOTO);

        DetailProfileInfo detail = null;
        OrangeResult result = Sdk.Call<OrangeResult>(done => profile.LoadDetailProfile(0, (answer, info) =>
        {
            detail = info;
            done(answer);
        }));
        Assert.True(result.IsSuccess());
        Assert.Equal(auth.MemberNo, detail.MemberNo);
        Assert.Equal("Player" + auth.MemberNo, detail.Nickname);
        Assert.Equal("Busy", detail.StatusMessage);
        Assert.Equal(GenderType.MALE, detail.Gender);
        Assert.Equal(player.GetPlayerProfile(PlayerInfoType.AGE), detail.Age.ToString());
        Assert.Equal(new[] { PunishmentReasonType.PHOTO }, detail.Punishments);

        // A request waits for the one before it on the shared connection, even an unanswered one.
        Sdk.Server.DropRequests = 1;
        OrangeResult stalled = null;
        profile.LoadDetailProfile(0, (answer, info) => stalled = answer);
        Sdk.Frames(1, 0.001f);
        Sdk.WaitWhile(() => Sdk.Server.DropRequests > 0);
        player.ModifyStatusMessage("Later", answer => { });
        Sdk.Frames(1, 0.001f);
        Sdk.WaitWhile(() => Sdk.Server.GetMember(auth.MemberNo).TodayWord == "Busy");
        Assert.Equal("Busy", Sdk.Server.GetMember(auth.MemberNo).TodayWord);
        Sdk.Frames(6, 1f);
        Assert.Equal(ErrorCode.TIMEOUT, stalled.Code);
        Sdk.WaitWhile(() => Sdk.Server.GetMember(auth.MemberNo).TodayWord == "Busy");
        Assert.Equal("Later", Sdk.Server.GetMember(auth.MemberNo).TodayWord);
    }

    [Fact]
    public void DownloadProfilePhotoFailsForEmptyOrMissingPhotos()
    {
        Auth auth = Sdk.Login("no-photo");
        Assert.Equal(ErrorCode.INVALID_PARAM, Sdk.Call<OrangeResult>(done => profile.DownloadProfilePhoto("", (answer, photo) => done(answer))).Code);
        string photoUrl = new Player().GetPlayerProfile(PlayerInfoType.PHOTO_URL);
        Texture2D texture = null;
        OrangeResult result = Sdk.Call<OrangeResult>(done => profile.DownloadProfilePhoto(photoUrl, (answer, photo) =>
        {
            texture = photo;
            done(answer);
        }));
        Assert.Equal(ErrorCode.TIMEOUT, result.Code);
        Assert.Null(texture);
    }
}
