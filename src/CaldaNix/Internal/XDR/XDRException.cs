/*
 * Exception raised by the message loaders when a stream's leading identifier differs from the
 * expected one.
 */
using System;

namespace CaldaNix.Internal.XDR
{
	public class XDRException: Exception
	{
		public XDRException(String msg) : base(msg)
		{
		}
	}
}
