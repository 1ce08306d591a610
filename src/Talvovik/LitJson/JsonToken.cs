/*
 * Enumerations for reader output tokens, internal parser grammar symbols and parse conditions.
 */
using System;

namespace Talvovik.LitJson
{
	public enum JsonToken
	{
		None,

		ObjectStart,
		PropertyName,
		ObjectEnd,

		ArrayStart,
		ArrayEnd,

		Int,
		Long,
		Double,

		String,

		Boolean,
		Null
	}

	internal enum ParserToken
	{
		/// <summary>
		/// Values start at 65536, above the largest 16-bit char value of 65535, so they cannot
		/// coincide with a character code stored in the same int.
		/// </summary>
		None = 65536,
		Number,
		True,
		False,
		Null,
		CharSeq,
		Char,

		Text,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,

		End,
		Epsilon
	}

	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
