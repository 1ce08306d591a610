/*
 * Keeps one static list of enumerators. Each StartCoroutine call advances every enumerator by one
 * step and drops those whose MoveNext returns false. AddCoroutine and RemoveCoroutine edit the
 * same list, and the list lives for the whole process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CaldaNix
{
	internal class OrangeCoroutine
	{
		private static List<IEnumerator> coroutineList = new List<IEnumerator>();
		
		public static void StartCoroutine()
		{
			// i advances only when the enumerator continues. Removing one shifts the next item
			// into slot i, so that slot is read again rather than skipped.
			for(int i=0; i<coroutineList.Count; )
			{
				IEnumerator coroutine = coroutineList[i];
				if(!coroutine.MoveNext())
				{
					// Removed by reference: MoveNext may itself have removed another coroutine.
					coroutineList.Remove(coroutine);
				}
				else
				{
					i += 1;
				}
			}
		}
		
		public static void AddCoroutine(IEnumerator enumFunc)
		{
			coroutineList.Add(enumFunc);
		}
		
		public static void RemoveCoroutine(IEnumerator enumFunc)
		{
			coroutineList.Remove(enumFunc);
		}
	}
}
