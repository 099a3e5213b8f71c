using UnityEngine;

namespace Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Sets the active state of the object and of all its children.
		/// </summary>
		public static void ActivateRecursively(this GameObject go, bool state)
		{
			foreach(Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.SetActive(state);
			}
		}
	}
}
