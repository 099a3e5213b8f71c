// The "Loading" scene: the loading screen object that outlives the scene change, loads Loading.loadLevel
// and goes once the level reports it is ready.
using UnityEngine;

namespace Player
{
	public static class LoadingScene
	{
		public static void Build()
		{
			Kit.Add<global::Loading>(Kit.Obj("Loading"), l => l.textID = "");
		}
	}
}
