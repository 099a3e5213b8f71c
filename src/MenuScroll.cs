/*
 * Moves this object along direction while it is dragged over scrollCollider, then lets it drift at
 * about maxSpeed. Once it passes maxOffset it speeds up, and past twice maxOffset it starts over
 * at minOffset. Reset puts child rigidbodies back at their start positions plus the offset, and
 * reactivates and reparents the cans. The static scroll flag marks a drag in progress, and
 * MenuSlider reads it.
 */
using UnityEngine;

public class MenuScroll : MonoBehaviour {
	public Vector3 direction = Vector3.up;
	public float maxSpeed = 1f;
	public float startOffset = 1f;
	public float startSpeed;
	public float maxOffset = 10f;
	public float minOffset;
	
	public Collider scrollCollider;
	private float offset;
	private float speed;
	private float rewindSpeed;
	private Vector3 previousPosition;
	private Vector3 startPosition;
	private Rigidbody[] rigidbodies;
	private Vector3[] startPositions;
	/// <summary>
	/// This flag is shared by every instance, and MenuSlider ignores its own input while it is
	/// true.
	/// </summary>
	public static bool scroll;

	public MenuCan[] cans;
	void Awake() {
		rewindSpeed = 1f;

		scroll = false;
		startPosition = transform.position;
		rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		startPositions = new Vector3[rigidbodies.Length];
		for (int i = 0; i < rigidbodies.Length; i++) {
			startPositions[i] = rigidbodies[i].transform.position;
		}

		Reset(startOffset);
	}
	
	void Update() {
		if (Input.GetMouseButton(0)) {
			RaycastHit hit = new RaycastHit();
			if (scrollCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f)) {
				if (Input.GetMouseButtonDown(0)) {
					previousPosition = hit.point;
					scroll = true;
				}

				if (scroll) {
					// Scaling the hit delta by direction keeps only the movement along that axis,
					// and the dot product supplies the sign. For example, direction (0,1,0) with a
					// delta of (0.3,-0.2,0) gives a length of -0.2.
					Vector3 diff = direction;
					diff.Scale(hit.point - previousPosition);
					float length = diff.magnitude;
					if (length > 0 && Vector3.Dot(direction, diff) < 0f) {
						length = -length;
					}
					previousPosition = hit.point;
					offset += length;

					if (Time.deltaTime > 0f) {
						// A zero deltaTime would divide by zero, so speed is set to 0 instead.
						speed = length/Time.deltaTime;
					} else {
						speed = 0f;
					}
				}
			} else {
				scroll = false;
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			scroll = false;
		}

		if (!scroll) {
			// After release, speed eases toward maxSpeed: 20% per frame while its magnitude is
			// above maxSpeed, and 4% otherwise.
			if (Mathf.Abs(speed) > maxSpeed) {
				speed = Mathf.Lerp(speed, maxSpeed, 0.2f);
			} else {
				speed = Mathf.Lerp(speed, maxSpeed, 0.04f);
			}
			offset += Time.deltaTime * speed * rewindSpeed;
		}

		UpdateScroll();
	}

	void OnDisable() {
		scroll = false;
	}

	private void UpdateScroll() {
		// Past twice maxOffset the scroll starts over at minOffset. Between maxOffset and that
		// limit, rewindSpeed climbs toward 40 and speed is held at startSpeed. Otherwise
		// rewindSpeed relaxes back toward 1.
		if (offset > 2f*maxOffset) {
			Reset(minOffset);
		} else if (offset > maxOffset) {
			rewindSpeed = Mathf.Lerp(rewindSpeed, 40f, 0.3f);
			speed = startSpeed;
		} else {
			rewindSpeed = Mathf.Lerp(rewindSpeed, 1f, 0.1f);
		}

		if (offset < minOffset) {
			offset = minOffset;
			speed = startSpeed;
		}

		transform.position = startPosition + direction*offset;
	}

	public void Reset() {
		Reset (startOffset);
	}

	private void Reset(float reset_offset) {
		offset = reset_offset;
		transform.position = startPosition + direction*offset;
		for (int i = 0; i < rigidbodies.Length; i++) {
			Rigidbody rb = rigidbodies[i];
			if (rb) {
				// Kinematic bodies are left as they are. Dynamic ones are made kinematic while
				// they are moved to start plus offset, then released with zero velocity.
				if (!rb.isKinematic) {
					rb.isKinematic = true;
					rb.transform.position = startPositions[i] + direction*offset;
					rb.transform.localRotation = Quaternion.identity;
					rb.isKinematic = false;
					rb.velocity = Vector3.zero;
					rb.angularVelocity = Vector3.zero;
				}
			}
		}
		foreach(MenuCan can in cans) {
			can.gameObject.SetActive(true);
			can.transform.parent = transform;
		}
	}
}
