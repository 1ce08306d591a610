/*
 * Reads and writes the detailed-profile reply as a binary message. After an optional 32-bit
 * identifier, the wire order is header, profile, the scalar fields, phoneNo, three counted lists
 * and finally gameUserData. This order differs from the order in which the fields are declared.
 * Save and Load walk it step by step, so adding or moving a field means changing both at the same
 * point.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using CaldaNix.Internal.XDR;
using CaldaNix.Internal.XDR.Translator;

namespace CaldaNix.Internal.Protocol
{
	public sealed class AnsGetProfileDetail : IMessage
	{
		public const int nMsgID = 140591610;
		private bool bSubMessageFlag;
		/// <summary>
		/// Nested messages and lists are created up front so that Load can fill them in place.
		/// </summary>
		public AnsHeader header = new AnsHeader();
		public Profile profile = new Profile();
		public List<IdpInfo> idpInfoList = new List<IdpInfo>();
		public List<PunishInfo> punishInfoList = new List<PunishInfo>();
		public bool nicknameChanged;
		public string todayWord;
		public bool exposeGender;
		public string gender;
		public bool exposeAge;
		public sbyte age;
		public int adminGameNo;
		public List<int> playedGameNoList = new List<int>();
		public string phoneNo;
		public string gameUserData;
		
		
		public AnsGetProfileDetail()
		{
			this.bSubMessageFlag = false;
		}
		
		public override void Save(BinaryWriter stream)
		{
			if (bSubMessageFlag == false)
			{
				stream.Write(IPAddress.HostToNetworkOrder(nMsgID));
			}
			Serializer.SaveMessage(stream, this.header);
			Serializer.SaveMessage(stream, this.profile);
			Serializer.SaveBoolean(stream, this.nicknameChanged);
			Serializer.SaveString(stream, this.todayWord, @"utf-8");
			Serializer.SaveBoolean(stream, this.exposeGender);
			Serializer.SaveString(stream, this.gender, @"utf-8");
			Serializer.SaveBoolean(stream, this.exposeAge);
			Serializer.SaveSByte(stream, this.age);
			Serializer.SaveInt(stream, this.adminGameNo);
			Serializer.SaveString(stream, this.phoneNo, @"utf-8");
			// Each list is a 32-bit count in network byte order followed by its items; two IdpInfo
			// entries give count 2 and then two nested messages.
			stream.Write(IPAddress.HostToNetworkOrder(this.idpInfoList.Count));
			foreach (IMessage item_idpInfoList in this.idpInfoList)
			{
				Serializer.SaveMessage(stream, item_idpInfoList);
			}
			stream.Write(IPAddress.HostToNetworkOrder(this.punishInfoList.Count));
			foreach (IMessage item_punishInfoList in this.punishInfoList)
			{
				Serializer.SaveMessage(stream, item_punishInfoList);
			}
			stream.Write(IPAddress.HostToNetworkOrder(this.playedGameNoList.Count));
			foreach (int item_playedGameNoList in this.playedGameNoList)
			{
				Serializer.SaveInt(stream, item_playedGameNoList);
			}
			Serializer.SaveString(stream, this.gameUserData, @"utf-8");
		}
		
		public override void Load(BinaryReader stream)
		{
			if (bSubMessageFlag == false)
			{
				// Without the sub-message flag the first four bytes must be this message's
				// identifier; any other value throws XDRException.
				int nMsgID = IPAddress.NetworkToHostOrder(stream.ReadInt32());
				if (AnsGetProfileDetail.nMsgID != nMsgID)
				{
					throw new XDRException("AnsGetProfileDetail.Load() - Invalid message identifier");
				}
			}
			Serializer.LoadMessage(stream, this.header);
			Serializer.LoadMessage(stream, this.profile);
			this.nicknameChanged = Serializer.LoadBoolean(stream);
			this.todayWord = Serializer.LoadString(stream, @"utf-8");
			this.exposeGender = Serializer.LoadBoolean(stream);
			this.gender = Serializer.LoadString(stream, @"utf-8");
			this.exposeAge = Serializer.LoadBoolean(stream);
			this.age = Serializer.LoadSByte(stream);
			this.adminGameNo = Serializer.LoadInt(stream);
			this.phoneNo = Serializer.LoadString(stream, @"utf-8");
			// Each list is cleared before refilling, so loading twice into one instance does not
			// append duplicates. A count of zero or less reads no items.
			int cntidpInfoList = IPAddress.NetworkToHostOrder(stream.ReadInt32());
			this.idpInfoList.Clear();
			for (int i = 0; i < cntidpInfoList; i++)
			{
				// Each item is a new instance filled by LoadMessage, so no two items share state.
				IdpInfo item_idpInfoList = new IdpInfo();
				Serializer.LoadMessage(stream, item_idpInfoList);
				this.idpInfoList.Add(item_idpInfoList);
			}
			int cntpunishInfoList = IPAddress.NetworkToHostOrder(stream.ReadInt32());
			this.punishInfoList.Clear();
			for (int i = 0; i < cntpunishInfoList; i++)
			{
				PunishInfo item_punishInfoList = new PunishInfo();
				Serializer.LoadMessage(stream, item_punishInfoList);
				this.punishInfoList.Add(item_punishInfoList);
			}
			int cntplayedGameNoList = IPAddress.NetworkToHostOrder(stream.ReadInt32());
			this.playedGameNoList.Clear();
			for (int i = 0; i < cntplayedGameNoList; i++)
			{
				int item_playedGameNoList = Serializer.LoadInt(stream);
				this.playedGameNoList.Add(item_playedGameNoList);
			}
			// gameUserData is declared right after phoneNo but comes last on the wire, after
			// playedGameNoList.
			this.gameUserData = Serializer.LoadString(stream, @"utf-8");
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
