/*
 * Keeps the signed-in player's profile in one lazily created shared instance, which GetProfileInfo
 * reads and the player requests write after the server accepts a change. The static members
 * forward to Instance.profile, so callers can set the member number, nickname and photo URLs
 * without going through Instance.
 */
using System;
using Talvovik;

namespace CaldaNix.Internal
{
	internal class PlayerInfo
	{
		static PlayerInfo instance = null;
		
		public ProfileInfo profile = new ProfileInfo();
		
		public GenderType Gender
		{
			get; set;
		}
		
		public Int32 Age
		{
			get; set;
		}
		
		public String StatusMessage
		{
			get; set;
		}
		
		public String Locale
		{
			get; set;
		}
		
		public String Language
		{
			get; set;
		}
		
		public String SocialUserId
		{
			get; set;
		}
		
		public String SocialName
		{
			get; set;
		}
		
		public String SocialFirstName
		{
			get; set;
		}

		String socialPhotoUrl;
		public String SocialPhotoURL
		{
			set { socialPhotoUrl = value; }
		}
		
		/// <summary>
		/// Nickname, PhotoURL and ThumbnailURL have only setters; their values are read back
		/// through GetProfileInfo.
		/// </summary>
		public static Int64 MemberNo
		{
			get { return Instance.profile.MemberNo; }
			set { Instance.profile.MemberNo = value; }
		}
		
		public static String Nickname
		{
			set { Instance.profile.Nickname = value; }
		}
		
		public static String PhotoURL
		{
			set { Instance.profile.PhotoURL = value; }
		}
		
		public static String ThumbnailURL
		{
			set { Instance.profile.ThumbnailURL = value; }
		}
		
		public static PlayerInfo Instance
		{
			get
			{
				// Creating the instance also runs Clear, so the strings start empty rather than
				// null and MemberNo starts at 0.
				if (instance == null)
				{
					instance = new PlayerInfo();
					instance.Clear();
				}
				return instance;
			}
		}
		
		public void Clear()
		{
			profile.MemberNo = 0;
			profile.Nickname = "";
			profile.PhotoURL = "";
			profile.ThumbnailURL = "";
			Age = 0;
			Gender = GenderType.NONE;
			StatusMessage = "";
			Language = "";
			Locale = "";
			SocialUserId = "";
			SocialName = "";
			SocialFirstName = "";
			SocialPhotoURL = "";
		}
		
		/// <summary>
		/// Reads go through Instance, not this, so the answer always comes from the shared
		/// instance. Numbers and the gender enum pass through ToString, so GENDER gives "NONE"
		/// after Clear. A type with no case returns null.
		/// </summary>
		public string GetProfileInfo(PlayerInfoType type)
		{
			switch (type)
			{
			case PlayerInfoType.MEMBERNO:
				return Instance.profile.MemberNo.ToString();
				
			case PlayerInfoType.NICKNAME:
				return Instance.profile.Nickname;
				
			case PlayerInfoType.AGE:
				return Instance.Age.ToString();
				
			case PlayerInfoType.GENDER:
				return Instance.Gender.ToString();
				
			case PlayerInfoType.STATUS_MESSAGE:
				return Instance.StatusMessage;

			case PlayerInfoType.LOCALE:
				return Instance.Locale;
				
			case PlayerInfoType.LANGUAGE:
				return Instance.Language;
				
			case PlayerInfoType.PHOTO_URL:
				return Instance.profile.PhotoURL;
				
			case PlayerInfoType.THUMBNAIL_URL:
				return Instance.profile.ThumbnailURL;

			case PlayerInfoType.SOCIAL_USERID:
				return Instance.SocialUserId;
				
			case PlayerInfoType.SOCIAL_NAME:
				return Instance.SocialName;
				
			case PlayerInfoType.SOCIAL_FIRSTNAME:
				return Instance.SocialFirstName;
				
			default:
				return null;
			}
		}
	}
}
