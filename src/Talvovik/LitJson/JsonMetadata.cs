/*
 * Internal metadata structs for reflected members, arrays and objects, plus the delegate
 * signatures for custom export to a JsonWriter and custom import from an input object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

namespace Talvovik.LitJson
{
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}

	internal struct ArrayMetadata
	{
		private Type element_type;
		private bool is_array;
		private bool is_list;
	}

	internal struct ObjectMetadata
	{
		private Type element_type;
		private bool is_dictionary;
		private IDictionary<string, PropertyMetadata> properties;
	}

	/// <summary>
	/// An exporter writes obj to the writer; an importer turns one input object into another.
	/// </summary>
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	internal delegate object ImporterFunc(object input);
}
