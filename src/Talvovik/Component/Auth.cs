using CaldaNix;
using CaldaNix.Internal;

namespace Talvovik.Component
{
	public class Auth : AuthImpl, IAuth
	{
		public bool IsLoggedIn
		{
			get {return isLoggedIn;}
		}

		public long MemberNo
		{
			get {return memberNo;}
		}

		public string Ticket
		{
			get {return ticket;}
		}

		/// <summary>
		/// Logs an error naming methodName when nobody is logged in.
		/// </summary>
		public bool CheckLoggedin(string methodName)
		{
			if (!IsLoggedIn)
			{
				OrangeLog.Error("Not logged in.", this, methodName);
			}
			return IsLoggedIn;
		}

		public void SetConfig(int gameNo, string gameId, string gameVer, MarketType market, string serverAddress, int osNo)
		{
			SetConfiguration(gameNo, gameId, gameVer, market, serverAddress, osNo);
		}

		public void Init(OrangeDelegate onInitCompleted)
		{
			Initialize(onInitCompleted);
		}

		/// <summary>
		/// For FACEBOOK, data is the Facebook access token. GUEST uses only testUserKey.
		/// </summary>
		public void Login(LoginType loginType, OrangeDelegate onLoginCompleted, string data, string testUserKey = null)
		{
			switch (loginType)
			{
			case LoginType.GUEST:
				HspLoginWithGuest(onLoginCompleted, testUserKey);
				break;
			case LoginType.FACEBOOK:
				HspLoginWithFacebook(onLoginCompleted, data);
				break;
			}
		}

		public void Logout(OrangeDelegate onLogoutCompleted)
		{
			HspLogout(onLogoutCompleted);
		}
	}
}
