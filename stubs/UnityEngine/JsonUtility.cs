// Stand-in for UnityEngine.JsonUtility, handed on to Newtonsoft.Json with Unity's rules: the fields Unity
// serializes (public or [SerializeField], no properties, no dictionaries), objects made without running a
// constructor when there is no parameterless one, and ArgumentException for text that is not JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => Serializer.New(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }

            /// <summary>
            /// Fields of a UnityEngine.Object type are left out of both writing and reading, where
            /// Unity's JsonUtility writes such references as instance IDs.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Serializer.SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = System.Globalization.CultureInfo.InvariantCulture
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
