/*
 * Loads other players' profiles, one detailed profile and profile photos, and reports each outcome
 * to a callback stored under a handle. Public methods check their input and queue a Request
 * coroutine; invalid input goes straight to the matching On method. Profile lists go out in
 * batches of at most MAX_MEMBER_COUNT under one transaction id, and a failed batch ends the whole
 * load with a null dictionary. On a timeout of either profile load, the On method closes
 * OrangeLink before calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNix.Internal
{
	using Talvovik;
	using CaldaNix.Internal.Network;
	using CaldaNix.Internal.Protocol;
	
	public class ProfileImpl
	{
		/// <summary>
		/// Largest number of member numbers sent in one request; longer lists are split by it.
		/// </summary>
		readonly int MAX_MEMBER_COUNT = 500;

		public ProfileImpl ()
		{
		}

		protected internal void LoadProfile(long handle, List<long> memberNoList)
		{
			if (TalvovikUtil.IsNullorEmpty(memberNoList))
			{
				OrangeLog.Error("Failed to load profile.");
				OnLoadProfile(handle, null, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid member number list."));
				return ;
			}
			
			OrangeCoroutine.AddCoroutine(RequestLoadProfile(handle, memberNoList));
		}

		/// <summary>
		/// A memberNo of 0 is replaced by the signed-in player's number at call time.
		/// </summary>
		protected internal void LoadDetailProfile(long handle, long memberNo)
		{
			if (memberNo == 0)
			{
				memberNo = PlayerInfo.MemberNo;
			}
			
			OrangeCoroutine.AddCoroutine(RequestLoadDetailProfile(handle, memberNo));
		}

		/// <summary>
		/// Only a null or empty URL is rejected; anything else goes to WWW as given.
		/// </summary>
		protected internal void DownloadProfilePhoto(long handle, string photoUrl)
		{
			if (String.IsNullOrEmpty(photoUrl))
			{
				OrangeLog.Error("Failed to download photo.");
				OnDownloadProfilePhoto(handle, null, new OrangeResult(ErrorCode.INVALID_PARAM, "Invalid photo URL."));
				return ;
			}
			
			OrangeCoroutine.AddCoroutine(RequestDownloadProfilePhoto(handle, photoUrl));
		}

		IEnumerator RequestLoadProfile(long handle, List<long> memberNoList)
		{
			// All batches share this one id, while the other requests use the handle as their id.
			long transactionId = TalvovikUtil.CreateTransactionId();
			
			int iterCount = 0;
			if (memberNoList.Count != 0)
			{
				// Ceiling division: 1201 members give 1200 / 500 + 1 = 3 batches, 1000 give 2 and
				// 500 give 1.
				iterCount = (memberNoList.Count - 1) / MAX_MEMBER_COUNT + 1;
			}
			
			Dictionary<long, ProfileInfo> profileDic = null;
			OrangeResult result = new OrangeResult(ErrorCode.SUCCESS);
			for (int i = 0; i < iterCount; ++i)
			{
				ProfileMessage msg = new ProfileMessage(transactionId, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
				int memberIndex = i * MAX_MEMBER_COUNT;
				int memberCount = MAX_MEMBER_COUNT;
				// The last batch takes the remainder unless the count divides evenly: 1201 members
				// give batches of 500, 500 and 201 starting at 0, 500 and 1000.
				if (i == iterCount - 1 && memberNoList.Count % MAX_MEMBER_COUNT != 0)
				{
					memberCount = memberNoList.Count % MAX_MEMBER_COUNT;
				}
				
				byte[] reqBytes = msg.MakeReqLoadProfile(memberNoList.GetRange(memberIndex, memberCount));
				OrangeLog.Debug(String.Format("Request to load profile[{0}]. Iteration:{1}", transactionId, i), this);
				OrangeLink www = new OrangeLink(reqBytes);
				float waitTime = 0.0f;
				while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
				{
					waitTime += Time.deltaTime;
					yield return null;
				}
				
				if (www.IsDone)
				{
					// The same dictionary reference is passed by ref to every batch's check, so
					// each batch starts from what the previous one left.
					result = msg.CheckAnsLoadProfile(www.Bytes, ref profileDic);
					
					if (result.IsSuccess())
					{
						OrangeLog.Debug(String.Concat("Load profile success. Iteration:", i));
					}
					else
					{
						// Profiles from earlier batches are dropped, and the callback gets null
						// together with the failing result.
						profileDic = null;
						break;
					}
				}
				else
				{
					OrangeLog.Error(String.Format("Request timeout({0})", handle));
					result = new OrangeResult(ErrorCode.TIMEOUT);
					profileDic = null;
					break;
				}
			}

			OnLoadProfile(handle, profileDic, result);
		}

		IEnumerator RequestLoadDetailProfile(long handle, long memberNo)
		{
			ProfileMessage msg = new ProfileMessage(handle, OrangeGameInfo.GameNo, PlayerInfo.MemberNo);
			byte[] reqBytes = msg.MakeReqLoadDetailProfile(memberNo);
			OrangeLog.Debug(String.Format("Request to load detail profile[{0}].", handle), this);
			OrangeLink www = new OrangeLink(reqBytes);
			float waitTime = 0.0f;
			while (!www.IsDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			DetailProfileInfo detailProfile = null;
			OrangeResult result;
			if (www.IsDone)
			{
				result = msg.CheckAnsLoadDetailProfile(www.Bytes, ref detailProfile);
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			
			OnLoadDetailProfile(handle, detailProfile, result);
		}
		
		IEnumerator RequestDownloadProfilePhoto(long handle, string photoURL)
		{
			OrangeLog.Debug("Request to download profile photo.", this);

			WWW www = new WWW(photoURL);
			float waitTime = 0.0f;
			while (!www.isDone && waitTime < OrangeGameInfo.RequestTimeout)
			{
				waitTime += Time.deltaTime;
				yield return null;
			}
			
			Texture2D photo = null;
			OrangeResult result;
			// Success needs completion and an empty error; a WWW error and an expired wait both
			// end as TIMEOUT with a null photo. The texture is read before Dispose.
			if (www.isDone && String.IsNullOrEmpty(www.error))
			{
				result = new OrangeResult(ErrorCode.SUCCESS);
				photo = www.texture;
			}
			else
			{
				OrangeLog.Error(String.Format("Request timeout({0})", handle));
				result = new OrangeResult(ErrorCode.TIMEOUT);
			}
			www.Dispose();
			
			OnDownloadProfilePhoto(handle, photo, result);
		}
		
		/// <summary>
		/// Only a TIMEOUT closes OrangeLink; other failures leave it open.
		/// </summary>
		void OnLoadProfile(long handle, Dictionary<long, Talvovik.ProfileInfo> profileDic, OrangeResult result)
		{
			if (result.IsSuccess())
			{
				OrangeLog.Info("Load profile success.");
			}
			else
			{
				if (result.Code == ErrorCode.TIMEOUT)
				{
					OrangeLink.Close();
				}
				OrangeLog.Error("Failed to load profile.");
			}
			
			// The lookup is by type: a callback under this handle that is not a ProfileDelegate is
			// neither called nor removed.
			ProfileDelegate callback = CallbackHandler.GetCallback(handle) as ProfileDelegate;
			if (callback != null)
			{
				callback(result, profileDic);
				CallbackHandler.RemoveCallback(handle);
			}
		}

		void OnLoadDetailProfile(long handle, Talvovik.DetailProfileInfo detailProfile, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Load detail profile success.");
			else
			{
				if (result.Code == ErrorCode.TIMEOUT)
				{
					OrangeLink.Close();
				}
				OrangeLog.Error("Failed to load detail profile.");
			}
			
			DetailProfileDelegate callback = CallbackHandler.GetCallback(handle) as DetailProfileDelegate;
			if (callback != null)
			{
				callback(result, detailProfile);
				CallbackHandler.RemoveCallback(handle);
			}
		}

		void OnDownloadProfilePhoto(long handle, Texture2D photo, OrangeResult result)
		{
			if (result.IsSuccess())
				OrangeLog.Info("Download photo success.");
			else
				OrangeLog.Error("Failed to download photo.");
			
			PhotoDelegate callback = CallbackHandler.GetCallback(handle) as PhotoDelegate;
			if (callback != null)
			{
				callback(result, photo);
				CallbackHandler.RemoveCallback(handle);
			}
		}
	}
}
