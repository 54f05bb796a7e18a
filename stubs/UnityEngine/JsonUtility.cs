// Stand-in for the Unity engine (not the engine itself): JsonUtility, which turns an object's serialized fields into JSON and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	// Like Unity's serializer: public and [SerializeField] fields only (never properties), in declaration
	// order with the base class first; nested [Serializable] classes and structs as objects,
	// List<T> and arrays as arrays, enums as numbers, floats with a decimal point.
	public static class JsonUtility
	{
		static readonly JsonWriterOptions writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string ToJson(object obj)
		{
			// Like Unity, a null object gives an empty string, but Unity throws an
			// ArgumentException for an engine object that is not a MonoBehaviour or
			// ScriptableObject, while this stub has no such check and writes that object's
			// serialized fields.
			if (obj == null)
				return "";
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, writerOptions))
					WriteObject(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			JsonObject node = JsonNode.Parse(json) as JsonObject;
			if (node == null)
				throw new ArgumentException("JSON must represent an object type.");
			return (T)ReadObject(node, typeof(T), null);
		}

		// The fields Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].
		static List<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				chain.Insert(0, t);
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
						fields.Add(f);
			return fields;
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				return true;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			return IsComposite(type);
		}

		// A nested class or struct written as an object: [Serializable] ones and the engine's
		// own value types such as Vector2.
		static bool IsComposite(Type type)
		{
			if (type.IsGenericType || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
				return false;
			return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
		}

		static object NewInstance(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.FieldType, f.GetValue(obj));
			}
			writer.WriteEndObject();
		}

		// Null strings, lists and nested objects are written empty, as Unity does.
		static void WriteValue(Utf8JsonWriter writer, Type type, object value)
		{
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float))
				writer.WriteRawValue(FormatReal(((float)value).ToString("R", CultureInfo.InvariantCulture)), true);
			else if (type == typeof(double))
				writer.WriteRawValue(FormatReal(((double)value).ToString("R", CultureInfo.InvariantCulture)), true);
			else if (type.IsEnum)
				writer.WriteRawValue(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture), true);
			else if (type.IsPrimitive)
				writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture), true);
			else if (type.IsArray || type.IsGenericType)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null)
					foreach (object item in (IEnumerable)value)
						WriteValue(writer, element, item);
				writer.WriteEndArray();
			}
			else
				WriteObject(writer, value ?? NewInstance(type));
		}

		static string FormatReal(string s)
		{
			if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && char.IsDigit(s[s.Length - 1]))
				s += ".0";
			return s;
		}

		// Fields missing from the JSON keep the values the constructor gave them.
		static object ReadObject(JsonObject node, Type type, object target)
		{
			object obj = target ?? NewInstance(type);
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (node.TryGetPropertyValue(f.Name, out JsonNode value) && value != null)
					f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
			}
			return obj;
		}

		static object ReadValue(JsonNode node, Type type, object current)
		{
			if (type == typeof(string))
				return node is JsonValue ? node.ToString() : current;
			if (type.IsArray || type.IsGenericType)
			{
				if (!(node is JsonArray array))
					return current;
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < array.Count; i++)
				{
					object item = array[i] == null ? DefaultOf(element) : ReadValue(array[i], element, DefaultOf(element));
					if (type.IsArray)
						items[i] = item;
					else
						items.Add(item);
				}
				return items;
			}
			if (type.IsPrimitive || type.IsEnum)
			{
				if (!(node is JsonValue value))
					return current;
				JsonElement e = value.GetValue<JsonElement>();
				if (type == typeof(bool))
					return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : current;
				if (e.ValueKind != JsonValueKind.Number)
					return current;
				if (type == typeof(float))
					return (float)e.GetDouble();
				if (type == typeof(double))
					return e.GetDouble();
				long whole = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
				if (type.IsEnum)
					return Enum.ToObject(type, whole);
				return Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
			}
			if (node is JsonObject obj)
				return ReadObject(obj, type, type.IsValueType ? current : null);
			return current;
		}

		static object DefaultOf(Type type)
		{
			if (type == typeof(string))
				return "";
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
