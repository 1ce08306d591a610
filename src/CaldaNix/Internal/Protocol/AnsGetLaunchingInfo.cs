/*
 * Reads and writes one binary message that carries a transaction id and two UTF-8 strings. A
 * standalone message begins with its 32-bit identifier in network byte order, which Load checks
 * before it reads any field. With the sub-message flag set, Save writes no identifier and Load
 * expects none. Save and Load must keep the same field order.
 */
using System.Net;
using System.IO;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	public sealed class AnsGetLaunchingInfo : IMessage
	{
		public const int nMsgID = 38484538;
		private bool bSubMessageFlag;
		public long transactionId;
		public string ansInfo;
		public string reserved;
		
		
		public AnsGetLaunchingInfo()
		{
			this.bSubMessageFlag = false;
		}
		
		public override void Save(BinaryWriter stream)
		{
			if (bSubMessageFlag == false)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}
			Serializer.SaveLong(stream, this.transactionId);
			Serializer.SaveString(stream, this.ansInfo, @"utf-8");
			Serializer.SaveString(stream, this.reserved, @"utf-8");
		}
		
		public override void Load(BinaryReader stream)
		{
			if (bSubMessageFlag == false)
			{
				// A mismatched identifier throws XDRException before any field is read, so the
				// fields keep their previous values.
				int nMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if (AnsGetLaunchingInfo.nMsgID != nMsgID)
				{
					throw new XDRException("AnsGetLaunchingInfo.Load() - Invalid message identifier");
				}
			}
			this.transactionId = Serializer.LoadLong(stream);
			this.ansInfo = Serializer.LoadString(stream, @"utf-8");
			this.reserved = Serializer.LoadString(stream, @"utf-8");
		}
		
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}
		
		public override bool GetSubMessageFlag()
		{
			return this.bSubMessageFlag;
		}
	}
}
