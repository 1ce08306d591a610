/*
 * Exposes profile loading: each method registers its callback with CallbackHandler.AddCallback and
 * passes what that returns, ahead of its arguments, to the same-named overload that takes the
 * callback first.
 */
using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik.Component
{
	public class Profile : ProfileImpl, IProfile
	{
		public void LoadProfile(List<long> memberNoList, ProfileDelegate callback)
		{
			LoadProfile(CallbackHandler.AddCallback(callback), memberNoList);
		}

		/// <summary>
		/// memberNo 0 loads the signed-in player's own profile.
		/// </summary>
		public void LoadDetailProfile(long memberNo, DetailProfileDelegate callback)
		{
			LoadDetailProfile(CallbackHandler.AddCallback(callback), memberNo);
		}

		public void DownloadProfilePhoto(string photoUrl, PhotoDelegate callback)
		{
			DownloadProfilePhoto(CallbackHandler.AddCallback(callback), photoUrl);
		}
	}
}
