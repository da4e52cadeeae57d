// Part of the engine stand-in: AssetBundle (none exist) and JsonUtility (the engine's serialization rules over System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	/// <summary>No bundles are built for the stand-in: loading one gives null.</summary>
	public class AssetBundle : Object
	{
		public Object LoadAsset(string name, Type type) { return null; }
		public bool Contains(string name) { return false; }
		/// <summary>
		/// The argument is ignored and the bundle is destroyed at once; since nothing is ever
		/// loaded from a bundle here, there is nothing for true to unload, while in Unity true also
		/// destroys the objects loaded from the bundle and false leaves them alive.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { Object.DestroyImmediate(this); }
	}

	/// <summary>Public fields and [SerializeField] ones of [Serializable] types, engine structs by their fields,
	/// engine objects by {"instanceID": n}; properties are not serialized.</summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			JsonNode node = Write(obj, obj.GetType(), 0);
			return node.ToJsonString(new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals });
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object target = Activator.CreateInstance(type, true);
			Fill(target, JsonNode.Parse(json) as JsonObject);
			return target;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			Fill(objectToOverwrite, JsonNode.Parse(json) as JsonObject);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ValueType); t = t.BaseType)
				chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)) yield return f;
		}

		static bool IsEngineStruct(Type t) { return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == "UnityEngine"; }
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineStruct(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static JsonNode Write(object value, Type type, int depth)
		{
			if (value == null)
			{
				if (typeof(Object).IsAssignableFrom(type)) return new JsonObject { ["instanceID"] = 0 };
				if (type == typeof(string)) return JsonValue.Create("");
				if (type.IsArray || typeof(IList).IsAssignableFrom(type)) return new JsonArray();
				if (depth > 10) return new JsonObject();
				value = Activator.CreateInstance(type, true);
			}
			switch (value)
			{
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case float f: return JsonValue.Create(f);
				case double d: return JsonValue.Create(d);
				case Enum e: return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
				case char c: return JsonValue.Create((int)c);
				case Object o when depth > 0: return new JsonObject { ["instanceID"] = o ? o.GetInstanceID() : 0 };
			}
			if (type.IsPrimitive || value.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
			if (value is IList list && !(value is Object))
			{
				Type item = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				var arr = new JsonArray();
				foreach (object x in list) arr.Add(Write(x, item, depth + 1));
				return arr;
			}
			var obj = new JsonObject();
			if (depth > 10) return obj;
			foreach (FieldInfo f in Fields(value.GetType())) obj[f.Name] = Write(f.GetValue(value), f.FieldType, depth + 1);
			return obj;
		}

		static void Fill(object target, JsonObject json)
		{
			if (json == null) return;
			foreach (FieldInfo f in Fields(target.GetType()))
				if (json.TryGetPropertyValue(f.Name, out JsonNode node))
				{
					object current = f.GetValue(target);
					f.SetValue(target, Read(node, f.FieldType, current));
				}
		}

		static object Read(JsonNode node, Type type, object current)
		{
			if (node == null) return typeof(Object).IsAssignableFrom(type) ? null : current;
			if (type == typeof(string)) return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
			if (type == typeof(bool)) return node.GetValueKind() == JsonValueKind.True;
			if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(Number(node), CultureInfo.InvariantCulture));
			if (type.IsPrimitive) return Convert.ChangeType(Number(node), type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
			{
				int id = node is JsonObject o && o.TryGetPropertyValue("instanceID", out JsonNode n) && n != null ? (int)Number(n) : 0;
				return FindById(id, type);
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = (node as JsonArray ?? new JsonArray()).Select(x => Read(x, item, item.IsValueType ? Activator.CreateInstance(item) : null)).ToList();
				if (type.IsArray) { Array a = Array.CreateInstance(item, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var l = (IList)Activator.CreateInstance(type);
				foreach (object x in items) l.Add(x);
				return l;
			}
			object target = current ?? Activator.CreateInstance(type, true);
			Fill(target, node as JsonObject);
			return target;
		}

		static double Number(JsonNode node)
		{
			switch (node.GetValueKind())
			{
				case JsonValueKind.Number: return node.GetValue<double>();
				case JsonValueKind.True: return 1;
				case JsonValueKind.String: double.TryParse(node.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d); return d;
				default: return 0;
			}
		}

		static Object FindById(int id, Type type)
		{
			if (id == 0) return null;
			foreach (GameObject go in GameObject.Live())
			{
				if (go.GetInstanceID() == id && type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components) if (c.GetInstanceID() == id && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
	}
}
