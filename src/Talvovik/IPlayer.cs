/*
 * Declares the profile field selector, image and gender enums, and the IPlayer contract for
 * reading one profile field and for changing profile data with OrangeDelegate callbacks.
 */
using UnityEngine;

namespace Talvovik
{
	/// <summary>
	/// No explicit values are given, so members count up from MEMBERNO = 0 to SOCIAL_FIRSTNAME =
	/// 11. Inserting a member shifts every later value.
	/// </summary>
	public enum PlayerInfoType
	{
		MEMBERNO,
		NICKNAME,
		AGE,
		GENDER,
		STATUS_MESSAGE,
		LOCALE,
		LANGUAGE,
		PHOTO_URL,
		THUMBNAIL_URL,
		SOCIAL_USERID,
		SOCIAL_NAME,
		SOCIAL_FIRSTNAME
	}

	public enum ImageType
	{
		JPG     = 0,
		PNG     = 1
	}
	
	public enum GenderType
	{
		NONE    = 0,
		MALE    = 1,
		FEMALE  = 2
	}
	
	public interface IPlayer
	{
		string GetPlayerProfile(PlayerInfoType type);
		
		void ModifyNickname(string nickname, OrangeDelegate callback);
		/// <summary>
		/// The value is passed as a string named birth, not as a number.
		/// </summary>
		void ModifyAge(string birth, OrangeDelegate callback);
		void ModifyGender(GenderType gender, OrangeDelegate callback);
		void ModifyStatusMessage(string statusMessage, OrangeDelegate callback);
		/// <summary>
		/// The ImageType argument travels with the raw bytes; JPG is 0 and PNG is 1.
		/// </summary>
		void UploadProfilePhoto(byte[] photo, ImageType type, OrangeDelegate callback);
	}
}
