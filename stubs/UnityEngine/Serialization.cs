// Stand-in for the Unity engine (UnityEngine): serialized fields, as Unity's serializer sees them,
// for Instantiate's copy and for reading ScriptableObject assets from their plain JSON text form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity serializes: public or [SerializeField], neither static, readonly nor [NonSerialized].
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField)) && t.Assembly != typeof(Object).Assembly)
                        && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // The element type is checked recursively, so nested arrays and lists pass. Unity does
            // not serialize an array or list whose elements are themselves arrays or lists.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes here. Unity serializes a custom struct only when it is marked
            // [Serializable], apart from its own types such as Vector3.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return true;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t)
                   && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map, false));
        }

        // A deep copy of a serialized value: objects of the copied tree map to their copies, assets stay shared.
        internal static object CopyValue(object value, Dictionary<object, object> map, bool deep)
        {
            // A null field stays null in the copy. Unity's serializer does not keep null for a
            // [Serializable] class field and gives a new default instance instead.
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o && !deep) return map.TryGetValue(o, out object copy) ? copy : o;
            if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && !deep)) return value;
            if (value is Events.UnityEventBase ev) return ev.CopyFor(map);
            if (value is Array a)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, false), i);
                return arr;
            }
            if (value is IList list && t.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object item in list) l.Add(CopyValue(item, map, false));
                return l;
            }
            if (t.IsValueType) return value;
            object result = Activator.CreateInstance(t, true);
            CopyFields(value, result, map);
            return result;
        }

        // Reads an asset's JSON text: its fields by name, enums by name or number, references to other
        // assets by their Resources path.
        internal static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, json.GetInt64()) : Enum.Parse(type, json.GetString().Replace('|', ','));
            if (type == typeof(bool)) return json.ValueKind == JsonValueKind.Number ? json.GetInt32() != 0 : json.GetBoolean();
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(json.GetString(), type);
            if (type.IsArray)
            {
                var items = json.EnumerateArray().Select(e => Read(e, type.GetElementType())).ToArray();
                Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (JsonElement e in json.EnumerateArray()) l.Add(Read(e, type.GetGenericArguments()[0]));
                return l;
            }
            object result = Activator.CreateInstance(type, true);
            Fill(result, json);
            return result;
        }

        internal static void Fill(object target, JsonElement json)
        {
            Type type = target.GetType();
            FieldInfo[] fields = Fields(type);
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f == null)
                {
                    if (p.Name != "m_Script") throw new FormatException(type.Name + " has no serialized field " + p.Name);
                    continue;
                }
                f.SetValue(target, Read(p.Value, f.FieldType));
            }
        }
    }
}
