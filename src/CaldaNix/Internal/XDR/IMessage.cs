/*
 * Contract for every wire message: save to and load from binary streams, and get or set the flag
 * that suppresses the leading identifier when the message is nested.
 */
using System.IO;

namespace CaldaNix.Internal.XDR
{
	public abstract class IMessage
	{
		public abstract void Save(BinaryWriter Stream);
		public abstract void Load(BinaryReader Stream);
		public abstract void SetSubMessageFlag(bool bSubMsgFlag);
		public abstract bool GetSubMessageFlag();
	}
}
