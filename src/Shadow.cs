/*
 * Keeps a spawned shadow object projected onto a wall at WallDistance along Z. OnEnable spawns the
 * shadow and remembers its scale; each LateUpdate moves, scales and rotates it through Recalc, and
 * OnDisable destroys it.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	public GameObject shadow;
	[HideInInspector] public GameObject shad;
	Vector3 shadow_orginal;
	public bool ball;
	public Vector3 projection = Vector3.forward;
	public float WallDistance = 6.8f;

	// The shadow is spawned each time the object is enabled, as OnDisable destroys it.
	void OnEnable()
	{
		shad = LevelSpawner.instance.SpawnObject(shadow);
		shadow_orginal = shad.transform.localScale;
		Recalc();
	}

	void LateUpdate()
	{
		Recalc();
		shad.renderer.enabled = false;
	}

	void Recalc()
	{
		if (shad)
		{
			if (ball)
			{
			}
			else
			{
				Vector3 shadowPos = transform.position;
				// Fade grows as the object moves toward negative z: z 6.9 or more gives 0, z -8.1
				// gives 0.5 (shadow shifted 5 units and scaled 1.15), z -23.1 or less gives 1
				// (shifted 10 and scaled 1.3).
				float fade = Mathf.Clamp(6.9f - shadowPos.z, 0, 30) / 30;
				shadowPos.x += fade * 10;
				shadowPos.z = WallDistance;
				shad.transform.position = shadowPos;
				
				Vector3 p1 = transform.position;
				Vector3 p2 = transform.position + transform.up * 1f;
				shad.transform.localScale = Vector3.Lerp(shadow_orginal, shadow_orginal * 1.3f, fade);

				p1.z = 0;
				p2.z = 0;
				Debug.DrawLine(p1, p2);
				Vector3 normalizedDir = (p2 - p1).normalized;
				// Angle of the object's up vector flattened onto the XY plane, less 90 degrees so
				// an upright object gives a zero-rotation shadow.
				float angle = Mathf.Atan2(normalizedDir.y, normalizedDir.x) * Mathf.Rad2Deg - 90;
				shad.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
			}
		}
	}

	void OnDisable()
	{
		Destroy(shad);
	}
}
