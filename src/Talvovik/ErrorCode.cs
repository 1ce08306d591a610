using CaldaNix.Internal;

namespace Talvovik
{
	/// <summary>
	/// Result codes of sign-in, player and profile calls. The values are ResultCode's, so
	/// OrangeResult fills in the message.
	/// </summary>
	public class ErrorCode
	{
		public const int SUCCESS                      = (int)ResultCode.RESULT_SUCCESS;
		public const int TIMEOUT                      = (int)ResultCode.RESULT_REQUEST_TIMEOUT;
		public const int COMM_CONNECTIONTIMEOUT       = (int)ResultCode.RESULT_REQUEST_TIMEOUT;
		public const int INVALID_PARAM                = (int)ResultCode.RESULT_INVALID_PARAMETER;
		public const int CLIENT_IN_PROGRESS           = (int)ResultCode.RESULT_DUPLICATED_REQUEST;
		public const int AUTH_FAILED                  = (int)ResultCode.RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION;
		/// <summary>
		/// A refusal by the server, with the server's status as the detail code.
		/// </summary>
		public const int AUTH_USERSTATE               = (int)ResultCode.RESULT_SERVER_ERROR;
		/// <summary>
		/// The server's status for a punished member.
		/// </summary>
		public const int DETAIL_USER_PUNISHED         = 1005;
		public const int PROFILE_PHOTO_SERVER_INVALID = (int)ResultCode.RESULT_PLAYER_INVALID_PHOTOSERVER_URL;
	}
}
