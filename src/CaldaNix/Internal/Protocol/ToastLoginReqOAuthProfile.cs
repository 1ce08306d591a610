/*
 * Turns a short profile record of nickname, image URL and user identifiers into a binary stream
 * and back. Save writes an optional 4-byte identifier and then the five strings in a fixed order.
 * Load reads them in the same order and throws XDRException when the identifier does not match.
 * The identifier is skipped while the sub-message flag is set, which Serializer.SaveMessage and
 * LoadMessage do for nested use.
 */
using System.IO;
using System.Net;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	public sealed class ToastLoginReqOAuthProfile: IMessage
	{
		/// <summary>
		/// Identifier that leads the stream when this message is sent on its own.
		/// </summary>
		public const int nMsgID = 89094714;

		private bool bSubMessageFlag;
		public string nickname;
		public string profileImageURL;
		public string userID;
		public string hashedTalkUserID;
		public string reserved;
		public ToastLoginReqOAuthProfile()
		{
			bSubMessageFlag = false;
		}
		public override void Save(BinaryWriter stream)
		{
			if( bSubMessageFlag == false )
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}
			// Each string is written as a big-endian length plus UTF-8 bytes, and the order here
			// must match Load.
			Serializer.SaveString(stream, this.nickname, "utf-8");
			Serializer.SaveString(stream, this.profileImageURL, "utf-8");
			Serializer.SaveString(stream, this.userID, "utf-8");
			Serializer.SaveString(stream, this.hashedTalkUserID, "utf-8");
			Serializer.SaveString(stream, this.reserved, "utf-8");
		}
		public override void Load(BinaryReader stream)
		{
			if( bSubMessageFlag == false )
			{
				// Checked only when not nested; a mismatch throws before any field is read.
				int MsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if( nMsgID != MsgID )
				{
					throw new XDRException("ToastLoginReqOAuthProfile.Load() - Invalid message identifier");
				}
			}
			this.nickname = Serializer.LoadString(stream, "utf-8");
			this.profileImageURL = Serializer.LoadString(stream, "utf-8");
			this.userID = Serializer.LoadString(stream, "utf-8");
			this.hashedTalkUserID = Serializer.LoadString(stream, "utf-8");
			this.reserved = Serializer.LoadString(stream, "utf-8");
		}
		public override void SetSubMessageFlag(bool bSubMessageFlag)
		{
			this.bSubMessageFlag = bSubMessageFlag;
		}
		public override bool GetSubMessageFlag()
		{
			return bSubMessageFlag;
		}
	}
}
