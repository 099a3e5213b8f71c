using UnityEngine;

/// <summary>
/// Pauses and resumes the object's animation where it is, for switches.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimControl : MonoBehaviour
{
	private bool paused;

	public bool IsPlaying()
	{
		return animation.isPlaying && !paused;
	}

	public void Pause()
	{
		SetSpeed(0.0f);
		paused = true;
	}

	public void Resume()
	{
		if(!animation.isPlaying)
		{
			animation.Play();
		}
		SetSpeed(1.0f);
		paused = false;
	}

	public void Stop()
	{
		animation.Stop();
		animation.Rewind();
		SetSpeed(1.0f);
		paused = false;
	}

	void SetSpeed(float speed)
	{
		foreach(AnimationState state in animation)
		{
			state.speed = speed;
		}
	}
}
