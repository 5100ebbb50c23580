/*
 * Uses the same version, format and data envelope as its base converter, but archives and
 * unarchives objects in their minimized form instead of the full archive. Envelope parsing and the
 * string encoding helpers are the same as in the base, so format values and property keys stay
 * compatible between the two converters.
 */
using System;
using LitJson;
using System.Collections.Generic;

namespace CymeMex.Models.v1 {
	public class MinimizedArchivableSerializationConverter : ArchivableSerializationConverter {
		public MinimizedArchivableSerializationConverter() { }

		override public TValue ConvertFromJsonToObject<TValue>(JsonReader reader) {
			reader.Read();
			
			//If this isnt the start of the object then return null
			if(reader.Token != JsonToken.ObjectStart) {
				return default(TValue);
			}
			
			//Read into a dictionary
			Dictionary<string, object> dict = new Dictionary<string, object>();
			string lastProperty = null;
			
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
			
			ModelArchive archive = (ModelArchive) StringToObject((Version) ((int) dict[VERSION_PROPERTY_NAME]), (Format) ((int) dict[FORMAT_PROPERTY_NAME]), (string) dict[DATA_PROPERTY_NAME]);
			// Unlike the base converter, this turns the decoded archive back into an object
			// through the minimized unarchive path, which must match the way the writer below
			// archived it.
			return (TValue) ModelArchive.UnarchiveMinimizedModelObject(archive);
		}
		
		override public void WriteFromObjectToJson<TValue>(TValue obj, JsonWriter writer) {
			ModelArchive archive = ModelArchive.ArchiveMinimizedModelObject((IModelArchivable) obj);
			
			writer.WriteObjectStart();
			
			writer.WritePropertyName(VERSION_PROPERTY_NAME);
			writer.Write((int) Version.Current);
			
			writer.WritePropertyName(FORMAT_PROPERTY_NAME);
			writer.Write((int) Format.Preferred);
			
			writer.WritePropertyName(DATA_PROPERTY_NAME);
			writer.Write(ObjectToString(Version.Current, Format.Preferred, archive));
			
			writer.WriteObjectEnd();
		}
	}
}
