/*
 * Level-filtered logging to the Unity console, also copied to the browser console when running in
 * the web player. Each public method builds a prefix from an optional component name, object type
 * and method name. Debug, Info and Warn print only when LogLevel is at or below their own
 * severity. Error prints at every level, including NONE. LogLevel and ComponentName are static, so
 * one setting applies to every caller.
 */
using UnityEngine;
using System;

namespace CaldaNix
{
	public enum LogLevelType
	{
		/// <summary>
		/// Ordered by severity. The checks below accept each level up to the method's own, so WARN
		/// lets Warn and Error through but drops Debug and Info.
		/// </summary>
		DEBUG   = 0,
		INFO    = 1,
		WARN    = 2,
		ERROR   = 3,
		NONE    = 4
	}

	public class OrangeLog
	{
		/// <summary>
		/// Not initialized here, so it starts at DEBUG (0) and prints everything until it is set.
		/// </summary>
		public static LogLevelType LogLevel {get; set;}
		public static string ComponentName {get; set;}

		private static void JavascriptLog(string msg)
		{
			// Sends the text to the page's console.log through Unity's ExternalCall.
			Application.ExternalCall("console.log", msg);
		}
		
		/// <summary>
		/// Example: ComponentName "Net", classObj of type Foo, methodName "Send" and message "ok"
		/// give "[Net][Foo::Send] ok". Without classObj the result is "[Net][::Send] ok". With all
		/// three parts null or empty, the result is just the message, because concatenating onto a
		/// null string works.
		/// </summary>
		private static string MakeLogString(string message, object classObj, string methodName)
		{
			string logString = null;

			if( !String.IsNullOrEmpty(ComponentName) )
			{
				logString = string.Format("[{0}]", ComponentName);
			}

			if( classObj != null )
			{
				logString += string.Format("[{0}", classObj.GetType().Name);
				if( String.IsNullOrEmpty(methodName) )
				{
					logString += "] ";
				}
				else
				{
					logString += string.Format("::{0}] ", methodName);
				}
			}
			else if( !String.IsNullOrEmpty(methodName) )
			{
				logString += string.Format("[::{0}] ", methodName);
			}
			logString += message;

			return logString;
		}
		
		public static void Debug(string message, object classObj=null, string methodName=null)
		{
			if( LogLevel == LogLevelType.DEBUG )
			{
				string logString = MakeLogString(message, classObj, methodName);
				UnityEngine.Debug.Log(logString);
				if(Application.isWebPlayer)
				{
					JavascriptLog(logString);
				}				
			}
		}
		
		public static void Info(string message, object classObj=null, string methodName=null)
		{
			if( LogLevel == LogLevelType.DEBUG || LogLevel == LogLevelType.INFO )
			{
				string logString = MakeLogString(message, classObj, methodName);
				UnityEngine.Debug.Log(logString);
				if(Application.isWebPlayer)
				{
					JavascriptLog(logString);
				}				
			}
		}
		
		public static void Warn(string message, object classObj=null, string methodName=null)
		{
			if( LogLevel == LogLevelType.DEBUG || LogLevel == LogLevelType.INFO || LogLevel == LogLevelType.WARN )
			{
				string logString = MakeLogString(message, classObj, methodName);
				UnityEngine.Debug.LogWarning(logString);
				if(Application.isWebPlayer)
				{
					JavascriptLog(logString);
				}				
			}
		}
		
		/// <summary>
		/// No level check here, so setting NONE does not silence errors.
		/// </summary>
		public static void Error(string message, object classObj=null, string methodName=null)
		{
			string logString = MakeLogString(message, classObj, methodName);
			UnityEngine.Debug.LogError(logString);
			if(Application.isWebPlayer)
			{
				JavascriptLog(logString);
			}				
		}
	}
}
