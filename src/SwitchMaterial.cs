using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Swaps the whole material when it gets OnActivate, after a delay, and spawns fx at this position.
/// </summary>
public class SwitchMaterial : MonoBehaviour 
{
	public GameObject	switchObject;				// The visual object to be changed
	public GameObject	fx;
	public bool			on;
	public Material		materialOn;
	public Material		materialOff;
	public float		delay = 0.1f;

	void Awake()
	{
		Material m;
		if(materialOn)
		{
			m = (Material)Instantiate(materialOn);
			Destroy(m);
		}
		if(materialOff)
		{
			m = (Material)Instantiate(materialOff);
			Destroy(m);
		}

		if(materialOn && materialOff && !switchObject)
			switchObject = gameObject;		// If materials are set and switchObject object is not set, let's set it to this object

		UpdateMaterial();
	}

	void OnActivate()
	{
		// The state flips at once, but the visible change waits for delay seconds, so two quick
		// activations each apply the state of the moment Switch runs.
		on = !on;
		Invoke("Switch", delay);
	}

	void Switch()
	{
		UpdateMaterial();
		LaunchFx();
	}

	void UpdateMaterial()
	{
		if(switchObject && switchObject.renderer)
		{
			if(on && materialOn)
				switchObject.renderer.material = materialOn;
			else if(!on && materialOff)
				switchObject.renderer.material = materialOff;
		}
	}

	void LaunchFx()
	{
		if(fx)
		{
			LevelSpawner.instance.SpawnObject(fx, transform.position, Quaternion.identity);
		}
	}
}
