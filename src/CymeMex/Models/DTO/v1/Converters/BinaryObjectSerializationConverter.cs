/*
 * Stores any [Serializable] object inside JSON as a small wrapper object holding a version number,
 * a format number and the binary-serialized bytes as Base64 text. Writing always uses the current
 * version and preferred format; reading collects the wrapper's flat properties and dispatches on
 * the stored format. The byte conversion is done by SearchFirstBinarySerializationHelper, whose
 * binder limits which types can be rebuilt.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using LitJson;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1.Converters.BinarySerialization;

namespace CymeMex.Models.DTO.v1.Converters
{
    public class BinaryObjectSerializationConverter : JsonConverter
    {
        private static string DATA_PROPERTY_NAME = "d";
        private static string VERSION_PROPERTY_NAME = "v";
        private static string FORMAT_PROPERTY_NAME = "f";
        
        /// <summary>
        /// First and Current share the value 1, so the written version equals the first version.
        /// </summary>
        private enum Version
        {
            First = 1,
            Current = 1,
        }
        
        /// <summary>
        /// Preferred is an alias of BinaryBase64 (both 1); the compressed format is declared but
        /// throws in either direction.
        /// </summary>
        private enum Format
        {
            BinaryBase64 = 1,
            BinaryCompressedBase64 = 2,
            Preferred = 1
        }

        public override bool CanConvert(Type objectType)
        {
            // Accepts only types marked [Serializable], which BinaryFormatter needs.
            return objectType.GetCustomAttributes(typeof(SerializableAttribute), true).Length >= 1;
        }

        public override TValue ConvertFromJsonToObject<TValue>(JsonReader reader)
        {
            Dictionary<string, object> store = new Dictionary<string, object>();
            string currentProperty = null;
            while (true)
            {
                // Reads flat name/value token pairs until the wrapper's closing brace; nested
                // objects or arrays inside it are not expected.
                reader.Read();
                if (reader.Token == JsonToken.ObjectEnd)
                {
                    break;
                }
                if (currentProperty == null)
                {
                    currentProperty = (string)reader.Value;
                }
                else
                {
                    store.Add(currentProperty, reader.Value);
                    currentProperty = null;
                }
            }
            // All three keys must be present, or the dictionary lookup throws; v and f must be
            // ints and d a string.
            return (TValue)StringToObject(
                (Version)(int)(store[VERSION_PROPERTY_NAME]),
                (Format)(int)(store[FORMAT_PROPERTY_NAME]),
                (string)(store[DATA_PROPERTY_NAME])
            );
        }

        public override void WriteFromObjectToJson<TValue>(TValue value, JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WritePropertyName(VERSION_PROPERTY_NAME);
            writer.Write((int)Version.Current);
            writer.WritePropertyName(FORMAT_PROPERTY_NAME);
            writer.Write((int)Format.Preferred);
            writer.WritePropertyName(DATA_PROPERTY_NAME);
            // The result is {"v":1,"f":1,"d":"<Base64 of the binary bytes>"}.
            writer.Write(ObjectToStrinng(Version.Current, Format.Preferred, value));
            writer.WriteObjectEnd();
        }

        private string ObjectToStrinng(Version version, Format format, Object value)
        {
            switch (format)
            {
                case Format.BinaryBase64:
                    return Convert.ToBase64String(SearchFirstBinarySerializationHelper.SerializeInMemory(value));
                case Format.BinaryCompressedBase64:
                    throw new NotImplementedException("The compressed format has not yet been implemented.");
            }
            // Format values outside the enum fall through to null.
            return null;
        }

        private Object StringToObject(Version version, Format format, string value)
        {
            switch (format)
            {
                case Format.BinaryBase64:
                    return SearchFirstBinarySerializationHelper.Deserialize(Convert.FromBase64String(value), true);
                case Format.BinaryCompressedBase64:
                    throw new NotImplementedException("The compressed format has not yet been implemented.");
            }
            return null;
        }
    }
}
