/*
 * Converts objects to and from BinaryFormatter bytes via streams, files or byte arrays; every
 * overload funnels into the stream-based Serialize or Deserialize, the others only opening and
 * closing a stream around it. Deserialization installs SearchFirstBinder, which resolves type
 * names by searching loaded assemblies and accepts only the types IsAllowed approves.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace CymeMex.Models.DTO.v1.Converters.BinarySerialization
{
    public class SearchFirstBinarySerializationHelper
    {
        /// <summary>
        /// Shared by every call with cachedBinder true, so names it resolves once are looked up
        /// from its dictionary on later calls.
        /// </summary>
        private static SearchFirstBinder BINDER_INSTANCE = new SearchFirstBinder();

        public static void Serialize<T>(System.IO.Stream writeTo, T obj)
        {
            // Sets a process-wide environment variable on each call, before the formatter is
            // created.
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.FilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
            binaryFormatter.Serialize(writeTo, obj);
            writeTo.Flush();
        }

        public static void Serialize<T>(string fileName, T obj)
        {
            Stream writeTo = new FileStream(fileName, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);
            Serialize<T>(writeTo, obj);
            writeTo.Close();
        }

        public static byte[] SerializeInMemory<T>(T obj)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			Serialize<T>(stream, obj);
			byte[] ret = stream.ToArray();
			stream.Close();
			return ret;
		}

        public static object Deserialize(System.IO.Stream readFrom, bool cachedBinder)
        {
            return Deserialize<object>(readFrom, cachedBinder);
        }

        public static object Deserialize(string fileName, bool cachedBinder)
        {
            return Deserialize<object>(fileName, cachedBinder);
        }

        public static object Deserialize(byte[] dataBytes, bool cachedBinder)
        {
            return Deserialize<object>(dataBytes, cachedBinder);
        }

        public static T Deserialize<T>(System.IO.Stream readFrom, bool cachedBinder)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // A fresh binder starts with an empty cache, so each call resolves every type name
            // again.
            binaryFormatter.Binder = cachedBinder ? BINDER_INSTANCE : new SearchFirstBinder();
            Object ret = binaryFormatter.Deserialize(readFrom);
            // The cast throws InvalidCastException if the stream holds a different type than T.
            return (T)ret;
        }

        public static T Deserialize<T>(string fileName, bool cachedBinder)
        {
            Stream readFrom = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            T ret = Deserialize<T>(readFrom, cachedBinder);
            readFrom.Close();
            return ret;
        }

        public static T Deserialize<T>(byte[] dataBytes, bool cachedBinder)
        {
            Stream readFrom = new System.IO.MemoryStream(dataBytes, false);
            T ret = Deserialize<T>(readFrom, cachedBinder);
            readFrom.Close();
            return ret;
        }
    }
    
    /// <summary>
    /// Maps serialized type names to types, caching each result by its original name and throwing
    /// SerializationException for anything IsAllowed rejects.
    /// </summary>
    internal class SearchFirstBinder : SerializationBinder
    {
        private const String GenericTypeNameMarker = "`";
        private Dictionary<string, Type> dict = new Dictionary<string, Type>();

        /// <summary>
        /// Matches one bracketed type argument: group 2 is the name before the first comma, group 3
        /// the assembly part, group 1 the whole bracket.
        /// </summary>
        private static readonly Regex FindBracketsRegex =
               new Regex(@"(\[([^[\]]*?)(,.*?)\])");

        public override Type BindToType(String assemblyName, String typeName)
        {

            if (dict.ContainsKey(typeName))
            {
                return dict[typeName];
            }

            if (typeName.Contains(GenericTypeNameMarker))
            {
                var fixedTypeName = typeName;

                // Example: in List`1[[MyNs.Card, MyAsm]] the inner bracket matches, MyNs.Card is
                // bound recursively, and [MyNs.Card, MyAsm] becomes [MyNs.Card], dropping the
                // assembly qualifier.
                for (Match match = FindBracketsRegex.Match(typeName);
                     match.Success;
                     match = match.NextMatch())
                {
                    var typeResolving = match.Groups[2].ToString();
                    // The recursive call either returns a type or throws, so a disallowed type
                    // argument ends the whole bind.
                    var resolvedType = this.BindToType(assemblyName, typeResolving);

                    if (resolvedType != null)
                    {
                        fixedTypeName = fixedTypeName.Replace(match.Groups[1].ToString(), "[" + resolvedType + "]");
                    }
                }

                // If the rewritten name still does not resolve, the plain lookups below run on the
                // original name.
                var fixedType = Type.GetType(fixedTypeName);

                if (fixedType != null && IsAllowed(fixedType))
                {
                    dict.Add(typeName, fixedType);
                    return fixedType;
                }
            }

            Type t = Type.GetType(typeName);
            if (t != null && IsAllowed(t))
            {
                dict.Add(typeName, t);
                return t;
            }

            // Falls back to scanning every loaded assembly in order; the first one defining the
            // name wins.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = assembly.GetType(typeName);
                if (t != null && IsAllowed(t))
                {
                    dict.Add(typeName, t);
                    return t;
                }
            }
            // The bytes come from other machines: a type that is neither the game's own nor a plain
            // value or collection of them is refused, as returning null lets the formatter load it itself.
            throw new SerializationException("Type not allowed: " + typeName);
        }

        private static bool IsAllowed(Type t)
        {
            if (t.IsArray)
            {
                return IsAllowed(t.GetElementType());
            }
            foreach (Type argument in t.GetGenericArguments())
            {
                if (!IsAllowed(argument))
                {
                    return false;
                }
            }
            // Example: List<Card> with Card in this assembly passes, since the argument passes and
            // List lives in System.Collections.Generic; Dictionary<string, Uri> fails on Uri.
            return t.Assembly == typeof(SearchFirstBinder).Assembly || t.IsPrimitive || t.IsEnum
                || t == typeof(string) || t == typeof(object) || t == typeof(decimal) || t == typeof(DateTime)
                || t.Namespace == "System.Collections.Generic";
        }
    }
}
