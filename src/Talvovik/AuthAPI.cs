/*
 * Declares the login and market enumerations and the IAuth contract for configuring, initializing,
 * logging in and logging out. Results come back through OrangeDelegate callbacks.
 */
using UnityEngine;
using Talvovik.LitJson;
using CaldaNix;
using CaldaNix.Internal;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.Protocol;

namespace Talvovik
{
	/// <summary>
	/// FACEBOOK appears in both LoginType (1) and MarketType (3) with different values, so the two
	/// enums must not be cast into each other.
	/// </summary>
	public enum LoginType
	{
		GUEST          = 0,
		FACEBOOK       = 1
	}

	public enum MarketType
	{
		GOOGLE         = 0,
		APPLE          = 1,
		TSTORE         = 2,
		FACEBOOK       = 3
	}

	public interface IAuth
	{
		bool IsLoggedIn {get;}
		long MemberNo {get;}
		string Ticket {get;}
		bool CheckLoggedin(string methodName);
		void SetConfig(int gameNo, string gameId, string gameVer, MarketType market, string serverAddress, int osNo);
		void Init(OrangeDelegate onInitCompleted);
		/// <summary>
		/// testUserKey is optional and defaults to null.
		/// </summary>
		void Login(LoginType loginType, OrangeDelegate onLoginCompleted, string data, string testUserKey = null);
		void Logout(OrangeDelegate onLogoutCompleted);
	}
}
