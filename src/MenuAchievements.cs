using UnityEngine;

/// <summary>
/// Only holds references to achievement objects.
/// </summary>
public class MenuAchievements : MonoBehaviour
{
	public GameObject[] achievements;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
