/*
 * Integer result codes grouped by range: 0–10 general request outcomes, 100–112 launching, 200–203
 * Facebook, 300 player and 400–403 payment. OrangeResult takes plain ints, checks them with
 * Enum.IsDefined against this enum and uses the matching member to pick a default message.
 * Renumbering a member changes the value that OrangeResult and its callers see.
 */
namespace CaldaNix.Internal
{
	internal enum ResultCode
	{
		/// <summary>
		/// Zero is the only success value; OrangeResult.IsSuccess compares the code with it.
		/// </summary>
		RESULT_SUCCESS                                = 0,
		RESULT_REQUEST_TIMEOUT                        = 1,
		RESULT_ERROR_HTTP_STATUS                      = 2,
		RESULT_INVALID_PARAMETER                      = 3,
		RESULT_SERVER_ERROR                           = 4,
		RESULT_NOT_EQUAL_TRANSACTION_ID               = 5,
		RESULT_NOT_SUPPORT_DOMAIN                     = 6,
		RESULT_DUPLICATED_REQUEST                     = 7,
		RESULT_NOT_INITIALIZED                        = 8,
		RESULT_NOT_REGISTERED_IN_HSA                  = 9,
		RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION      = 10,

		/// <summary>
		/// No members lie between 10 and 100. An int such as 50 fails Enum.IsDefined in
		/// OrangeResult, so it gets no default message.
		/// </summary>
		RESULT_LAUNCHING_FAILURE_LOAD_LAUNCHINGINFO   = 100,
		RESULT_LAUNCHING_UNREGISTERED_GAME            = 101,
		RESULT_LAUNCHING_REQUIRE_UPDATE               = 102,
		RESULT_LAUNCHING_RECOMMEND_UPDATE             = 103,
		RESULT_LAUNCHING_ALL_INSPECTION               = 104,
		RESULT_LAUNCHING_GAME_INSPECTION              = 105,
		RESULT_LAUNCHING_PLATFORM_INSPECTION          = 106,
		RESULT_LAUNCHING_FAILURE_RESOURCES_UPDATE     = 107,
		RESULT_LAUNCHING_BLOCKED_DEVICE               = 108,
		RESULT_LAUNCHING_UNREGISTERED_DEVICE          = 109,
		RESULT_LAUNCHING_CLOSED_SERVICE               = 110,
		RESULT_LAUNCHING_INTERNAL_ERROR               = 111,
		RESULT_LAUNCHING_UNKNOWN_ERROR                = 112,

		/// <summary>
		/// FACEBOOK_ERROR (203) has no message case in OrangeResult, so it ends up with an empty
		/// message.
		/// </summary>
		RESULT_FACEBOOK_FAILURE_LOGIN                 = 200,
		RESULT_FACEBOOK_FAILURE_GET_USERINFO          = 201,
		RESULT_FACEBOOK_FAILURE_CANVAS_PAY            = 202,
		RESULT_FACEBOOK_ERROR                         = 203,

		RESULT_PLAYER_INVALID_PHOTOSERVER_URL         = 300,

		/// <summary>
		/// USER_CANCEL_ORDER (403) is the last member, and OrangeResult has no message case for it.
		/// </summary>
		RESULT_PAYMENT_INVALID_TRANSACTION_ID         = 400,
		RESULT_PAYMENT_INVALID_REQUEST_ID             = 401,
		RESULT_PAYMENT_INVALID_PRODUCT_URL            = 402,
		RESULT_PAYMENT_USER_CANCEL_ORDER              = 403
	}
}
