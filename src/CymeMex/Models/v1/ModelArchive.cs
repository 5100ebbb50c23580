/*
 * Turns a graph of IModelArchivable objects into a flat string-keyed dictionary and back. Encoding
 * starts at SetRootObject: the root archive gives every object a decimal reference id and encodes
 * it once into a child ModelArchive, whose data it stores under that id, while every place
 * pointing to the object holds a {"$ref": id} dictionary. Child archives forward id lookup and
 * object archiving to the root, so one id space and one set of entries serve the whole graph.
 * Decoding runs on the root archive: UnarchiveObject builds each object, caches it by id and
 * pushes the id on decodingStack, so the Decode calls made from its DecodeWithArchive read that
 * object's entry. In minimize mode, non-root IMinimizable objects that are not side-effect actions
 * use their minimized encode and decode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using CymeMex.Models.JsonCompat;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    [Serializable]
    public class ModelArchive : IDeserializationCallback
    {
        /// <summary>
        /// Keys starting with "$" are bookkeeping entries. Under RootKey the root archive keeps a
        /// reference dictionary naming the root object's id.
        /// </summary>
        public static string RootKey = "$root";
        public static string RefKey = "$ref";
        public static string TypeKey = "$type";

        /// <summary>
        /// Prefixes for the two string dictionaries that a complex dictionary is split into; for
        /// example, key "o" becomes "$keys_o" and "$values_o".
        /// </summary>
        public static string ComplexKeysKey = "$keys_";
        public static string ComplexValuesKey = "$values_";

        public static string GuidKey = "$guid";

        public static string CardTypeKey = "$ct";

        /// <summary>
        /// In the root archive this maps "$root" and every reference id to that object's field
        /// dictionary. In a child archive it holds one object's fields plus "$type". This is the
        /// only field written to JSON, as "data".
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        [JsonConverter(typeof(NaiveSerializationConverter))]
        private Dictionary<string, object> encodedData;
        /// <summary>
        /// Maps reference id to the instance built during the current unarchive, so shared
        /// references decode to one instance; it is cleared after each unarchive.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> decodedObjectMapping;

        /// <summary>
        /// Holds the ids of objects whose decode is in progress. The top entry is the object whose
        /// DecodeWithArchive is running, and every Decode*ForKey reads encodedData at that id.
        /// </summary>
        [NonSerialized]
        private Stack<string> decodingStack;

        /// <summary>
        /// Instance to reference id map used while encoding; keyed by object identity.
        /// </summary>
        [NonSerialized]
        private Dictionary<object, string> referenceIds;

        /// <summary>
        /// Null for the root. Children forward reference ids and object archiving here.
        /// </summary>
        [NonSerialized]
        private ModelArchive parent;

        /// <summary>
        /// Not serialized, so it is false after loading; UnarchiveMinimizedModelObject sets it
        /// before decoding, and each child copies it from its parent when created.
        /// </summary>
        [NonSerialized]
        public bool minimize;

        /// <summary>
        /// Fields marked NonSerialized are not restored by the serializer, so they are rebuilt
        /// here. Parent becomes null, which makes a loaded archive act as a root.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            parent = null;
            decodedObjectMapping = new Dictionary<string, object>();
            decodingStack = new Stack<string>();
            referenceIds = new Dictionary<object, string>(new ReferenceComparer());
        }

        public ModelArchive() : this(null)
        {
        }

        public ModelArchive(ModelArchive parent)
        {
            this.parent = parent;

            if (parent != null)
            {
                minimize = parent.minimize;
            }

            encodedData = new Dictionary<string, object>();
            decodedObjectMapping = new Dictionary<string, object>();
            decodingStack = new Stack<string>();
            // Only the root hands out reference ids; a child forwards to it.
            referenceIds = parent == null ? new Dictionary<object, string>(new ReferenceComparer()) : null;
        }

        /// <summary>
        /// Compares by object identity, and RuntimeHelpers.GetHashCode ignores overridden
        /// GetHashCode. Two distinct objects that Equals would call equal still get separate ids.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        /// <summary>
        /// Ids are assigned in first-seen order as the dictionary's count at that moment. Entries
        /// are never removed, so the ids run "0", "1", "2", and so on. The root object, archived
        /// first by SetRootObject, gets "0".
        /// </summary>
        private string ReferenceIdForObject(IModelArchivable archivable)
        {
            if (parent != null)
            {
                return parent.ReferenceIdForObject(archivable);
            }

            string id;
            if (!referenceIds.TryGetValue(archivable, out id))
            {
                id = Convert.ToString(referenceIds.Count);
                referenceIds[archivable] = id;
            }
            return id;
        }

        /// <summary>
        /// One call encodes the whole graph reachable from rootObject.
        /// </summary>
        public static ModelArchive ArchiveModelObject(IModelArchivable rootObject)
        {
            ModelArchive archive = new ModelArchive();
            archive.SetRootObject(rootObject);
            return archive;
        }

        public static ModelArchive ArchiveMinimizedModelObject(IModelArchivable rootObject)
        {
            ModelArchive archive = new ModelArchive();
            // Set before SetRootObject because ArchiveObjectIfNecessary reads the flag while
            // encoding.
            archive.minimize = true;
            archive.SetRootObject(rootObject);
            return archive;
        }

        public static IModelArchivable UnarchiveModelObject(ModelArchive archive)
        {
            // The indexer throws KeyNotFoundException when "$root" is absent. A null entry means
            // the root was encoded as null.
            Dictionary<string, object> rootData = (Dictionary<string, object>)archive.encodedData[RootKey];
            if (rootData == null)
            {
                return null;
            }

            IModelArchivable root = archive.UnarchiveObject((string)rootData[RefKey]);

            // Clearing the cache makes a later unarchive of the same archive build fresh instances
            // instead of returning these.
            archive.decodedObjectMapping.Clear();

            return root;
        }

        public static IModelArchivable UnarchiveMinimizedModelObject(ModelArchive archive)
        {
            Dictionary<string, object> rootData = (Dictionary<string, object>)archive.encodedData[RootKey];
            if (rootData == null)
            {
                return null;
            }

            // The flag is not part of the serialized data, so it is set here so that
            // UnarchiveObject takes the minimized path for eligible objects.
            archive.minimize = true;

            IModelArchivable root = archive.UnarchiveObject((string)rootData[RefKey]);

            archive.decodedObjectMapping.Clear();

            return root;
        }

        private void SetRootObject(IModelArchivable rootObject)
        {
            // EncodeEncodableModelForKey writes the "$root" reference before archiving the object.
            // The minimized branch of ArchiveObjectIfNecessary relies on that order, because it
            // reads "$root" to recognise the root.
            this.EncodeEncodableModelForKey(ModelArchive.RootKey, rootObject);
        }

        /// <summary>
        /// The reference id is assigned per object instance by ReferenceIdForObject, so distinct
        /// objects always get distinct entries.
        /// </summary>
        private void ArchiveObjectIfNecessary(IModelArchivable archivable)
        {
            if (parent != null)
            {
                parent.ArchiveObjectIfNecessary(archivable);
                return;
            }

            string referenceKey = ReferenceIdForObject(archivable);

            // An object is encoded only the first time its id is seen; later references just point
            // to the existing entry.
            bool shouldArchiveObject = !encodedData.ContainsKey(referenceKey);
            if (shouldArchiveObject)
            {
                // The object's fields go into this child's encodedData, while any objects it
                // references are archived back through the root.
                ModelArchive newArchive = new ModelArchive(this);

                // The null placeholder is stored before encoding so that a reference back to this
                // object from inside its own fields finds the key and does not recurse again.
                encodedData[referenceKey] = null;

                if (!minimize)
                {
                    // Only the short class name is stored; UnarchiveObject prefixes this class's
                    // namespace to find the type again.
                    newArchive.encodedData[TypeKey] = ClassName(archivable);

                    archivable.EncodeWithArchive(newArchive);
                }
                else
                {
                    // Side-effect actions are always encoded in full, even when they are
                    // IMinimizable.
                    bool isSideEffect = archivable is IOrtusAction && ((IOrtusAction)archivable).IsSideEffectAction();

                    Dictionary<string, object> rootData = (Dictionary<string, object>)this.encodedData[ModelArchive.RootKey];

                    // The root object is always encoded in full, whatever its type.
                    if (referenceKey == (string)rootData[ModelArchive.RefKey])
                    {
                        newArchive.encodedData[TypeKey] = ClassName(archivable);

                        archivable.EncodeWithArchive(newArchive);
                    }
                    else if (archivable is IMinimizable && !isSideEffect)
                    {
                        ((IMinimizable)archivable).EncodeWithMinimizedArchive(newArchive);
                    }
                    else
                    {
                        // Objects that are not IMinimizable, and side-effect actions, fall back to
                        // full encoding in minimize mode.
                        newArchive.encodedData[TypeKey] = ClassName(archivable);

                        archivable.EncodeWithArchive(newArchive);
                    }
                }

                // Replaces the placeholder with the finished field dictionary.
                encodedData[referenceKey] = newArchive.encodedData;
            }
        }

        /// <summary>
        /// For example, an object with id "3" is referenced as {"$ref": "3"}.
        /// </summary>
        private Dictionary<string, object> ReferenceDictionaryForObject(IModelArchivable archivable)
        {
            Dictionary<string, object> reference = new Dictionary<string, object>();
            reference.Add(RefKey, ReferenceIdForObject(archivable));
            return reference;
        }

        /// <summary>
        /// Like the other scalar encoders, this stores the value in this archive's own encodedData,
        /// which is the child archive when called from an object's EncodeWithArchive.
        /// </summary>
        public void EncodeBoolForKey(string key, bool value)
        {
            encodedData[key] = value;
        }

        public void EncodeIntForKey(string key, int value)
        {
            encodedData[key] = value;
        }

        public void EncodeFloatForKey(string key, float value)
        {
            encodedData[key] = value;
        }

        public void EncodeDoubleForKey(string key, double value)
        {
            encodedData[key] = value;
        }

        public void EncodeStringForKey(string key, string value)
        {
            encodedData[key] = value;
        }

        /// <summary>
        /// Works like EncodeListForKey but writes into the given dictionary.
        /// EncodeStringDictionaryForKey uses it for List&lt;ICard&gt; values.
        /// </summary>
        public void EncodeListForKeyIntoDictionary<T>(string key, List<T> value, Dictionary<string, object> dictionary)
        {
            if (value == null)
            {
                dictionary[key] = null;
            }
            else
            {
                List<object> genericList = new List<object>();

                foreach (object listElement in value.ToList())
                {
                    // Only int, float, double, string, bool and null are stored as they are.
                    // Archivable elements become reference dictionaries and are archived, and any
                    // other type throws.
                    bool isPrimitive = listElement is System.Int32 ||
                                        listElement is System.Single ||
                                        listElement is System.Double ||
                                        listElement is System.String ||
                                        listElement is System.Boolean ||
                                        listElement == null;

                    if (isPrimitive)
                    {
                        genericList.Add(listElement);
                    }
                    else if (listElement is IModelArchivable)
                    {
                        IModelArchivable archivable = (IModelArchivable)listElement;

                        genericList.Add(ReferenceDictionaryForObject(archivable));
                        ArchiveObjectIfNecessary(archivable);
                    }
                    else
                    {
                        throw new Exception("Unsupported Type Found: " + listElement + ", " + listElement.GetType());
                    }
                }

                dictionary[key] = genericList;
            }
        }

        public void EncodeListForKey<T>(string key, List<T> value)
        {
            if (value == null)
            {
                encodedData[key] = null;
            }
            else
            {
                List<object> genericList = new List<object>();

                foreach (object listElement in value.ToList())
                {
                    // Elements are sorted the same way as in EncodeListForKeyIntoDictionary; an
                    // element that is neither primitive nor archivable aborts with an exception.
                    bool isPrimitive = listElement is System.Int32 ||
                                        listElement is System.Single ||
                                        listElement is System.Double ||
                                        listElement is System.String ||
                                        listElement is System.Boolean ||
                                        listElement == null;

                    if (isPrimitive)
                    {
                        genericList.Add(listElement);
                    }
                    else if (listElement is IModelArchivable)
                    {
                        IModelArchivable archivable = (IModelArchivable)listElement;

                        genericList.Add(ReferenceDictionaryForObject(archivable));
                        ArchiveObjectIfNecessary(archivable);
                    }
                    else
                    {
                        throw new Exception("Unsupported Type Found: " + listElement + ", " + listElement.GetType());
                    }
                }

                encodedData[key] = genericList;
            }
        }

        /// <summary>
        /// Values may be primitives, archivable objects stored as references, or List&lt;ICard&gt;
        /// stored as a nested list of references; anything else throws.
        /// </summary>
        public void EncodeStringDictionaryForKey<T>(string key, Dictionary<string, T> value)
        {
            if (value == null)
            {
                encodedData[key] = null;
            }
            else
            {
                Dictionary<string, object> genericDictionary = new Dictionary<string, object>();

                foreach (KeyValuePair<string, T> pair in value)
                {
                    bool isPrimitive = pair.Value is System.Int32 ||
                                        pair.Value is System.Single ||
                                        pair.Value is System.Double ||
                                        pair.Value is System.String ||
                                        pair.Value is System.Boolean ||
                                        pair.Value == null;

                    if (isPrimitive)
                    {
                        genericDictionary[pair.Key] = pair.Value;
                    }
                    else if (pair.Value is IModelArchivable)
                    {
                        IModelArchivable archivable = (IModelArchivable)pair.Value;

                        genericDictionary[pair.Key] = ReferenceDictionaryForObject(archivable);
                        ArchiveObjectIfNecessary(archivable);
                    }
                    else if (pair.Value is List<ICard>)
                    {
                        // The nested list is stored under the same key inside genericDictionary,
                        // not as a separate archive entry.
                        EncodeListForKeyIntoDictionary<ICard>(pair.Key, pair.Value as List<ICard>, genericDictionary);
                    }
                    else
                    {
                        throw new Exception("Unsupported Type Found: " + pair.Value + ", " + pair.Value.GetType());
                    }
                }

                encodedData[key] = genericDictionary;
            }
        }

        public void EncodeEncodableModelForKey(string key, IModelArchivable value)
        {
            // A null value is written as an explicit null, which DecodeEncodableModelForKey
            // returns as null.
            if (value == null)
            {
                encodedData[key] = null;
            }
            else
            {
                encodedData[key] = ReferenceDictionaryForObject(value);
                ArchiveObjectIfNecessary(value);
            }
        }

        private IModelArchivable UnarchiveObject(string id)
        {
            object instance;
            // Returning the cached instance keeps shared references pointing to one object and
            // stops reference cycles.
            if (decodedObjectMapping.TryGetValue(id, out instance))
            {
                return (IModelArchivable)instance;
            }

            decodingStack.Push(id);

            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[id];

            // For example, "$type" "CleanUpManifest" resolves to
            // "CymeMex.Models.v1.CleanUpManifest", so archived types must live in this class's
            // namespace.
            string fullyQualifiedName = this.GetType().Namespace + "." + (string)archive[ModelArchive.TypeKey];
            Type type = Type.GetType(fullyQualifiedName);

            IModelArchivable root = null;
            // Each archived type needs a constructor taking a ModelArchive; Activator throws
            // MissingMethodException without one.
            root = (IModelArchivable)Activator.CreateInstance(type, new object[] { this });

            // The instance is cached before its fields are decoded, so a cycle that leads back to
            // this id gets this instance.
            decodedObjectMapping[id] = root;

            bool isSideEffect = root is IOrtusAction && ((IOrtusAction)root).IsSideEffectAction();

            Dictionary<string, object> rootData = (Dictionary<string, object>)encodedData[ModelArchive.RootKey];
            // The root is always decoded in full, matching how it was encoded.
            if (id == (string)rootData[ModelArchive.RefKey])
            {
                root.DecodeWithArchive(this);
            }
            else if (minimize && (root is IMinimizable) && !isSideEffect)
            {
                ((IMinimizable)root).DecodeWithMinimizedArchive(this);
            }
            else
            {
                root.DecodeWithArchive(this);
            }

            // Popping makes the caller's entry the top again, so the caller's remaining Decode
            // calls read its own fields.
            decodingStack.Pop();

            return root;
        }

        public bool DecodeBoolForKey(string key)
        {
            // A missing key returns the type's default (false, 0 or null) in every scalar decoder,
            // so an entry written without that key still decodes.
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return false;
            }

            return (bool)archive[key];
        }

        public int DecodeIntForKey(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return 0;
            }

            // The unboxing cast needs a boxed int; a stored value of another numeric type throws
            // InvalidCastException.
            return (int)archive[key];
        }

        public float DecodeFloatForKey(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return 0;
            }

            return (float)archive[key];
        }

        public double DecodeDoubleForKey(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return 0;
            }

            return (double)archive[key];
        }

        public string DecodeStringForKey(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return null;
            }

            return (string)archive[key];
        }

        public List<T> DecodeListForKey<T>(string key)
        {
            // The entry is looked up before any element is unarchived. Nested UnarchiveObject
            // calls push and pop their own ids and leave this lookup unchanged.
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return null;
            }

            List<object> genericList = (List<object>)archive[key];
            // A missing key and an explicitly null list both return null.
            if (genericList == null)
            {
                return null;
            }

            List<T> list = new List<T>();

            foreach (object elem in genericList)
            {
                bool isPrimitive = elem is System.Int32 ||
                                    elem is System.Single ||
                                    elem is System.Double ||
                                    elem is System.String ||
                                    elem is System.Boolean ||
                                    elem == null;

                if (isPrimitive)
                {
                    list.Add((T)elem);
                }
                else if (elem is Dictionary<string, object>)
                {
                    // A dictionary element is always read as a reference and unarchived, possibly
                    // recursing into that object's decode.
                    Dictionary<string, object> referenceDictionary = (Dictionary<string, object>)elem;

                    IModelArchivable archivable = UnarchiveObject((string)referenceDictionary[ModelArchive.RefKey]);
                    list.Add((T)archivable);
                }
                else
                {
                    throw new Exception("Unsupported Type Found: " + elem + ", " + elem.GetType());
                }
            }

            return list;
        }

        /// <summary>
        /// Takes the list itself rather than a key, so it does not read from decodingStack. It
        /// decodes the list values inside a string-to-list dictionary.
        /// </summary>
        public List<T> DecodeNestedListForKey<T>(List<object> list)
        {
            if (list == null)
            {
                return null;
            }
            List<T> nestedList = new List<T>();

            foreach (object elem in list)
            {
                bool isPrimitive = elem is System.Int32 ||
                                    elem is System.Single ||
                                    elem is System.Double ||
                                    elem is System.String ||
                                    elem is System.Boolean ||
                                    elem == null;

                if (isPrimitive)
                {
                    nestedList.Add((T)elem);
                }
                else if (elem is Dictionary<string, object>)
                {
                    Dictionary<string, object> referenceDictionary = (Dictionary<string, object>)elem;

                    IModelArchivable archivable = UnarchiveObject((string)referenceDictionary[ModelArchive.RefKey]);
                    nestedList.Add((T)archivable);
                }
                else
                {
                    throw new Exception("Unsupported Type Found: " + elem + ", " + elem.GetType());
                }
            }

            return nestedList;
        }

        public Dictionary<string, List<T>> DecodeStringToListDictionaryForKey<T>(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return null;
            }

            Dictionary<string, object> genericDictionary = (Dictionary<string, object>)archive[key];
            if (genericDictionary == null)
            {
                return null;
            }

            Dictionary<string, List<T>> dictionary = new Dictionary<string, List<T>>();

            foreach (KeyValuePair<string, object> pair in genericDictionary)
            {
                // Every value must be a list; any other value throws.
                if (pair.Value is System.Collections.IList)
                {
                    dictionary[pair.Key] = this.DecodeNestedListForKey<T>((pair.Value as List<object>));
                }
                else
                {
                    throw new Exception("Unsupported Type Found: " + pair.Value + ", " + pair.Value.GetType());
                }
            }

            return dictionary;
        }

        public Dictionary<string, T> DecodeStringDictionaryForKey<T>(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return null;
            }

            Dictionary<string, object> genericDictionary = (Dictionary<string, object>)archive[key];
            if (genericDictionary == null)
            {
                return null;
            }

            Dictionary<string, T> dictionary = new Dictionary<string, T>();

            // Values are sorted the same way as in DecodeListForKey: primitives are cast to T and
            // reference dictionaries are unarchived.
            foreach (KeyValuePair<string, object> pair in genericDictionary)
            {
                bool isPrimitive = pair.Value is System.Int32 ||
                                    pair.Value is System.Single ||
                                    pair.Value is System.Double ||
                                    pair.Value is System.String ||
                                    pair.Value is System.Boolean ||
                                    pair.Value == null;

                if (isPrimitive)
                {
                    dictionary[pair.Key] = (T)pair.Value;
                }
                else if (pair.Value is Dictionary<string, object>)
                {
                    Dictionary<string, object> referenceDictionary = (Dictionary<string, object>)pair.Value;

                    IModelArchivable archivable = UnarchiveObject((string)referenceDictionary[ModelArchive.RefKey]);
                    dictionary[pair.Key] = (T)archivable;
                }
                else
                {
                    throw new Exception("Unsupported Type Found: " + pair.Value + ", " + pair.Value.GetType());
                }
            }

            return dictionary;
        }

        public IModelArchivable DecodeEncodableModelForKey(string key)
        {
            Dictionary<string, object> archive = (Dictionary<string, object>)encodedData[decodingStack.Peek()];
            if (!archive.ContainsKey(key))
            {
                return null;
            }

            Dictionary<string, object> referenceDictionary = (Dictionary<string, object>)archive[key];
            if (referenceDictionary == null)
            {
                return null;
            }

            return UnarchiveObject((string)referenceDictionary[ModelArchive.RefKey]);
        }

        /// <summary>
        /// Keys with the same GUID collapse into one entry, and the last one enumerated wins.
        /// </summary>
        private Dictionary<string, U> ComplexDictionaryValueMapping<T, U>(Dictionary<T, U> dictionary) where T : IGloballyIdentifiable
        {
            Dictionary<string, U> newDictionary = new Dictionary<string, U>();

            foreach (KeyValuePair<T, U> pair in dictionary)
            {
                newDictionary[pair.Key.GUID] = pair.Value;
            }

            return newDictionary;
        }

        private Dictionary<string, T> ComplexDictionaryKeyMapping<T, U>(Dictionary<T, U> dictionary) where T : IGloballyIdentifiable
        {
            Dictionary<string, T> newDictionary = new Dictionary<string, T>();

            foreach (KeyValuePair<T, U> pair in dictionary)
            {
                newDictionary[pair.Key.GUID] = pair.Key;
            }

            return newDictionary;
        }

        /// <summary>
        /// Joins the two mappings on GUID; a value GUID with no matching key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<T, U> ComplexDictionaryRemapKeysToValues<T, U>(Dictionary<string, T> keyMapping, Dictionary<string, U> valueMapping) where T : IGloballyIdentifiable
        {
            Dictionary<T, U> newDictionary = new Dictionary<T, U>();

            foreach (KeyValuePair<string, U> pair in valueMapping)
            {
                newDictionary[keyMapping[pair.Key]] = pair.Value;
            }

            return newDictionary;
        }

        /// <summary>
        /// For example, {cardA: pairX} with key "o" becomes "$keys_o": {cardA.GUID: ref to cardA}
        /// and "$values_o": {cardA.GUID: ref to pairX}, so both keys and values must be primitive
        /// or archivable.
        /// </summary>
        public void EncodeComplexDictionaryForKey<T, U>(string key, Dictionary<T, U> value) where T : IGloballyIdentifiable
        {
            EncodeStringDictionaryForKey(ModelArchive.ComplexKeysKey + key, ComplexDictionaryKeyMapping(value));
            EncodeStringDictionaryForKey(ModelArchive.ComplexValuesKey + key, ComplexDictionaryValueMapping(value));
        }

        /// <summary>
        /// The keys must match those used by EncodeComplexDictionaryForKey, which splits the
        /// dictionary into the "$keys_" and "$values_" halves.
        /// </summary>
        public Dictionary<T, U> DecodeComplexDictionaryForKey<T, U>(string key) where T : IGloballyIdentifiable
        {
            return ComplexDictionaryRemapKeysToValues(
                DecodeStringDictionaryForKey<T>(ModelArchive.ComplexKeysKey + key),
                DecodeStringDictionaryForKey<U>(ModelArchive.ComplexValuesKey + key)
            );
        }

        /// <summary>
        /// Decodes a complex dictionary whose values were stored as lists, such as
        /// List&lt;ICard&gt; values.
        /// </summary>
        public Dictionary<T, List<U>> DecodeComplexDictionaryWithListValueForKey<T, U>(string key) where T : IGloballyIdentifiable
        {
            return ComplexDictionaryRemapKeysToValues(
                DecodeStringDictionaryForKey<T>(ModelArchive.ComplexKeysKey + key),
                DecodeStringToListDictionaryForKey<U>(ModelArchive.ComplexValuesKey + key)
            );
        }

        public static string ClassName(IModelArchivable archivable)
        {
            string thisType = archivable.GetType().FullName;
            string className = string.Empty;

            // Returns the last dot-separated part of the full name, for example
            // "CymeMex.Models.v1.CleanUpManifest" gives "CleanUpManifest".
            string[] components = thisType.Split(new char[] { '.' });
            if (components.Length > 0)
            {
                className = components[components.Length - 1];
            }

            return className;
        }
    }
}
