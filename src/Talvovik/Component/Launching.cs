using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik.Component
{
	/// <summary>
	/// A load that reaches the server is answered with the launching state's result, so a state
	/// other than OK fails with its own code.
	/// </summary>
	public class Launching : LaunchingImpl, ILaunching
	{
		public void LoadLaunchingInfo(OrangeDelegate callback)
		{
			OrangeDelegate onLoaded = delegate(OrangeResult result)
			{
				if (result.IsSuccess())
				{
					result = GetLaunchingStateResult();
				}
				if (callback != null)
				{
					callback(result);
				}
			};
			LoadLaunchingInfo(CallbackHandler.AddCallback(onLoaded));
		}

		public string GetLaunchingData(string key)
		{
			return LaunchingInfo.GetLaunchingInfoByKey(key);
		}

		public Dictionary<string, string> GetLaunchingDataAll()
		{
			return LaunchingInfo.GetLaunchingInfos();
		}
	}
}
