/*
 * Turns a login request record of client, market, device and network strings plus one integer into
 * a binary stream and back. Save writes a 4-byte message identifier in network byte order, then
 * each field through Serializer in a fixed order. The identifier is left out while the sub-message
 * flag is set. Load reads the same layout in the same order and throws XDRException if the leading
 * identifier does not match. Serializer.SaveMessage and LoadMessage set the flag only for the
 * duration of their call, so a nested record goes on the wire without its identifier. Save and
 * Load must list the fields in the same order, because the stream carries no field names.
 */
using System.IO;
using System.Net;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	public sealed class ToastLoginReqBiData: IMessage
	{
		/// <summary>
		/// Sent ahead of the body when this is a top-level message; Load compares the first int it
		/// reads against this value.
		/// </summary>
		public const int nMsgID = 183804714;

		/// <summary>
		/// While true, Save and Load skip the 4-byte identifier. It starts false, so a standalone
		/// message carries the identifier.
		/// </summary>
		private bool bSubMessageFlag;
		public string gameClientVersion;
		public string marketCode;
		public string hspVersion;
		public string networkingType;
		public string deviceOS;
		public string deviceModel;
		public string telecom;
		public string clientIP;
		public string countryCode;
		public int osNo;
		public string protocolVersion;
		public string deviceIdentifier;
		public string gameUUID;
		public string reserved;
		public ToastLoginReqBiData()
		{
			bSubMessageFlag = false;
		}
		public override void Save(BinaryWriter stream)
		{
			if( bSubMessageFlag == false )
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}
			// Each string goes out as a 4-byte big-endian byte count followed by its UTF-8 bytes.
			// Null and empty strings both write a count of 0.
			Serializer.SaveString(stream, this.gameClientVersion, "utf-8");
			Serializer.SaveString(stream, this.marketCode, "utf-8");
			Serializer.SaveString(stream, this.hspVersion, "utf-8");
			Serializer.SaveString(stream, this.networkingType, "utf-8");
			Serializer.SaveString(stream, this.deviceOS, "utf-8");
			Serializer.SaveString(stream, this.deviceModel, "utf-8");
			Serializer.SaveString(stream, this.telecom, "utf-8");
			Serializer.SaveString(stream, this.clientIP, "utf-8");
			Serializer.SaveString(stream, this.countryCode, "utf-8");
			// osNo is the only non-string field: a 4-byte big-endian int between countryCode and
			// protocolVersion.
			Serializer.SaveInt(stream, this.osNo);
			Serializer.SaveString(stream, this.protocolVersion, "utf-8");
			Serializer.SaveString(stream, this.deviceIdentifier, "utf-8");
			Serializer.SaveString(stream, this.gameUUID, "utf-8");
			Serializer.SaveString(stream, this.reserved, "utf-8");
		}
		public override void Load(BinaryReader stream)
		{
			if( bSubMessageFlag == false )
			{
				// On a mismatch the method throws before any field is assigned, so the object's
				// fields keep their earlier values.
				int MsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if( nMsgID != MsgID )
				{
					throw new XDRException("ToastLoginReqBiData.Load() - Invalid message identifier");
				}
			}
			// A field saved as null or empty reads back as null, because LoadString returns null
			// for a count of 0.
			this.gameClientVersion = Serializer.LoadString(stream, "utf-8");
			this.marketCode = Serializer.LoadString(stream, "utf-8");
			this.hspVersion = Serializer.LoadString(stream, "utf-8");
			this.networkingType = Serializer.LoadString(stream, "utf-8");
			this.deviceOS = Serializer.LoadString(stream, "utf-8");
			this.deviceModel = Serializer.LoadString(stream, "utf-8");
			this.telecom = Serializer.LoadString(stream, "utf-8");
			this.clientIP = Serializer.LoadString(stream, "utf-8");
			this.countryCode = Serializer.LoadString(stream, "utf-8");
			this.osNo = Serializer.LoadInt(stream);
			this.protocolVersion = Serializer.LoadString(stream, "utf-8");
			this.deviceIdentifier = Serializer.LoadString(stream, "utf-8");
			this.gameUUID = Serializer.LoadString(stream, "utf-8");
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
