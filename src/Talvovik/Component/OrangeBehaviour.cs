using UnityEngine;
using CaldaNix;

namespace Talvovik.Component
{
	/// <summary>
	/// The class the host drives: Unity calls Update once a frame, which advances every pending
	/// SDK call by one step.
	/// </summary>
	public class OrangeBehaviour : MonoBehaviour
	{
		public void Update()
		{
			OrangeCoroutine.StartCoroutine();
		}
	}
}
