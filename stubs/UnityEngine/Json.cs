// Stands in for the Unity engine: JsonUtility (public fields only, no properties; fields of engine
// object types are left out; a field missing from the text keeps its initializer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				return type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => Engine.Serialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)).ToList<MemberInfo>();
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
	}
}
