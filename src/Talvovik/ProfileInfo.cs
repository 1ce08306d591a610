using System.Collections.Generic;

namespace Talvovik
{
	/// <summary>
	/// A member's public profile, as LoadProfile gives it and PlayerInfo caches it.
	/// </summary>
	public class ProfileInfo
	{
		public long MemberNo {get; set;}
		public string Nickname {get; set;}
		public string PhotoURL {get; set;}
		public string ThumbnailURL {get; set;}
	}

	/// <summary>
	/// The profile with what the server holds beside it. Punishments lists what has been punished.
	/// </summary>
	public class DetailProfileInfo : ProfileInfo
	{
		public string StatusMessage {get; set;}
		public GenderType Gender {get; set;}
		public int Age {get; set;}
		public List<PunishmentReasonType> Punishments {get; set;}
	}
}
