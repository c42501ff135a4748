// Stand-in for UnityEngine's PlayerPrefs (a JSON file in GAME_DATA), JsonUtility (on Newtonsoft.Json) and serialization attributes (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	// Kept in $GAME_DATA/playerprefs.json (GAME_DATA defaults to ./data), read when first used, written by Save and on quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data", "playerprefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(FilePath)))
						prefs[p.Key] = p.Value.Type == JTokenType.Integer ? (int)p.Value : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
				return prefs;
			}
		}

		internal static void Unload() { prefs = null; }

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save()
		{
			if (prefs == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> p in prefs)
				o[p.Key] = p.Value is float f ? new JValue(double.Parse(f.ToString("R", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture)) : JToken.FromObject(p.Value);
			File.WriteAllText(FilePath, o.ToString());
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

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json)) return null;
			object o = Activator.CreateInstance(type, true);
			JsonConvert.PopulateObject(json, o, settings);
			return o;
		}
		// Only the fields present in the JSON change.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!string.IsNullOrWhiteSpace(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
		}
	}
}
