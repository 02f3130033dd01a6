// Stand-in for Unity's JsonUtility: hands on to Newtonsoft.Json. As Unity does, it reads and writes
// fields only (public ones and [SerializeField] private ones, not [NonSerialized]), never
// properties; enums as numbers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    var declared = new List<MemberInfo>();
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                         BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Fields of types that Unity does not serialize, such as dictionaries, are
                        // still written and read here, while Unity skips them.
                        if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                            declared.Add(field);
                    }
                    members.InsertRange(0, declared);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            DateParseHandling = DateParseHandling.None
        };

        public static T FromJson<T>(string json)
        {
            try
            {
                // Unity throws an ArgumentException for types derived from UnityEngine.Object;
                // this stub does not check and tries to build one.
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (JsonException e)
            {
                // Unity reports JSON it can't read as an ArgumentException.
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, Settings);
        }
    }
}
