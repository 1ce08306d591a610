/*
 * Declares the JSON value kinds and the IJsonWrapper contract: one node that can hold a scalar, an
 * array or an object, be typed and assigned through Set methods, and write itself out as JSON.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using LitJson;

namespace Talvovik.LitJson
{
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	/// <summary>
	/// Implementing both IList and IOrderedDictionary lets the same node be indexed by position as
	/// an array or by key as an object.
	/// </summary>
	public interface IJsonWrapper : IList, IOrderedDictionary
	{
		bool IsArray {get;}
		bool IsBoolean {get;}
		bool IsDouble {get;}
		bool IsInt {get;}
		bool IsLong {get;}
		bool IsObject {get;}
		bool IsString {get;}

		bool GetBoolean();
		double GetDouble();
		int GetInt();
		long GetLong();
		string GetString();

		void SetBoolean(bool val);
		void SetDouble(double val);
		void SetInt(int val);
		void SetJsonType(JsonType type);
		void SetLong(long val);
		void SetString(string val);

		string ToJson();
		void ToJson(JsonWriter writer);
	}

	/// <summary>
	/// Factory that returns a fresh wrapper node.
	/// </summary>
	public delegate IJsonWrapper WrapperFactory();
}
