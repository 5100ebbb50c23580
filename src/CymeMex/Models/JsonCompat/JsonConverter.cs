/*
 * Abstract contract for custom converters that say which types they handle and read or write
 * values through LitJson's reader and writer.
 */
using LitJson;
using System;

namespace CymeMex.Models.JsonCompat
{
    public abstract class JsonConverter
    {
		
		protected JsonConverter(){
		}
		
		public abstract bool CanConvert(Type objectType);
		
		public abstract TValue ConvertFromJsonToObject<TValue>(JsonReader input);

		public abstract void WriteFromObjectToJson<TValue>(TValue obj, JsonWriter writer);
    }
}
