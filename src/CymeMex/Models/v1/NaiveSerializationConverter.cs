/*
 * Reads and writes the archive's Dictionary<string, object> data as JSON through LitJson. JSON
 * objects map to Dictionary<string, object>, arrays to List<object>, and scalars to the values the
 * reader reports. Reading works recursively on the reader's current token: each Read method starts
 * on its first token and returns on its last, so the caller's next Read moves past it. Writing
 * mirrors this, walking lists and dictionaries depth first.
 */
using System;
using System.Collections.Generic;
using LitJson;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.v1
{
    public class NaiveSerializationConverter : JsonConverter
    {
        public NaiveSerializationConverter() { }

        /// <summary>
        /// Only the exact Dictionary&lt;string, object&gt; type qualifies; subclasses and other
        /// dictionary types are rejected.
        /// </summary>
        public override bool CanConvert(System.Type objectType)
        {
            return objectType == typeof(Dictionary<string, object>);
        }

        public override TValue ConvertFromJsonToObject<TValue>(JsonReader reader)
        {
            // The first Read moves onto the top-level token. Anything but an object returns
            // default(TValue), which is null for the dictionary type.
            reader.Read();

            if (reader.Token != JsonToken.ObjectStart) {
                return default(TValue);
            }

            return (TValue)ReadObject(reader);
        }

        /// <summary>
        /// Dispatches on the current token without reading further. Scalars return at once, while
        /// containers consume tokens up to their closing token.
        /// </summary>
        private object ReadObject(JsonReader reader)
        {
            bool isPrimitive = reader.Token == JsonToken.Boolean ||
                                reader.Token == JsonToken.Int ||
                                reader.Token == JsonToken.Long ||
                                reader.Token == JsonToken.Double ||
                                reader.Token == JsonToken.String ||
                                reader.Token == JsonToken.Null;

            if (isPrimitive)
            {
                return reader.Value;
            }
            else if (reader.Token == JsonToken.ArrayStart)
            {
                return ReadList(reader);
            }
            else if (reader.Token == JsonToken.ObjectStart)
            {
                return ReadDictionary(reader);
            }
            else
            {
                throw new Exception("Unexpected token found " + reader.Token);
            }
        }

        private object ReadList(JsonReader reader)
        {
            if (reader.Token != JsonToken.ArrayStart) {
                throw new Exception("Unexpected token found " + reader.Token);
            }

            List<object> list = new List<object>();

            // Each Read lands on the next element's first token or on ArrayEnd. For example,
            // [1,[2]] reads Int 1, then a nested ReadList consumes [2] up to its ArrayEnd, and the
            // outer ArrayEnd ends the loop.
            while(true) {
                reader.Read();
                if (reader.Token == JsonToken.ArrayEnd) {
                    break;
                }

                list.Add(ReadObject(reader));
            }

            return list;
        }

        private object ReadDictionary(JsonReader reader)
        {
            if (reader.Token != JsonToken.ObjectStart) {
                throw new Exception("Unexpected token found " + reader.Token);
            }

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            while (true) {
                reader.Read();
                if (reader.Token == JsonToken.ObjectEnd) {
                    break;
                }

                // The token after ObjectStart or after a finished value is a property name whose
                // Value is the key; the second Read moves onto the value. A repeated key keeps its
                // last value.
                string key = (string)reader.Value;

                reader.Read();
                object obj = ReadObject(reader);

                dictionary[key] = obj;
            }

            return dictionary;
        }

        /// <summary>
        /// The archive data arrives here as a Dictionary&lt;string, object&gt; and is written
        /// recursively.
        /// </summary>
        public override void WriteFromObjectToJson<TValue>(TValue obj, JsonWriter writer)
        {
            WriteObject(obj, writer);
        }

        /// <summary>
        /// Floats are written as doubles. Values of other types write nothing at
        /// all, which can leave a property without a value.
        /// </summary>
        private void WriteObject(object obj, JsonWriter writer)
        {
            if (obj is bool) {
                writer.Write((bool)obj);
            } else if (obj is int) {
                writer.Write((int)obj);
            } else if (obj is long) {
                writer.Write((long)obj);
            } else if (obj is float) {
                writer.Write((double)(float)obj);
            } else if (obj is double) {
                writer.Write((double)obj);
            } else if (obj is string || obj == null) {
                writer.Write((string)obj);
            } else if (obj is List<object>) {
                WriteList((List<object>)obj, writer);
            } else if (obj is Dictionary<string, object>) {
                WriteDictionary((Dictionary<string, object>)obj, writer);
            }
        }

        private void WriteList(List<object> list, JsonWriter writer)
        {
            writer.WriteArrayStart();
            foreach (object obj in list) {
                WriteObject(obj, writer);
            }
            writer.WriteArrayEnd();
        }

        private void WriteDictionary(Dictionary<string, object> dictionary, JsonWriter writer)
        {
            writer.WriteObjectStart();
            // Properties are written in the dictionary's enumeration order.
            foreach (KeyValuePair<string, object> pair in dictionary) {
                writer.WritePropertyName(pair.Key);
                WriteObject(pair.Value, writer);
            }
            writer.WriteObjectEnd();
        }
    }
}
