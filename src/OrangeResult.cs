/*
 * Result object returned through callbacks: an integer code, an optional detail code and a
 * message. When the constructor is given no message and the code is a defined ResultCode, the
 * message comes from a fixed table. Otherwise it stays empty or takes the text supplied by the
 * caller. IsSuccess compares the code only with the success constant.
 */
using UnityEngine;
using System;
using CaldaNix.Internal;

public class OrangeResult
{
	/// <summary>
	/// Codes of the wire layer. The values are ResultCode's.
	/// </summary>
	public class InternalErrorCode
	{
		/// <summary>
		/// These constants mirror ResultCode values so that public callers can compare codes
		/// without the internal enum.
		/// </summary>
		public const int SUCCESS                  = (int)ResultCode.RESULT_SUCCESS;
		public const int SERVER_RESPONSE_FAILURE  = (int)ResultCode.RESULT_SERVER_ERROR;
		public const int TRANSACTION_ID_NOT_MATCH = (int)ResultCode.RESULT_NOT_EQUAL_TRANSACTION_ID;
	}

	private int _resultCode;
	private int _detailResultCode;
	/// <summary>
	/// Starts as "", so any code that gets no mapped message exposes an empty string rather than
	/// null.
	/// </summary>
	private string _resultMessage = "";
	
	/// <summary>
	/// Example: OrangeResult(4) gives "Server error occurred". OrangeResult(50) gives "", because
	/// 50 is not defined. OrangeResult(102) gives "", because it is defined but has no case. An
	/// explicit message, even "", replaces the lookup.
	/// </summary>
	public OrangeResult(int resultCode, string resultMessage = null, int detailResultCode = 0)
	{
		_resultCode = resultCode;
		_detailResultCode = detailResultCode;

		if( resultMessage == null )
		{
			if( Enum.IsDefined(typeof(ResultCode), resultCode) )
			{
				SetResultMessageWithCode((ResultCode)resultCode);
			}					
		}
		else
		{
			_resultMessage = resultMessage;
		}
	}
	
	public int Code
	{
		get {return _resultCode;}
	}
	
	public string Message
	{
		get {return _resultMessage;}
	}

	public int DetailCode
	{
		get {return _detailResultCode;}
	}
	
	/// <summary>
	/// Codes without a case leave the message "". That covers HTTP status errors, every launching
	/// code, FACEBOOK_ERROR and USER_CANCEL_ORDER.
	/// </summary>
	private void SetResultMessageWithCode(ResultCode resultCode)
	{
		switch(resultCode)
		{
		case ResultCode.RESULT_SUCCESS:
			_resultMessage = "Success.";
			break;
		case ResultCode.RESULT_REQUEST_TIMEOUT:
			_resultMessage = "Failed to get response by request timeout.";
			break;
		case ResultCode.RESULT_INVALID_PARAMETER:
			_resultMessage = "Invalid parameter.";
			break;
		case ResultCode.RESULT_SERVER_ERROR:
			_resultMessage = "Server error occurred";
			break;			
		case ResultCode.RESULT_NOT_EQUAL_TRANSACTION_ID:
			_resultMessage = "Transaction ID of response message is different.";			
			break;
		case ResultCode.RESULT_NOT_SUPPORT_DOMAIN:
			_resultMessage = "Not supported domain.";
			break;
		case ResultCode.RESULT_DUPLICATED_REQUEST:
			_resultMessage = "Duplicated request.";
			break;
		case ResultCode.RESULT_NOT_INITIALIZED:
			_resultMessage = "Not initialized.";
			break;
		case ResultCode.RESULT_NOT_REGISTERED_IN_HSA:
			_resultMessage = "Not registered info in HSA.";
			break;
		case ResultCode.RESULT_AUTH_FAILURE_TOAST_AUTHENTICATION:
			_resultMessage = "Failed to authenticate with Toast";
			break;
		case ResultCode.RESULT_FACEBOOK_FAILURE_LOGIN:
			_resultMessage = "Failed to login with facebook.";
			break;
		case ResultCode.RESULT_FACEBOOK_FAILURE_CANVAS_PAY:
			_resultMessage = "Failed to pay with facebook.";
			break;	
		case ResultCode.RESULT_FACEBOOK_FAILURE_GET_USERINFO:
			_resultMessage = "Failed to get facebook user info.";
			break;
		case ResultCode.RESULT_PLAYER_INVALID_PHOTOSERVER_URL:
			_resultMessage = "Invalid photo server URL.";
			break;
		case ResultCode.RESULT_PAYMENT_INVALID_TRANSACTION_ID:
			_resultMessage = "Invalid payment transaction ID."; 
			break;	
		case ResultCode.RESULT_PAYMENT_INVALID_REQUEST_ID:
			_resultMessage = "Invalid request ID.";
			break;
		case ResultCode.RESULT_PAYMENT_INVALID_PRODUCT_URL:
			_resultMessage = "Invalid product URL.";
			break;
		case ResultCode.RESULT_ERROR_HTTP_STATUS:
			break;
		}
	}
	
	/// <summary>
	/// True only for code 0; DetailCode and Message play no part.
	/// </summary>
	public bool IsSuccess()
	{
		return _resultCode == InternalErrorCode.SUCCESS;
	}
}
