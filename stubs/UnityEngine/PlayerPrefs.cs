// Stand-in for UnityEngine's PlayerPrefs (a JSON file in GAME_DATA), JsonUtility (on Newtonsoft.Json) and serialization attributes (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	// Kept in $GAME_DATA/playerprefs.json (GAME_DATA defaults to ./data), read when first used, written by Save and on quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data", "playerprefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		internal static void Unload() { prefs = null; }

		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void Save()
		{
			if (prefs == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
		}
	}

	// As Unity's: public and [SerializeField] fields of serializable types only; no properties, engine objects, DateTime or [NonSerialized].
	public static class JsonUtility
	{
		sealed class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return HeadlessPlayer.SerializedFields(objectType, false).Cast<MemberInfo>().ToList();
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new NoNulls(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}
			protected override JsonContract CreateContract(Type objectType)
			{
				// Serializable classes and structs are written field by field, never as lists or strings.
				return objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || typeof(IEnumerable).IsAssignableFrom(objectType)
					? base.CreateContract(objectType) : CreateObjectContract(objectType);
			}
		}

		// Unity writes a null string as "", a null list or array as [] and a null serializable class as a blank one.
		sealed class NoNulls : IValueProvider
		{
			readonly IValueProvider inner;
			readonly Type type;
			public NoNulls(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
			public void SetValue(object target, object value) { inner.SetValue(target, value); }
			public object GetValue(object target)
			{
				object v = inner.GetValue(target);
				if (v != null) return v;
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				return Activator.CreateInstance(type, true);
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFields(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
		// Only the fields present in the JSON change.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!string.IsNullOrWhiteSpace(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
		}
	}
}
