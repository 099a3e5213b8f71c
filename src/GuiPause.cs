/*
 * Slides the pause panel toward a target local height each frame. Movement can wait for a start
 * delay that counts down only while no level is loading. In classic mode the plate starts 1.27
 * higher.
 */
using UnityEngine;

public class GuiPause : MonoBehaviour 
{
    public GameObject pivot;
    public GameObject plate;

    public float startDelay;

    public float blurSpeed = 1.0f;

    private float targetPositionY;

    void Awake()
    {
        if(plate != null && GameStatusSingleplayer.gameMode == GameMode.Classic)
        {
            pivot.SetActive(false);
            plate.SetActive(false);
        
            Vector3 position = plate.transform.position;
            position.y += 1.27f;
            plate.transform.position = position;
            
            plate.SetActive(true);
            pivot.SetActive(true);
        }
    }

    private void Start()
    {
        Vector3 position = transform.position;

		// With a delay, the panel is placed at height 4 with a target of 0, so it slides down once
		// the delay runs out; without one, it stays where it is.
		if(startDelay > 0.0f)
		{	
            HideQuick();
            position.y = targetPositionY;
            transform.position = position;   
            ShowQuick();
		}
		else
		{
            targetPositionY = transform.localPosition.y;
		}
    }
	
    private void Update()
    {
		if(startDelay > 0)
		{
			if(!GameStatusSingleplayer.isLoading)
			    startDelay -= Time.deltaTime;
			return;
		}
        
        // Each frame covers 10% of the gap, so moving from 4 toward 0 gives 3.6 on the first
        // frame.
        float dist = targetPositionY - transform.localPosition.y;
        if(Mathf.Abs(dist) > float.Epsilon)
        {
            Vector3 temp = transform.localPosition;
            temp.y = Mathf.Lerp(temp.y, targetPositionY, 0.1f);
            transform.localPosition = temp;
        }
    }
    
	private void OnFadeIn()
	{
        // Starts the camera blur at blurSpeed.
        CameraControl.instance.StartBlur(blurSpeed);
	}
	
    private void OnFadeOut()
    {
    }
    
    public void HideQuick()
    {
        targetPositionY = 4;
    }
    
    public void ShowQuick()
    {
        targetPositionY = 0;
    }
}
