/*
 * Turns an OAuth credential record of token, signature, secret and expiry values into a binary
 * stream and back. The layout is an optional 4-byte identifier, then the fields in one fixed
 * order. The identifier is written only when the sub-message flag is false, and Load rejects a
 * mismatched identifier with XDRException. Serializer.SaveMessage and LoadMessage flip the flag
 * for nested use. Save and Load must list the fields in the same order.
 */
using System.IO;
using System.Net;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	public sealed class ToastLoginReqOAuthData: IMessage
	{
		/// <summary>
		/// Identifier checked by Load and written by Save when the message is not nested.
		/// </summary>
		public const int nMsgID = 85725946;

		/// <summary>
		/// While true, the identifier is neither written nor expected; it starts false.
		/// </summary>
		private bool bSubMessageFlag;
		public int version;
		public string verifier;
		public string consumerKey;
		public string nonce;
		public string signatureMethod;
		public string signature;
		public string token;
		public string timestamp;
		public string tokenSecret;
		public string consumerKeySecret;
		public string refreshToken;
		public long tokenExpireTime;
		public string reserved;
		public ToastLoginReqOAuthData()
		{
			bSubMessageFlag = false;
		}
		public override void Save(BinaryWriter stream)
		{
			if( bSubMessageFlag == false )
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}
			// version comes first, as a 4-byte big-endian int, ahead of every string.
			Serializer.SaveInt(stream, this.version);
			Serializer.SaveString(stream, this.verifier, "utf-8");
			Serializer.SaveString(stream, this.consumerKey, "utf-8");
			Serializer.SaveString(stream, this.nonce, "utf-8");
			Serializer.SaveString(stream, this.signatureMethod, "utf-8");
			Serializer.SaveString(stream, this.signature, "utf-8");
			Serializer.SaveString(stream, this.token, "utf-8");
			Serializer.SaveString(stream, this.timestamp, "utf-8");
			Serializer.SaveString(stream, this.tokenSecret, "utf-8");
			Serializer.SaveString(stream, this.consumerKeySecret, "utf-8");
			Serializer.SaveString(stream, this.refreshToken, "utf-8");
			// tokenExpireTime is an 8-byte big-endian long, the only 64-bit field. A reader that
			// took it as 4 bytes would misread reserved and every later byte.
			Serializer.SaveLong(stream, this.tokenExpireTime);
			Serializer.SaveString(stream, this.reserved, "utf-8");
		}
		public override void Load(BinaryReader stream)
		{
			if( bSubMessageFlag == false )
			{
				// The identifier is read and checked before the body; a different value throws and
				// leaves the fields untouched.
				int MsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if( nMsgID != MsgID )
				{
					throw new XDRException("ToastLoginReqOAuthData.Load() - Invalid message identifier");
				}
			}
			// Strings saved empty come back as null, not as an empty string.
			this.version = Serializer.LoadInt(stream);
			this.verifier = Serializer.LoadString(stream, "utf-8");
			this.consumerKey = Serializer.LoadString(stream, "utf-8");
			this.nonce = Serializer.LoadString(stream, "utf-8");
			this.signatureMethod = Serializer.LoadString(stream, "utf-8");
			this.signature = Serializer.LoadString(stream, "utf-8");
			this.token = Serializer.LoadString(stream, "utf-8");
			this.timestamp = Serializer.LoadString(stream, "utf-8");
			this.tokenSecret = Serializer.LoadString(stream, "utf-8");
			this.consumerKeySecret = Serializer.LoadString(stream, "utf-8");
			this.refreshToken = Serializer.LoadString(stream, "utf-8");
			this.tokenExpireTime = Serializer.LoadLong(stream);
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
