// Small helpers the scene builders share: objects in a hierarchy, components with inspector values.
using System;
using UnityEngine;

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
			inspector?.Invoke(c);
			return c;
		}
		public static GameObject Prefab(string name) { return Engine.NewPrefab(name); }
	}
}
