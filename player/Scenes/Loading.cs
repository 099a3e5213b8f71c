// The "Loading" scene: the loading screen that outlives the scene change, loads Loading.loadLevel and
// goes once the level (or the menu) is ready; its spinning icon listens for that.
using UnityEngine;

namespace Player
{
	public static class LoadingScene
	{
		public static void Build()
		{
			GameObject loading = Kit.Obj("Loading");
			Kit.Add<global::Loading>(loading);
			Kit.Add<LoadingIcon>(Kit.Obj("LoadingIcon", loading));
		}
	}
}
