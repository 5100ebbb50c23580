/*
 * Reads a JSON error object into a ServiceException and refuses to write anything but null.
 * Reading walks the token stream with graphJsonObjects, building a tree of key stores in which
 * nested objects become nested stores of the same concrete type, then hands the root
 * LitJsonKeyStore to the ServiceException constructor. The file also defines the IKeyStore
 * contract, a NullKeyStore that is always empty and ignores writes, and EmptyKeyStore, a
 * dictionary whose Add can be switched off by Seal.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using LitJson;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1.Converters.Internal.ExceptionConverter;

namespace CymeMex.Models.DTO.v1.Converters
{
    public class ExceptionConverter : JsonConverter
    {
        private void Seppuku(bool topToBottom)
        {
            // With topToBottom true the message reads "to JSON", otherwise "from JSON"; the method
            // never returns normally.
            throw new NotImplementedException("Exceptions are not processed " + ((topToBottom) ? "to" : "from") + " JSON by this Converter.");
        }
        
        public override bool CanConvert(Type objectType)
        {
            // We're not going to implement this one. The methods below will just take whatever you pass em as them.
            // And if they can't figure it out they'll Seppuku.
            return true;
        }

        /// <summary>
        /// Fills baseStore from the reader until the matching ObjectEnd and returns it, or returns
        /// null when the very first token read is JSON null.
        /// </summary>
        public IDictionary<string, object> graphJsonObjects(IDictionary<string, object> baseStore, JsonReader reader)
        {
            bool first = true;
            string currentProperty = null;
            while (true)
            {
                reader.Read();
                if (reader.Token == JsonToken.Null && first)
                    return null;
                first = false;
                if (reader.Token == JsonToken.ObjectEnd)
                {
                    break;
                }
                if (currentProperty == null)
                {
                    currentProperty = (string)reader.Value;
                    continue;
                }
                if (reader.Token == JsonToken.ObjectStart)
                {
                    // Nested objects are built in a new instance of baseStore's runtime type,
                    // which therefore needs a public parameterless constructor; the recursive call
                    // consumes tokens through that object's ObjectEnd.
                    IDictionary<string, object> nestedProperty = graphJsonObjects((IDictionary<string, object>)Activator.CreateInstance(baseStore.GetType()), reader);
                    if (nestedProperty != null)
                        baseStore.Add(currentProperty, nestedProperty);
                }
                else
                {
                    // Scalars, including null, are stored as the reader's raw value; a repeated
                    // key makes Add throw.
                    baseStore.Add(currentProperty, reader.Value);
                }
                currentProperty = null;
            }
            return baseStore;
        }

        public override TValue ConvertFromJsonToObject<TValue>(JsonReader reader)
        {
            LitJsonKeyStore store = (LitJsonKeyStore)graphJsonObjects(new LitJsonKeyStore(), reader);
            if (store == null)
                return (TValue)(object)(null);
            ServiceException ret = new ServiceException(store);
            // The double cast throws InvalidCastException unless TValue can hold a
            // ServiceException.
            return (TValue)(object)(ret);
        }

        public override void WriteFromObjectToJson<TValue>(TValue obj, JsonWriter writer)
        {
            // Only null can be written; any real exception reaches Seppuku and throws.
            if (obj == null)
            {
                writer.Write((string)null);
                return;
            }
            Seppuku(true);
        }

        public interface IKeyStore : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>,
            System.Collections.Generic.IDictionary<string, object>,
            System.Collections.IEnumerable
        {
            bool Sealed { get; }
            void Seal();
        }

        /// <summary>
        /// Always empty: writes are ignored, reads return null or false, and it reports itself
        /// read-only and sealed.
        /// </summary>
        private class NullKeyStore : IKeyStore
        {
            object IDictionary<String, object>.this[string key]
            {
                get { return null; }
                set { }
            }
            IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
            {
                return new Dictionary<string, object>().GetEnumerator();
            }

            public void Add(KeyValuePair<string, object> item)
            {

            }

            public void Clear()
            {

            }

            public bool Contains(KeyValuePair<string, object> item)
            {
                return false;
            }

            public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
            {

            }

            public bool Remove(KeyValuePair<string, object> item)
            {
                return false;
            }

            public int Count
            {
                get { return 0; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public bool Sealed
            {
                get { return true; }
            }

            public bool TryGetValue(String key, out object value)
            {
                value = null;
                return false;
            }

            public ICollection<String> Keys
            {
                get { return new List<String>(); }
            }

            public ICollection<object> Values
            {
                get { return new List<Object>(); }
            }

            /// <summary>
            /// Returns null for any key instead of throwing KeyNotFoundException as a Dictionary
            /// would.
            /// </summary>
            public object this[String key]
            {
                get { return null; }
            }

            public bool ContainsKey(string key)
            {
                return false;
            }

            public void Add(String key, object value)
            {
            }

            public bool Remove(string key)
            {
                return false;
            }

            public void Seal()
            {
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return new Dictionary<string, object>().GetEnumerator();
            }
        }

        /// <summary>
        /// Because it re-declares IKeyStore, calls to Add through IKeyStore or IDictionary reach
        /// the sealed-aware Add below, while calls through a plain Dictionary reference reach the
        /// base Add.
        /// </summary>
        public class EmptyKeyStore : Dictionary<string, object>, IKeyStore
        {
            private bool isSealed;

            public bool Sealed
            {
                get
                {
                    return isSealed;
                }
            }

            public void Seal()
            {
                isSealed = true;
            }

            public new void Add(string key, object value)
            {
                // Once sealed, adding a key throws MethodAccessException.
                if (isSealed)
                    throw new MethodAccessException("You cannot add values to a sealed KeyStore.");
                base.Add(key, value);
            }

            internal void CopyFrom(IKeyStore indata)
            {
                // Copies through the indexer, so existing keys are overwritten instead of throwing
                // and the seal flag is not consulted.
                foreach (var cur in indata)
                {
                    this[cur.Key] = cur.Value;
                }
            }
        }
    }
}
