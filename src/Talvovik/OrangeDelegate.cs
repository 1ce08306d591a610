/*
 * Single callback signature that the auth, launching and player interfaces use to return an
 * OrangeResult.
 */
using UnityEngine;

namespace Talvovik
{
	public delegate void OrangeDelegate(OrangeResult result);
}
