/*
 * Collects dynamic objects that enter its trigger. Each object's score2x is added to the game
 * score, optionally shown in a spawned popup, and then zeroed.
 */
using UnityEngine;

public class TrashCan : MonoBehaviour
{
	public bool		hideTrashCan = false;					// Do not show score trash can
	public GameObject scorePopup;
	public int starsRequired = 45;
	public bool showScore = true;
	
	// Use this for initialization
	void Start ()
	{
		// The object starts inactive, so it reacts to nothing until other code enables it again.
		gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider collider)
	{
		DynamicObject obj = (DynamicObject)collider.gameObject.GetComponent(typeof(DynamicObject));
		if(obj != null && GameStatusSingleplayer.instance)
		{
			Vector3 pos = obj.transform.position;
			// The popup appears at the object's X position with Y and Z set to zero.
			pos.y = 0.0f;
			pos.z = 0.0f;
		
			// Instantiate popup with score
			if(scorePopup && obj.score2x != 0)
			{
				GameObject go = LevelSpawner.instance.SpawnObject(scorePopup, pos, Quaternion.identity);
				if(showScore)
				{
					TextMesh tmesh = go.GetComponent<TextMesh>();
					if(tmesh)
					{
						// Positive values get a plus sign, so 50 shows as +50 and -20 as -20.
						if(obj.score2x > 0) tmesh.text = "+" + obj.score2x.ToString();
						else				tmesh.text = obj.score2x.ToString();
					}
				}
			}

			GameStatusSingleplayer.instance.AddScore(obj.score2x);
			// Zeroing stops the same object from scoring again if it enters a second time.
			obj.score2x = 0;
		}
	}
}
