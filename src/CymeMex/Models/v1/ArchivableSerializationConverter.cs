/*
 * Converts any IModelArchivable to and from a small JSON envelope that holds a version number, a
 * format number and a data string. To write, it archives the object into a ModelArchive, encodes
 * that archive as a string in the preferred format and writes the three properties. To read, it
 * collects the envelope's properties into a dictionary, decodes the data string back into a
 * ModelArchive using the stated version and format, and unarchives it. Subclasses reuse the same
 * envelope and the two string helpers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CymeMex.Models.DTO.v1.Converters.BinarySerialization;

using LitJson;

using Enum = System.Enum;

namespace CymeMex.Models.v1 {
	public class ArchivableSerializationConverter : JsonCompat.JsonConverter {
		public ArchivableSerializationConverter() { }
	
		/// <summary>
		/// These numbers are written into the envelope, so existing members must keep their values;
		/// Preferred picks the format used for every write.
		/// </summary>
		protected enum Format {
			BinaryBase64 = 1,
			BinaryCompressedBase64 = 2,
			ModelArchiveJSON = 3,
				
			Preferred = ModelArchiveJSON
		}

		protected enum Version {
			First = 1,
				
			Current = First
		}
		
		/// <summary>
		/// Short keys of the envelope, for example {"v":1,"f":3,"d":"..."} for the current version
		/// with the JSON format.
		/// </summary>
		protected static string DATA_PROPERTY_NAME = "d";
		protected static string VERSION_PROPERTY_NAME = "v";
		protected static string FORMAT_PROPERTY_NAME = "f";

		public override bool CanConvert(Type objectType) {
			return typeof(IModelArchivable).IsAssignableFrom(objectType);
		}

		override public TValue ConvertFromJsonToObject<TValue>(JsonReader reader) {
			reader.Read();
			
			//If this isnt the start of the object then return null
			if(reader.Token != JsonToken.ObjectStart) {
				return default(TValue);
			}
			
			//Read into a dictionary
			Dictionary<string, object> dict = new Dictionary<string, object>();
			string lastProperty = null;
			
			// Reads flat name/value pairs: the first token of each pair is taken as the property
			// name and the next as its value, until the closing brace.
			while(true) {
				reader.Read();
				
				if(reader.Token == JsonToken.ObjectEnd) {
					break;
				}
				
				if(lastProperty == null) {
					lastProperty = (string) reader.Value;
				} else {
					dict.Add(lastProperty, reader.Value);			
					lastProperty = null;
				}
			}
			
			if(dict[DATA_PROPERTY_NAME] == null) {
				return default(TValue);
			}
			
			// The version and format stored in the envelope choose the decoding, so data written
			// in any handled format is read back whatever the current preferred format is.
			ModelArchive archive = (ModelArchive) StringToObject((Version) ((int) dict[VERSION_PROPERTY_NAME]), (Format) ((int) dict[FORMAT_PROPERTY_NAME]), (string) dict[DATA_PROPERTY_NAME]);
			return (TValue) ModelArchive.UnarchiveModelObject(archive);
		}

		override public void WriteFromObjectToJson<TValue>(TValue obj, JsonWriter writer) {
			ModelArchive archive = ModelArchive.ArchiveModelObject((IModelArchivable) obj);

			writer.WriteObjectStart();
			
			writer.WritePropertyName(VERSION_PROPERTY_NAME);
			writer.Write((int) Version.Current);
			
			writer.WritePropertyName(FORMAT_PROPERTY_NAME);
			writer.Write((int) Format.Preferred);
			
			writer.WritePropertyName(DATA_PROPERTY_NAME);
			writer.Write(ObjectToString(Version.Current, Format.Preferred, archive));
			
			writer.WriteObjectEnd();
		}

		protected string ObjectToString(Version version, Format format, object value) {
			switch(format) {
			case Format.BinaryBase64:
				return System.Convert.ToBase64String(SearchFirstBinarySerializationHelper.SerializeInMemory(value));

			case Format.BinaryCompressedBase64:
				throw new NotImplementedException("The compressed format has not yet been implemented.");

			case Format.ModelArchiveJSON:
				JsonWriter jsonWriter = new JsonWriter();
                JsonCompat.JsonMapper.ToJson(value, jsonWriter);
				return jsonWriter.ToString();

			default:
				return null;
			}
		}
		
		protected object StringToObject(Version version, Format format, string value) {
			switch(format) {
			case Format.BinaryBase64:
				return SearchFirstBinarySerializationHelper.Deserialize(System.Convert.FromBase64String(value), true);

			case Format.BinaryCompressedBase64:
				throw new NotImplementedException("The compressed format has not yet been implemented.");

			case Format.ModelArchiveJSON:
                return JsonCompat.JsonMapper.ToObject<ModelArchive>(value);

			default:
				return null;
			}
		}
	}
}
