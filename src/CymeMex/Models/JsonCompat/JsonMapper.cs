/*
 * Turns objects into JSON and back by walking LitJson's tokens recursively. WriteValue picks the
 * JSON form from each value's runtime type. ReadValue and ReadCurrent look at the first token and
 * hand off to ReadObject, ReadArray or ConvertPrimitive. Both directions share a per-type member
 * table, which FindMembers builds once and membersByType caches. A member that carries a converter
 * is passed to that converter's generic method through reflection instead.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;

namespace CymeMex.Models.JsonCompat
{
	/// <summary>
	/// Maps objects to JSON and back over LitJson's reader and writer, honouring the attributes of
	/// this namespace: only members marked [JsonProperty] (of the type, its base classes and its
	/// interfaces) travel, under their PropertyName, and a [JsonConverter] on a member reads and
	/// writes that member's value. Enums travel as numbers and dates as ISO 8601 text.
	/// </summary>
	public static class JsonMapper
	{
		/// <summary>
		/// One serialized member. Set is null for readonly fields and for properties without a
		/// setter, so reading still consumes that member's value but does not assign it.
		/// </summary>
		private class Member
		{
			public string Name;
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
			public JsonConverter Converter;
			public bool IgnoreNull;
		}

		/// <summary>
		/// Keyed by the runtime type when writing and by the declared type when reading. GetOrAdd
		/// keeps one table per type even if FindMembers runs twice at once.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, Dictionary<string, Member>> membersByType = new ConcurrentDictionary<Type, Dictionary<string, Member>>();

		public static string ToJson(object obj)
		{
			JsonWriter writer = new JsonWriter();
			ToJson(obj, writer);
			return writer.ToString();
		}

		public static void ToJson(object obj, JsonWriter writer)
		{
			WriteValue(obj, writer);
		}

		public static T ToObject<T>(string json)
		{
			return (T)ReadValue(typeof(T), new JsonReader(json));
		}

		private static void WriteValue(object obj, JsonWriter writer)
		{
			if (obj == null) {
				writer.Write((string)null);
			} else if (obj is JsonData) {
				((JsonData)obj).ToJson(writer);
			} else if (obj is string) {
				writer.Write((string)obj);
			} else if (obj is bool) {
				writer.Write((bool)obj);
			} else if (obj is Enum || obj is long) {
				// Enums are written as their number, so an enum member holding the value 3 is
				// written as 3.
				writer.Write(Convert.ToInt64(obj));
			} else if (obj is int || obj is short || obj is byte) {
				writer.Write(Convert.ToInt32(obj));
			} else if (obj is double || obj is float || obj is decimal) {
				writer.Write(Convert.ToDouble(obj));
			} else if (obj is DateTime) {
				// The round-trip "o" format keeps the DateTime's Kind, which the RoundtripKind
				// parse in ConvertPrimitive restores.
				writer.Write(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture));
			} else if (obj is IEnumerable) {
				writer.WriteArrayStart();
				foreach (object item in (IEnumerable)obj) {
					WriteValue(item, writer);
				}
				writer.WriteArrayEnd();
			} else {
				writer.WriteObjectStart();
				foreach (Member member in MembersOf(obj.GetType()).Values) {
					object value = member.Get(obj);
					// With NullValueHandling.Ignore a null member is left out entirely; otherwise
					// it is written as JSON null.
					if (value == null && member.IgnoreNull) {
						continue;
					}
					writer.WritePropertyName(member.Name);
					// Converters only see non-null values. The generic method is closed over the
					// member's declared type, and DoNotWrapExceptions lets the converter's own
					// exception reach the caller without a TargetInvocationException around it.
					if (member.Converter != null && value != null) {
						member.Converter.GetType().GetMethod("WriteFromObjectToJson").MakeGenericMethod(member.Type)
							.Invoke(member.Converter, BindingFlags.DoNotWrapExceptions, null, new object[] { value, writer }, null);
					} else {
						WriteValue(value, writer);
					}
				}
				writer.WriteObjectEnd();
			}
		}

		private static object ReadValue(Type type, JsonReader reader)
		{
			// LitJson's own mapper reads the whole next value for JsonData, so no token is read
			// here first.
			if (type == typeof(JsonData)) {
				return LitJson.JsonMapper.ToObject(reader);
			}
			reader.Read();
			return ReadCurrent(type, reader);
		}

		/// <summary>
		/// Reads the value whose first token the reader has just read.
		/// </summary>
		private static object ReadCurrent(Type type, JsonReader reader)
		{
			switch (reader.Token) {
			case JsonToken.Null:
				// Null read into a value type gives its default, so null for an int member becomes
				// 0.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			case JsonToken.ObjectStart:
				return ReadObject(type, reader);
			case JsonToken.ArrayStart:
				return ReadArray(type, reader);
			default:
				return ConvertPrimitive(reader.Value, type);
			}
		}

		private static object ReadObject(Type type, JsonReader reader)
		{
			// Abstract and interface targets cannot be created, so obj stays null. The empty table
			// then skips every property and the whole object reads as null. The true argument
			// allows a non-public parameterless constructor.
			object obj = type.IsAbstract || type.IsInterface ? null : Activator.CreateInstance(type, true);
			Dictionary<string, Member> members = obj == null ? new Dictionary<string, Member>() : MembersOf(type);
			while (true) {
				reader.Read();
				if (reader.Token == JsonToken.ObjectEnd) {
					return obj;
				}
				Member member;
				// After Read the token is a property name and Value holds that name; unknown names
				// have their value skipped.
				if (!members.TryGetValue((string)reader.Value, out member)) {
					SkipValue(reader);
				} else if (member.Converter != null) {
					// The reader is still on the property name here, so the converter must read
					// the value itself.
					object value = member.Converter.GetType().GetMethod("ConvertFromJsonToObject").MakeGenericMethod(member.Type)
						.Invoke(member.Converter, BindingFlags.DoNotWrapExceptions, null, new object[] { reader }, null);
					if (member.Set != null) {
						member.Set(obj, value);
					}
				} else {
					object value = ReadValue(member.Type, reader);
					if (member.Set != null) {
						member.Set(obj, value);
					}
				}
			}
		}

		private static object ReadArray(Type type, JsonReader reader)
		{
			Type elementType = type.IsArray ? type.GetElementType() : ElementType(type);
			// Arrays, interfaces and abstract types are filled into a List of the element type.
			// Any other type is created directly and must implement IList.
			IList list = type.IsArray || type.IsInterface || type.IsAbstract
				? (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType))
				: (IList)Activator.CreateInstance(type, true);
			while (true) {
				reader.Read();
				if (reader.Token == JsonToken.ArrayEnd) {
					break;
				}
				list.Add(ReadCurrent(elementType, reader));
			}
			// For example, [1,2,3] read as int[] fills a List of three ints and then copies them
			// into an int[3].
			if (type.IsArray) {
				Array array = Array.CreateInstance(elementType, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			return list;
		}

		private static Type ElementType(Type type)
		{
			foreach (Type candidate in type.GetInterfaces()) {
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IEnumerable<>)) {
					return candidate.GetGenericArguments()[0];
				}
			}
			// Non-generic collections read their items as plain objects.
			return typeof(object);
		}

		private static void SkipValue(JsonReader reader)
		{
			// A scalar takes one read and leaves depth at 0. A nested object raises depth on
			// ObjectStart and stops on the ObjectEnd that returns it to 0.
			int depth = 0;
			do {
				reader.Read();
				if (reader.Token == JsonToken.ObjectStart || reader.Token == JsonToken.ArrayStart) {
					depth++;
				} else if (reader.Token == JsonToken.ObjectEnd || reader.Token == JsonToken.ArrayEnd) {
					depth--;
				}
			} while (depth > 0);
		}

		private static object ConvertPrimitive(object value, Type type)
		{
			// Nullable targets are unwrapped, so an int? member converts as int.
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			// For example, LitJson yields an int 5 for a long member, and ChangeType turns it into
			// the long 5. Enums accept a name or a number.
			if (target == typeof(object) || target.IsInstanceOfType(value)) {
				return value;
			}
			if (target.IsEnum) {
				return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, Convert.ToInt64(value));
			}
			if (target == typeof(DateTime)) {
				return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		private static Dictionary<string, Member> MembersOf(Type type)
		{
			return membersByType.GetOrAdd(type, FindMembers);
		}

		private static Dictionary<string, Member> FindMembers(Type type)
		{
			Dictionary<string, Member> members = new Dictionary<string, Member>();
			List<Type> chain = new List<Type>();
			// The chain runs base class first, and members are stored by name, so a derived member
			// with the same JSON name replaces the base one.
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				chain.Insert(0, t);
			}
			const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in chain) {
				foreach (FieldInfo field in t.GetFields(declared)) {
					AddMember(members, field, field.FieldType, field.GetValue, field.IsInitOnly ? null : (Action<object, object>)field.SetValue);
				}
				foreach (PropertyInfo property in t.GetProperties(declared)) {
					AddMember(members, property, property.PropertyType, property.GetValue, property.CanWrite ? (Action<object, object>)property.SetValue : null);
				}
			}
			// Interface properties are added last and so win on a name clash. Their accessors come
			// from the type's public property of the same name, falling back to the interface
			// property for explicit implementations.
			foreach (Type face in type.GetInterfaces()) {
				foreach (PropertyInfo property in face.GetProperties()) {
					PropertyInfo implementation = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public) ?? property;
					AddMember(members, property, property.PropertyType, implementation.GetValue, implementation.CanWrite ? (Action<object, object>)implementation.SetValue : null);
				}
			}
			return members;
		}

		private static void AddMember(Dictionary<string, Member> members, MemberInfo info, Type type, Func<object, object> get, Action<object, object> set)
		{
			// Members without [JsonProperty] never travel. Each converter is created once per
			// member, needs a parameterless constructor, and is cached with the table.
			JsonPropertyAttribute property = info.GetCustomAttribute<JsonPropertyAttribute>();
			if (property == null) {
				return;
			}
			JsonConverterAttribute converter = info.GetCustomAttribute<JsonConverterAttribute>();
			string name = property.PropertyName ?? info.Name;
			members[name] = new Member {
				Name = name,
				Type = type,
				Get = get,
				Set = set,
				Converter = converter == null ? null : (JsonConverter)Activator.CreateInstance(converter.ConverterType),
				IgnoreNull = property.NullValueHandling == NullValueHandling.Ignore
			};
		}
	}
}
