using UnityEngine;

public class GUIIconSwitcher : MonoBehaviour 
{
	public Vector2[] IconsStartUV;
	FastGUITextureC GUI;
	public int IconID=0;
	private int selected_id; // dzieki temu nie trzeba sprawdzac miedzy obiektami zeby odswiezany tylko texture

	void Start()
	{
		GUI = GetComponent(typeof(FastGUITextureC)) as FastGUITextureC;
		// -1 never equals a valid IconID, so the first Update always applies an icon.
		selected_id=-1;
	}
	
	void Update()
	{		
		// UVs are pushed only when IconID changes, and an IconID out of range is ignored.
		if(selected_id!=IconID)
			if(GUI)
				if(IconID>=0 && IconID<IconsStartUV.Length)
					{
						GUI.SetStartUV(IconsStartUV[IconID]);
						selected_id=IconID;
					}	
	}
}
