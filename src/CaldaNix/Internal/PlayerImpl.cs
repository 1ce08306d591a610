/*
 * Sends changes to the signed-in player's nickname, birth date, gender, status message and profile
 * photo, and reports each outcome to a callback stored under a handle. The public methods reject
 * bad input at once through the matching On method with INVALID_PARAM; otherwise they queue a
 * Request coroutine through OrangeCoroutine. A Request coroutine waits for the reply or for
 * RequestTimeout of frame time. It updates the shared PlayerInfo only on success, then passes the
 * result to its On method, which logs it and calls the stored delegate once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CaldaNix.Internal
{
	using Talvovik;
	using CaldaNix.Internal.Network;
	using CaldaNix.Internal.Protocol;

	public class PlayerImpl
	{
		public PlayerImpl ()
		{
		}

		/// <summary>
		/// Reads straight from the PlayerInfo singleton, so it shows whatever the last successful
		/// request or Clear left there.
		/// </summary>
		protected internal string GetPlayerProfileInfo(PlayerInfoType type)
		{
			return PlayerInfo.Instance.GetProfileInfo(type);
		}

		/// <summary>
		/// A null or empty nickname fails synchronously: the callback runs before this method
		/// returns and nothing is sent. Any other string is sent unchecked.
		/// </summary>
		protected internal void ModifyNickname(long handle, string nickname)
		{
			if (String.IsNullOrEmpty(nickname))
			{
				OrangeLog.Error("Failed to modify nickname.");
				OnModifyNickname(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid nickname."));
				return ;
			}
			
			OrangeCoroutine.AddCoroutine(RequestModifyNickname(handle, nickname));
		}

		/// <summary>
		/// Expects eight digits, year then month then day, e.g. "19900215". No request is sent
		/// unless it is non-empty, parses as an integer of length 8 and forms a real calendar date.
		/// </summary>
		protected internal void ModifyAge(long handle, string birthDate)
		{
			if (String.IsNullOrEmpty(birthDate))
			{
				OrangeLog.Error("Failed to modify birth date.");
				OnModifyAge(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid birth date."));
				return ;
			}
			
			int parsedAge = 0;
			// Parsing the whole string rejects letters and separators, and the length test rejects
			// short forms such as "199021"; parsedAge is not used afterwards.
			if (!Int32.TryParse(birthDate, out parsedAge) || birthDate.Length != 8)
			{
				OrangeLog.Warn("Birth date is not numeric type.");
				OnModifyAge(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Birth date is not numeric type."));
				return ;
			}
			
			// These positions rely on the length-8 check: "19900229" gives year 1990, month 2, day
			// 29.
			int year  = Convert.ToInt32(birthDate.Substring(0, 4));
			int month = Convert.ToInt32(birthDate.Substring(4, 2));
			int day   = Convert.ToInt32(birthDate.Substring(6, 2));
			
			// Year runs from 1900 to this year, month from 1 to 12 and day from 1 to the month's last.
			if (year < 1900 || year > DateTime.Today.Year || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
			{
				// Reached by "19900229": 1990 is not a leap year, so DaysInMonth gives 28 and day
				// 29 fails. The month tests come before DaysInMonth in the condition, so it is
				// only called with a month from 1 to 12, outside which it throws.
				OrangeLog.Warn("Birth date is invalid");
				OnModifyAge(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Birth date is invalid."));
				return ;
			}
			
			// The raw string is sent; the age stored locally comes from the server reply instead.
			OrangeCoroutine.AddCoroutine(RequestModifyAge(handle, birthDate));
		}

		protected internal void ModifyGender(long handle, GenderType type)
		{
			OrangeCoroutine.AddCoroutine(RequestModifyGender(handle, type));
		}

		protected internal void ModifyStatusMessage(long handle, string message)
		{
			if (String.IsNullOrEmpty(message))
			{
				OrangeLog.Error("Failed to modify status msg.");
				OnModifyStatusMessage(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid status message."));
				return ;
			}
			
			OrangeCoroutine.AddCoroutine(RequestModifyStatusMessage(handle, message));
		}

		/// <summary>
		/// Only null is rejected; an empty array is still uploaded, and the bytes are not checked
		/// against type.
		/// </summary>
		protected internal void UploadProfilePhoto(long handle, byte[] photo, ImageType type)
		{
			if (photo == null)
			{
				OrangeLog.Error("Failed to upload photo.");
				OnUploadProfilePhoto(handle, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid photo data."));
				return ;
			}
			
			OrangeCoroutine.AddCoroutine(RequestUploadProfilePhoto(handle, photo, type));
		}

		/// <summary>
		/// The handle serves as both the message's transaction id and the callback key. The loop
		/// adds Time.deltaTime once per frame, so the timeout is scaled frame time, not wall-clock
		/// time. With RequestTimeout 10 at 60 fps it gives up after about 600 frames.
		/// </summary>
		IEnumerator RequestModifyNickname(long handle, string nickname)
		{
			PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
			byte[] reqBytes = msg.MakeReqModifyNickname(nickname);
			OrangeLog.Debug(String.Format("Request to modify nickname[{0}].", handle), this);
			OrangeLink www = new OrangeLink(reqBytes);
			float waitTime = 0.0f;
			while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			OrangeResult result;
			if (www.IsDone)
			{
				result = msg.CheckAnsModifyNickname(www.Bytes);
				if (result.IsSuccess())
				{
					// The local copy changes only after the server accepts, so a failed or
					// timed-out request leaves PlayerInfo as it was.
					PlayerInfo.Nickname = nickname;
				}
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			
			OnModifyNickname(handle, result);
		}

		IEnumerator RequestModifyAge(long handle, string birthDate)
		{
			PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
			byte[] reqBytes = msg.MakeReqModifyAge(birthDate);
			OrangeLog.Debug(String.Format("Request to modify age[{0}].", handle), this);
			OrangeLink www = new OrangeLink(reqBytes);
			float waitTime = 0.0f;
			while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			int age = 0;
			OrangeResult result;
			if (www.IsDone)
			{
				// The age is taken from the reply through ref, not computed from birthDate, and is
				// stored only when the check succeeds.
				result = msg.CheckAnsModifyAge(www.Bytes, ref age);
				if (result.IsSuccess())
				{
					PlayerInfo.Instance.Age = age;
				}
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			
			OnModifyAge(handle, result);
		}

		IEnumerator RequestModifyGender(long handle, GenderType gender)
		{
			PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
			byte[] reqBytes = msg.MakeReqModifyGender(gender);
			OrangeLog.Debug(String.Format("Request to modify gender[{0}].", handle), this);
			OrangeLink www = new OrangeLink(reqBytes);
			float waitTime = 0.0f;
			while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			OrangeResult result;
			if (www.IsDone)
			{
				result = msg.CheckAnsModifyGender(www.Bytes);
				if (result.IsSuccess())
				{
					PlayerInfo.Instance.Gender = gender;
				}
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			
			OnModifyGender(handle, result);
		}

		IEnumerator RequestModifyStatusMessage(long handle, string statusMessage)
		{
			PlayerMessage msg = new PlayerMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
			byte[] reqBytes = msg.MakeReqModifyStatusMessage(statusMessage);
			OrangeLog.Debug(String.Format("Request to modify state message[{0}].", handle), this);
			OrangeLink www = new OrangeLink(reqBytes);
			float waitTime = 0.0f;
			while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			OrangeResult result;
			if (www.IsDone)
			{
				result = msg.CheckAnsModifyStatusMessage(www.Bytes);
				if (result.IsSuccess())
				{
					PlayerInfo.Instance.StatusMessage = statusMessage;
				}
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			
			OnModifyStatusMessage(handle, result);
		}

		/// <summary>
		/// This posts a multipart form over WWW to the photo server instead of using OrangeLink.
		/// Without a PhotoServerURL it fails with PROFILE_PHOTO_SERVER_INVALID and makes no network
		/// call.
		/// </summary>
		IEnumerator RequestUploadProfilePhoto(long handle, byte[] photo, ImageType type)
		{
			OrangeLog.Debug("Request to upload profile photo.", this);

			OrangeResult result;
			if (String.IsNullOrEmpty(LaunchingInfo.PhotoServerURL))
			{
				result = new OrangeResult(ErrorCode.PROFILE_PHOTO_SERVER_INVALID);
			}
			else
			{
				string mimeType = null;
				string extension = null;
				switch (type)
				{
				case ImageType.JPG:
					mimeType = "image/jpeg";
					extension = "jpg";
					break ;
					
				case ImageType.PNG:
					mimeType = "image/png";
					extension = "png";
					break ;
				}
				
				WWWForm postForm = new WWWForm();
				// For a PNG the uploaded file is named OrangeProfileImage.png under the form field
				// fileUpload.
				postForm.AddBinaryData("fileUpload", photo, String.Concat("OrangeProfileImage.", extension), mimeType);
				
				string uri = GetPhotoUploadUri();
				OrangeLog.Debug("Photo upload URI = " + LaunchingInfo.PhotoServerURL, this);
				
				WWW www = new WWW(uri, postForm);
				// Like the other requests, this loop ends on completion, a transport error or
				// RequestTimeout of frame time.
				float waitTime = 0.0f;
				while (!www.isDone && www.error == null && waitTime < OrangeGameInfo.RequestTimeout)
				{
					waitTime += Time.deltaTime;
					yield return null;
				}
				
				// Success needs completion and an empty error string. A transport error that ended
				// the loop early is also reported as TIMEOUT.
				if (www.isDone && String.IsNullOrEmpty(www.error))
				{
					result = new OrangeResult(ErrorCode.SUCCESS);
					// The response body is not read; both URLs are rebuilt from the member number,
					// the thumbnail differing only by its query flag.
					PlayerInfo.PhotoURL = GetPhotoDownloadUri();
					PlayerInfo.ThumbnailURL = GetPhotoDownloadUri(true);
				}
				else
				{
					OrangeLog.Error(String.Format("Request timeout({0})", handle));
					result = new OrangeResult(ErrorCode.TIMEOUT);
				}
				www.Dispose();
			}
			
			OnUploadProfilePhoto(handle, result);
		}

		/// <summary>
		/// If nothing is stored under the handle, or the stored delegate is not an OrangeDelegate,
		/// the result is only logged and the entry is left in place.
		/// </summary>
		void OnModifyNickname(long handle, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Modify nickname success.");
			else
				OrangeLog.Error("Failed to modify nickname.");
			
			OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
			if (callback != null)
			{
				callback(result);
				CallbackHandler.RemoveCallback(handle);
			}
		}
		
		void OnModifyAge(long handle, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Modify birth date success.");
			else
				OrangeLog.Error("Failed to modify birth date.");
			
			OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
			if (callback != null)
			{
				callback(result);
				CallbackHandler.RemoveCallback(handle);
			}
		}
		
		void OnModifyGender(long handle, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Modify gender success.");
			else
				OrangeLog.Error("Failed to modify gender.");
			
			OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
			if (callback != null)
			{
				callback(result);
				CallbackHandler.RemoveCallback(handle);
			}
		}
		
		void OnModifyStatusMessage(long handle, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Modify status msg success.");
			else
				OrangeLog.Error("Failed to modify status msg.");
			
			OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
			if (callback != null)
			{
				callback(result);
				CallbackHandler.RemoveCallback(handle);
			}
		}

		void OnUploadProfilePhoto(long handle, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Upload photo success.");
			else
				OrangeLog.Error("Failed to upload photo.");
			
			OrangeDelegate callback = CallbackHandler.GetCallback(handle) as OrangeDelegate;
			if (callback != null)
			{
				callback(result);
				CallbackHandler.RemoveCallback(handle);
			}
		}

		/// <summary>
		/// For member 123 the path is hsp1_1/profiles/123/slots/1, followed by auth ticket, user,
		/// game and service domain as query parameters. All values are read from global state at
		/// call time, so MemberNo and AuthTicket must be set before uploading.
		/// </summary>
		string GetPhotoUploadUri()
		{
			TalvovikUtil.Uri uri = new TalvovikUtil.Uri(LaunchingInfo.PhotoServerURL);
			uri.AddPath(String.Format("hsp1_1/profiles/{0}/slots/1", PlayerInfo.MemberNo.ToString()));
			uri.AddQueryString("auth", OrangeGameInfo.AuthTicket);
			uri.AddQueryString("userNo", PlayerInfo.MemberNo.ToString());
			uri.AddQueryString("gameNo", OrangeGameInfo.GameNo.ToString());
			uri.AddQueryString("serviceDomain", OrangeGameInfo.ServiceDomain);
			return uri.ToString();
		}

		string GetPhotoDownloadUri(bool isThumbnail = false)
		{
			TalvovikUtil.Uri uri = new TalvovikUtil.Uri(LaunchingInfo.PhotoServerURL);
			uri.AddPath(String.Format("hsp1_1/profiles/{0}/slots/1/photo", PlayerInfo.MemberNo.ToString()));
			if (isThumbnail)
				uri.AddQueryString("thumbnail", "true");
			return uri.ToString();
		}
	}
}
