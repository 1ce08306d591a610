/*
 * Contract for loading launch settings asynchronously and then reading them as string key/value
 * pairs, one key at a time or all together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talvovik
{
	public interface ILaunching
	{
		void LoadLaunchingInfo(OrangeDelegate callback);
		string GetLaunchingData(string key);
		Dictionary<string,string> GetLaunchingDataAll();
	}
}
