/*
 * Exposes the player calls. GetPlayerProfile reads one profile field through PlayerImpl. Each
 * change or photo upload registers its callback with CallbackHandler.AddCallback, then passes what
 * that returns, ahead of the value, to the same-named overload that takes the callback first.
 */
using CaldaNix.Internal;

namespace Talvovik.Component
{
	public class Player : PlayerImpl, IPlayer
	{
		public string GetPlayerProfile(PlayerInfoType type)
		{
			return GetPlayerProfileInfo(type);
		}

		public void ModifyNickname(string nickname, OrangeDelegate callback)
		{
			ModifyNickname(CallbackHandler.AddCallback(callback), nickname);
		}

		public void ModifyAge(string birth, OrangeDelegate callback)
		{
			ModifyAge(CallbackHandler.AddCallback(callback), birth);
		}

		public void ModifyGender(GenderType gender, OrangeDelegate callback)
		{
			ModifyGender(CallbackHandler.AddCallback(callback), gender);
		}

		public void ModifyStatusMessage(string statusMessage, OrangeDelegate callback)
		{
			ModifyStatusMessage(CallbackHandler.AddCallback(callback), statusMessage);
		}

		public void UploadProfilePhoto(byte[] photo, ImageType type, OrangeDelegate callback)
		{
			UploadProfilePhoto(CallbackHandler.AddCallback(callback), photo, type);
		}
	}
}
