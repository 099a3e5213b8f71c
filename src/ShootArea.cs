using UnityEngine;

public class ShootArea : MonoBehaviour {
    public GameObject leftBarrier;
    public GameObject rightBarrier;
    public GameObject ballSpawnPoint;

    void Awake() {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        // Aspect ratio relative to 3:4; for example 16:9 gives about 2.37, and 3:4 portrait gives
        // 1.0.
        float aspectRatio = (screenWidth / screenHeight) / (0.75f);
        // Barriers move inward by 0.8 per unit of aspect below 3:4; wider screens clamp to zero
        // shift, e.g. 0.75 relative gives 0.2.
        float shift = 0.2f * (1 - aspectRatio) * 4;
        shift = Mathf.Max(0, shift);

        Vector3 pos = leftBarrier.transform.position;
        pos.x += shift;
        leftBarrier.transform.position = pos;
        pos = rightBarrier.transform.position;
        pos.x -= shift;
        rightBarrier.transform.position = pos;

        pos = ballSpawnPoint.transform.position;
        pos.x += aspectRatio;
        ballSpawnPoint.transform.position = pos;
    }

    void OnTriggerExit(Collider other) {
        // The removed flag makes sure each ball leaving the area is counted only once.
        if (other.gameObject.layer == LayerMask.NameToLayer("Balls")) {
            Ball ball = other.gameObject.GetComponent<Ball>();
            if (ball && !ball.removed) {
                ball.removed = true;
                GameStatusSingleplayer.instance.RemoveBall();
            }
        }
    }
}
