// Small helpers the scene builders share: objects in a hierarchy, components with inspector values.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Kit
	{
		public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}
		public static T Add<T>(GameObject go, Action<T> inspector = null) where T : Component
		{
			T c = go.AddComponent<T>();
			if (!(c is Transform) && typeof(T).Assembly != typeof(Object).Assembly) Serialized(c);
			inspector?.Invoke(c);
			return c;
		}
		public static GameObject Prefab(string name) { return Engine.NewPrefab(name); }

		// What Unity's serializer gives a saved scene's script where the inspector left a field empty:
		// an empty array, list or string, a new [Serializable] value or curve.
		static void Serialized(object o)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.GetValue(o) != null || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || typeof(Object).IsAssignableFrom(ft)) continue;
					object v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : ft == typeof(string) ? ""
						: (ft == typeof(AnimationCurve) || ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false)) && ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : null;
					if (v == null) continue;
					f.SetValue(o, v);
					if (!ft.IsArray) Serialized(v);
				}
		}
	}
}
