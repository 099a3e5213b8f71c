/*
 * Computes a matrix that maps world positions into the 0..1 texture space of a perspective or
 * orthographic projector, for CustomProjectorReceiver components to put into their materials. The
 * lens matrix is built once in Awake. The transform part is recomputed in OnPreRender only when
 * dynamicProjection is set, and that same call refreshes every registered receiver whose renderer
 * is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomProjector : MonoBehaviour {

	public float nearClipPlane=0;
	public float farClipPlane=0;
	public float fieldOfView=0;
	public float aspectRatio=0;
	public bool orthographic=false;
	public float orthographicSize=1f;
	[HideInInspector]
	public Matrix4x4 projectionMatrix;
	private Matrix4x4 projection;
	public List<CustomProjectorReceiver> projReceivers;
	public bool	dynamicProjection;
	public ProjectorType type;

	private void Awake () {
		this.projReceivers = new List<CustomProjectorReceiver>();
		
		this.PrepareProjection();
		this.UpdateProjection();

		if (this.dynamicProjection) {
			var rcs = (CustomProjectorReceiver[])GameObject.FindObjectsOfType(typeof(CustomProjectorReceiver));
			foreach (var r in rcs) {
				if (r.dynamic && r.shadowCustomProjector == null) {
					r.Init();
					// Receivers taken over here stop running their own LateUpdate, since
					// OnPreRender now drives them.
					r.enabled = false;
					this.RegisterReceiver(r);
				}
			}
		}
	}

	public void RegisterReceiver (CustomProjectorReceiver receiver) {
		if (!this.projReceivers.Contains(receiver)) {
			this.projReceivers.Add(receiver);
		}
	}
	
	private void OnPreRender () {
		if (this.dynamicProjection) {
			this.UpdateProjection();
		}

		// notify all registered receivers
		foreach (var r in this.projReceivers) {
			if (r.renderer.isVisible) {
				r.UpdateProjection();
			}
		}
	}

	private void PrepareProjection () {
		if (this.orthographic) {
			// orthographicSize 10 and aspectRatio 2 give an x range of ±10 and a y range of ±5.
			float _target_view = this.orthographicSize * 0.5f;
			this.projection = Matrix4x4.Ortho(-_target_view*this.aspectRatio, _target_view*this.aspectRatio, -_target_view, _target_view, this.nearClipPlane, this.farClipPlane);
		}
		else {
			this.projection = Matrix4x4.Perspective(this.fieldOfView, this.aspectRatio, this.nearClipPlane, this.farClipPlane);	
		}
	}

	private void UpdateProjection () {
		Matrix4x4 scaleM = Matrix4x4.Scale(new Vector3(1,1,-1));
		Matrix4x4 scaleUv = Matrix4x4.Scale(new Vector3(0.5f, 0.5f, 1));
		Matrix4x4 transUv = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0), Quaternion.identity, Vector3.one);

		var	transformMatrix = this.transform.worldToLocalMatrix;
		
		// Applied right to left: world to local, x and y halved, z flipped, projected, then
		// shifted by 0.5, which maps -1..1 to 0..1 after the divide.
		this.projectionMatrix = transUv * this.projection * scaleM * scaleUv * transformMatrix;
	}
}
