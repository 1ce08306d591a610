/*
 * Static helpers that turn primitives, strings and nested messages into a big-endian binary stream
 * and back. Save and Load methods come in matching pairs, and a message stays readable only if
 * both sides call them in the same order. Multi-byte integers pass through IPAddress byte-order
 * conversion. Strings are length-prefixed byte runs. Nested messages are written with their
 * identifier suppressed.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

namespace CaldaNix.Internal.XDR.Translator
{
	public sealed class Serializer
	{
		/// <summary>
		/// Booleans and signed bytes take a single byte each, so no byte-order conversion applies.
		/// </summary>
		public static void SaveBoolean(BinaryWriter stream, Boolean b)
		{
			stream.Write(b);
		}
		public static Boolean LoadBoolean(BinaryReader stream)
		{
			return stream.ReadBoolean();
		}
		public static void SaveSByte(BinaryWriter stream, SByte b)
		{
			stream.Write(b);
		}
		public static SByte LoadSByte(BinaryReader stream)
		{
			return stream.ReadSByte();
		}
		/// <summary>
		/// Each integer is converted to network order before it is written and converted back after
		/// it is read, so SaveX and LoadX of the same width round-trip.
		/// </summary>
		public static void SaveShort(BinaryWriter stream, Int16 s)
		{
			stream.Write(System.Net.IPAddress.HostToNetworkOrder(s));
		}
		public static Int16 LoadShort(BinaryReader stream)
		{
			return System.Net.IPAddress.NetworkToHostOrder(stream.ReadInt16());
		}
		public static void SaveInt(BinaryWriter stream, Int32 n)
		{
			stream.Write(System.Net.IPAddress.HostToNetworkOrder(n));
		}
		public static Int32 LoadInt(BinaryReader stream)
		{
			return System.Net.IPAddress.NetworkToHostOrder(stream.ReadInt32());
		}
		public static void SaveLong(BinaryWriter stream, Int64 l)
		{
			stream.Write(System.Net.IPAddress.HostToNetworkOrder(l));
		}
		public static Int64 LoadLong(BinaryReader stream)
		{
			return System.Net.IPAddress.NetworkToHostOrder(stream.ReadInt64());
		}
		public static void SaveString(BinaryWriter stream, String strValue, String encodingType)
		{
			if( strValue == null || strValue.Length == 0 )
			{
				// The literal 0 is an int, so this writes four zero bytes. That reads back as
				// length 0 in either byte order, and LoadString then returns null.
				stream.Write(0);
			}
			else
			{
				// An empty encoding name falls back to Encoding.Default on both save and load; the
				// message classes pass "utf-8".
				if( encodingType.Length == 0 )
				{
					stream.Write(System.Net.IPAddress.HostToNetworkOrder(System.Text.Encoding.Default.GetBytes(strValue).Length));
					stream.Write(System.Text.Encoding.Default.GetBytes(strValue));
				}
				else
				{
					// The prefix counts encoded bytes, not characters. For example, "é" in UTF-8
					// writes a length of 2 followed by 2 bytes.
					stream.Write(System.Net.IPAddress.HostToNetworkOrder(System.Text.Encoding.GetEncoding(encodingType).GetBytes(strValue).Length));
					stream.Write(System.Text.Encoding.GetEncoding(encodingType).GetBytes(strValue));
				}
			}
		}
		public static String LoadString(BinaryReader stream, String encodingType)
		{
			// A length of 0 or less returns null without reading more. ReadBytes can return fewer
			// bytes than nSize if the stream ends early.
			int nSize = System.Net.IPAddress.NetworkToHostOrder(stream.ReadInt32());
			if( nSize > 0 )
			{
				byte[] bytes = stream.ReadBytes(nSize);
				if( encodingType.Length == 0 )
				{
					return System.Text.Encoding.Default.GetString(bytes);
				}
				else
				{
					return System.Text.Encoding.GetEncoding(encodingType).GetString(bytes);
				}
			}
			return null;
		}
		public static void SaveMessage(BinaryWriter stream, IMessage Message)
		{
			// Saves the caller's flag and sets it to true so the nested body has no identifier.
			// The finally block restores the flag even if Save throws.
			bool subMessageFlag = Message.GetSubMessageFlag();
			Message.SetSubMessageFlag(true);
			try
			{
				Message.Save(stream);
			}
			finally
			{
				Message.SetSubMessageFlag(subMessageFlag);
			}
		}
		public static void LoadMessage(BinaryReader stream, IMessage Message)
		{
			// Same pattern as SaveMessage: the nested body is read without an identifier check,
			// and the flag is restored afterwards.
			bool subMessageFlag = Message.GetSubMessageFlag();
			Message.SetSubMessageFlag(true);
			try
			{
				Message.Load(stream);
			}
			finally
			{
				Message.SetSubMessageFlag(subMessageFlag);
			}
		}
	}
}
