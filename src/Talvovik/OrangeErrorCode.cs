/*
 * Gives launching results public int names; each is a ResultCode member cast to int, which keeps
 * it a compile-time constant that can serve as a switch case label.
 */
using CaldaNix.Internal;

namespace Talvovik
{
	/// <summary>
	/// Result codes of launching. The launching errors follow the server's states in their order.
	/// </summary>
	public class OrangeErrorCode
	{
		/// <summary>
		/// Same value as ErrorCode.SUCCESS, since both cast RESULT_SUCCESS.
		/// </summary>
		public const int SUCCESS                                    = (int)ResultCode.RESULT_SUCCESS;
		/// <summary>
		/// Shares RESULT_REQUEST_TIMEOUT with ErrorCode.TIMEOUT and
		/// ErrorCode.COMM_CONNECTIONTIMEOUT, so a single switch can use only one of these three as
		/// a case label.
		/// </summary>
		public const int REQUEST_TIMEOUT                            = (int)ResultCode.RESULT_REQUEST_TIMEOUT;
		public const int NETWORK_ERROR                              = (int)ResultCode.RESULT_ERROR_HTTP_STATUS;

		/// <summary>
		/// Each name from here on takes its value only from a ResultCode member, so a new launching
		/// state needs its ResultCode member before a constant can name it.
		/// </summary>
		public const int LAUNCHING_ERROR_SERVERINSPETION            = (int)ResultCode.RESULT_LAUNCHING_FAILURE_LOAD_LAUNCHINGINFO;
		public const int LAUNCHING_ERROR_GAMEINFO_FAIL              = (int)ResultCode.RESULT_LAUNCHING_UNREGISTERED_GAME;
		public const int LAUNCHING_ERROR_CLIENT_VERSION_FAIL        = (int)ResultCode.RESULT_LAUNCHING_REQUIRE_UPDATE;
		public const int LAUNCHING_ERROR_CLIENT_LATEST_VERSION_EXIST = (int)ResultCode.RESULT_LAUNCHING_RECOMMEND_UPDATE;
		public const int LAUNCHING_ERROR_HANGAME_INSPECTION         = (int)ResultCode.RESULT_LAUNCHING_ALL_INSPECTION;
		public const int LAUNCHING_ERROR_GAME_INSPECTION            = (int)ResultCode.RESULT_LAUNCHING_GAME_INSPECTION;
		public const int LAUNCHING_ERROR_PLATFORM_INSPECTION        = (int)ResultCode.RESULT_LAUNCHING_PLATFORM_INSPECTION;
		public const int LAUNCHING_RESOURCE_UPDATE_FAIL             = (int)ResultCode.RESULT_LAUNCHING_FAILURE_RESOURCES_UPDATE;
		public const int LAUNCHING_ERROR_BLOCKED_DEVICE             = (int)ResultCode.RESULT_LAUNCHING_BLOCKED_DEVICE;
		public const int LAUNCHING_ERROR_NOT_USABLE_DEVICE          = (int)ResultCode.RESULT_LAUNCHING_UNREGISTERED_DEVICE;
		public const int LAUNCHING_ERROR_SERVICE_CLOSED             = (int)ResultCode.RESULT_LAUNCHING_CLOSED_SERVICE;
		public const int LAUNCHING_ERROR_INTERNAL                   = (int)ResultCode.RESULT_LAUNCHING_INTERNAL_ERROR;
		public const int LAUNCHING_ERROR_UNKNOWN                    = (int)ResultCode.RESULT_LAUNCHING_UNKNOWN_ERROR;
	}
}
