/*
 * Declares the IProfile contract and the callback signatures it uses to deliver profile maps keyed
 * by member number, a single detailed profile, or a downloaded photo texture.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talvovik
{
	public enum PunishmentReasonType
	{
		STATUS_MESSAGE,
		PHOTO
	}
	/// <summary>
	/// Each payload parameter defaults to null, so a callback can be invoked with only a result,
	/// for example on failure.
	/// </summary>
	public delegate void ProfileDelegate(OrangeResult result, Dictionary<long, ProfileInfo> profileDic = null);
	public delegate void DetailProfileDelegate(OrangeResult result, DetailProfileInfo detailProfile = null);
	public delegate void PhotoDelegate(OrangeResult result, Texture2D photo = null);
	
	public interface IProfile
	{
		/// <summary>
		/// Results arrive as a dictionary keyed by long member number, matching the input list's
		/// element type.
		/// </summary>
		void LoadProfile(List<long> memberNoList, ProfileDelegate callback);
		void LoadDetailProfile(long memberNo, DetailProfileDelegate callback);
		void DownloadProfilePhoto(string photoUrl, PhotoDelegate callback); 
	}
}
