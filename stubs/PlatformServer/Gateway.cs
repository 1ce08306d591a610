// Stand-in for the platform's XDR gateway (part of PlatformServer): reads each request with the SDK's
// own message classes and answers with the matching Ans message, echoing the transaction ID.
namespace PlatformStandIn
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;
    using CaldaNix.Internal.Protocol;
    using CaldaNix.Internal.XDR;

    public partial class PlatformServer
    {
        /// <summary>
        /// The status for a request the stand-in refuses: an unknown member, token or value.
        /// </summary>
        public const int STATUS_REFUSED = 1;
        /// <summary>
        /// Most member numbers one profile list may ask for.
        /// </summary>
        public const int MAX_PROFILE_LIST = 500;

        /// <summary>
        /// Null for a heartbeat push: it gets no answer at all.
        /// </summary>
        private byte[] Gateway(byte[] body)
        {
            int msgId = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(body, 0));
            switch (msgId)
            {
                case ReqGetLaunchingInfo.nMsgID:
                {
                    var req = Read(new ReqGetLaunchingInfo(), body);
                    var ans = new AnsGetLaunchingInfo();
                    ans.transactionId = req.transactionId;
                    ans.ansInfo = LaunchingInfo(req.reqInfo);
                    return Write(ans);
                }
                case ReqHeartBeat2.nMsgID:
                    Interlocked.Increment(ref Heartbeats);
                    return null;
                case ReqNeoGuestLogin.nMsgID:
                {
                    var req = Read(new ReqNeoGuestLogin(), body);
                    return SignIn(new AnsNeoGuestLogin(), req.header, "guest:" + req.clientUUID);
                }
                case ReqToastGuestLogin.nMsgID:
                {
                    var req = Read(new ReqToastGuestLogin(), body);
                    return SignIn(new AnsToastGuestLogin(), req.header, "guest:" + req.clientUUID);
                }
                case ReqToastLoginByOAuth.nMsgID:
                {
                    var req = Read(new ReqToastLoginByOAuth(), body);
                    string account;
                    lock (sync)
                    {
                        accountsByToastToken.TryGetValue(req.oAuthData.token ?? "", out account);
                    }
                    return SignIn(new AnsToastLoginByOAuth { oAuthAccessToken = req.oAuthData.token }, req.header, account);
                }
                case ReqToastLogout.nMsgID:
                {
                    var req = Read(new ReqToastLogout(), body);
                    var ans = new AnsToastLogout();
                    int status = STATUS_REFUSED;
                    lock (sync)
                    {
                        Member member;
                        if (members.TryGetValue(req.header.memberNo, out member) && member.Token != "" && member.Token == req.token)
                        {
                            member.Token = "";
                            status = 0;
                        }
                    }
                    Fill(ans.header, req.header, status);
                    return Write(ans);
                }
                case ReqSetNickname.nMsgID:
                {
                    var req = Read(new ReqSetNickname(), body);
                    var ans = new AnsSetNickname();
                    Fill(ans.header, req.header, Change(req.header, member => member.Nickname = req.nickname));
                    return Write(ans);
                }
                case ReqSetBirthDate.nMsgID:
                {
                    var req = Read(new ReqSetBirthDate(), body);
                    var ans = new AnsSetBirthDate();
                    DateTime birth;
                    int status = STATUS_REFUSED;
                    if (DateTime.TryParseExact(req.birthDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth) && birth <= DateTime.Today)
                    {
                        // Whole years lived by today.
                        int age = DateTime.Today.Year - birth.Year;
                        if (birth.AddYears(age) > DateTime.Today)
                        {
                            age--;
                        }
                        status = Change(req.header, member => member.Age = age);
                        ans.age = age;
                    }
                    Fill(ans.header, req.header, status);
                    return Write(ans);
                }
                case ReqSetGender.nMsgID:
                {
                    var req = Read(new ReqSetGender(), body);
                    var ans = new AnsSetGender();
                    Fill(ans.header, req.header, Change(req.header, member => member.Gender = req.gender));
                    return Write(ans);
                }
                case ReqSetTodayWord.nMsgID:
                {
                    var req = Read(new ReqSetTodayWord(), body);
                    var ans = new AnsSetTodayWord();
                    Fill(ans.header, req.header, Change(req.header, member => member.TodayWord = req.todayWord));
                    return Write(ans);
                }
                case ReqGetProfileOnlineList.nMsgID:
                {
                    var req = Read(new ReqGetProfileOnlineList(), body);
                    var ans = new AnsGetProfileOnlineList();
                    Fill(ans.header, req.header, req.memberNoList.Count > MAX_PROFILE_LIST ? STATUS_REFUSED : 0);
                    if (ans.header.status == 0)
                    {
                        foreach (long memberNo in req.memberNoList)
                        {
                            Member member = GetMember(memberNo);
                            if (member != null && !ans.profileMap.ContainsKey(memberNo))
                            {
                                var profile = new ProfileOnline();
                                Fill(profile, member);
                                ans.memberNoList.Add(memberNo);
                                ans.profileMap.Add(memberNo, profile);
                            }
                        }
                    }
                    return Write(ans);
                }
                case ReqGetProfileDetail.nMsgID:
                {
                    var req = Read(new ReqGetProfileDetail(), body);
                    var ans = new AnsGetProfileDetail();
                    Member member = GetMember(req.memberNo);
                    Fill(ans.header, req.header, member == null ? STATUS_REFUSED : 0);
                    if (member != null)
                    {
                        lock (sync)
                        {
                            Fill(ans.profile, member);
                            ans.todayWord = member.TodayWord;
                            ans.gender = member.Gender;
                            ans.age = (sbyte)member.Age;
                            foreach (int punishType in member.Punishments)
                            {
                                ans.punishInfoList.Add(new PunishInfo { punishType = punishType });
                            }
                        }
                    }
                    return Write(ans);
                }
                default:
                    throw new IOException("Unknown message " + msgId);
            }
        }

        private static T Read<T>(T message, byte[] body) where T : IMessage
        {
            var stream = new MemoryStream(body);
            message.Load(new BinaryReader(stream));
            if (stream.Position != body.Length)
            {
                throw new XDRException("The body holds more than one message.");
            }
            return message;
        }

        private static byte[] Write(IMessage message)
        {
            var stream = new MemoryStream();
            message.Save(new BinaryWriter(stream));
            return stream.ToArray();
        }

        private static void Fill(AnsHeader ans, ReqHeader req, int status)
        {
            ans.transactionId = req.transactionId;
            ans.status = status;
        }

        private void Fill(dynamic memberData, Member member)
        {
            memberData.memberNo = member.MemberNo;
            memberData.nickname = member.Nickname;
            memberData.photoURL = Address + "hsp1_1/profiles/" + member.MemberNo + "/slots/1/photo";
            memberData.thumbnailURL = memberData.photoURL + "?thumbnail=true";
        }

        /// <summary>
        /// Answers a sign-in as the account's member, or refuses it when there is no account.
        /// </summary>
        private byte[] SignIn(dynamic ans, ReqHeader header, string account)
        {
            Fill(ans.header, header, account == null ? STATUS_REFUSED : 0);
            if (account != null)
            {
                Member member = SignIn(account);
                Fill(ans.memberData, member);
                ans.token = member.Token;
            }
            return Write(ans);
        }

        /// <summary>
        /// The account's member, made on its first sign-in, with a fresh token each time.
        /// </summary>
        private Member SignIn(string account)
        {
            lock (sync)
            {
                Member member;
                if (!membersByAccount.TryGetValue(account, out member))
                {
                    member = new Member { MemberNo = ++lastMemberNo };
                    member.Nickname = "Player" + member.MemberNo;
                    members[member.MemberNo] = member;
                    membersByAccount[account] = member;
                }
                member.Token = Guid.NewGuid().ToString("N");
                return member;
            }
        }

        /// <summary>
        /// Applies the change to the member the header names, if signed in; gives the status.
        /// </summary>
        private int Change(ReqHeader header, Action<Member> change)
        {
            lock (sync)
            {
                Member member;
                if (!members.TryGetValue(header.memberNo, out member) || member.Token == "")
                {
                    return STATUS_REFUSED;
                }
                change(member);
                return 0;
            }
        }

        private string Ticket(Member member)
        {
            return "toast^" + ToastClientId + "^" + member.Token;
        }
    }
}
