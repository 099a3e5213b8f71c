/*
 * Writes projection matrices into its renderer's material: _Proj from a lightmap projector, and
 * _ShadowProj with the _ShadowTex texture and a _LightProj matrix when a shadow projector is
 * known. Init picks the projectors. It either registers with an explicitly set
 * shadowCustomProjector or looks up LightManager's lightmap projector, the main camera's
 * CustomProjector and ShadowProjector.main. Registered receivers are refreshed from the
 * projector's OnPreRender, while non-dynamic ones update from their own LateUpdate. Start does any
 * of this only when the selected quality renders shadows.
 */
using UnityEngine;

public class CustomProjectorReceiver : MonoBehaviour {

	public bool ignoreShadows;
	public bool projectedLight;
	public bool defaultBkg;

	
	private CustomProjector projector;
	public CustomProjector shadowCustomProjector;
	private ShadowProjector shadowProjector;
	private Matrix4x4 cameraProjection;

	public bool dynamic;

	private void Start () {
		if (QualityManager.selected.renderShadows) {
			this.Init();
		}
		else {
			this.enabled = false;
		}
	}

	public void Init () {
		if (this.shadowCustomProjector!=null) {
			this.shadowCustomProjector.RegisterReceiver(this);
			this.shadowProjector = this.shadowCustomProjector.gameObject.GetComponent<ShadowProjector>();
			// An explicitly assigned shadow projector always makes the receiver dynamic, leaving
			// its updates to that projector.
			this.dynamic = true;
		}
		else {
			if (LightManager.instance) {
				projector = LightManager.instance.lightmapProjector;
			}
			else {
				projector = (CustomProjector)Camera.main.GetComponent(typeof(CustomProjector));
			}

			if (projector) {
				dynamic = projector.dynamicProjection;
			}

			if (ShadowProjector.main) {
				shadowProjector = ShadowProjector.main;
				shadowCustomProjector = (CustomProjector)ShadowProjector.main.gameObject.GetComponent(typeof(CustomProjector));
				// projector might be dynamic or not
				dynamic |= shadowCustomProjector.dynamicProjection;
			}
		 	
		 	if (ignoreShadows && ShadowProjector.main) {
		 		// Only reached without an assigned shadow projector; the material's shader is
		 		// swapped for one without shadows.
		 		renderer.material.shader = ShadowProjector.main.bkgWithoutShadowsShader;
		 	}
		}

	}

	private void LateUpdate () {
		// Static receivers compute their projection once and then disable themselves; one that
		// UpdateProjection skips (its renderer not yet visible) stays on to try again.
		if (!this.dynamic) {
			this.UpdateProjection();
		}
		// Any receiver with a shadow projector is turned off here, even when it is not dynamic.
		this.enabled = !this.dynamic && this.projector && !this.renderer.isVisible && !this.shadowCustomProjector;
	}

	private void OnDestroy () {
		if (this.renderer && this.renderer.material) {
			Destroy(this.renderer.material);
			this.renderer.material = null;
		}
	}


	public void UpdateProjection () {
		// model and rotation matrix of receiver
		if (this.renderer.isVisible && this.projector || this.shadowCustomProjector) {

				Matrix4x4 posMatrix = Matrix4x4.identity;
				// Static-batched meshes are already combined in world space, so their model matrix
				// stays identity.
				if (!this.renderer.isPartOfStaticBatch) {
					posMatrix = Matrix4x4.TRS(this.transform.position, this.transform.rotation, Vector3.one);
				}

				Matrix4x4 finalMatrix;

				if (this.projector) {
					// apply local rotation and position to projector matrix
					finalMatrix = this.projector.projectionMatrix * posMatrix;
	 
					// for optimazation purpose, static batched objects cannot use material properties
					if (this.renderer.isPartOfStaticBatch) {
						// A shared material is changed for every renderer that uses it.
						this.renderer.sharedMaterial.SetMatrix("_Proj", finalMatrix);
					}
					else {
						// renderer.material is this renderer's own copy, which OnDestroy destroys.
						this.renderer.material.SetMatrix("_Proj", finalMatrix);
					}
				}

				// shader ombra non presente in lightmap light
				if (this.shadowCustomProjector) {
					// apply local rotation and position to projector matrix
					finalMatrix = this.shadowCustomProjector.projectionMatrix * posMatrix;

					// for optimazation purpose, static batched objects cannot use material properties
					if (this.renderer.isPartOfStaticBatch) {
						this.renderer.sharedMaterial.SetMatrix("_ShadowProj", finalMatrix);
						this.renderer.sharedMaterial.SetTexture("_ShadowTex", this.shadowProjector.GetShadowTexture());
						var coll = this.renderer.sharedMaterial.color;
						coll.a = 0;
						this.renderer.sharedMaterial.color = coll;
					}
					else {
						this.renderer.material.SetMatrix("_ShadowProj", finalMatrix);
						this.renderer.material.SetTexture("_ShadowTex", this.shadowProjector.GetShadowTexture());
						if (this.renderer.material.HasProperty("_Color")) {
							Color color = this.renderer.material.color;
							color.a = 0;
							this.renderer.material.color = color;
						}
					}


					CustomProjector proj = null;
					if (LightManager.instance) {
						proj = LightManager.instance.lightmapProjector;
					}
					else if (Camera.main) {
						proj = (CustomProjector)Camera.main.GetComponent(typeof(CustomProjector));
					}

					if (proj) {
						Matrix4x4 transformMatrix = proj.transform.worldToLocalMatrix;

						// apply projection matrix
						finalMatrix = Matrix4x4.Perspective(proj.fieldOfView, 1f, proj.nearClipPlane, proj.farClipPlane);
						
						Matrix4x4 scaleM = Matrix4x4.Scale(new Vector3(1,1,-1));
						Matrix4x4 scaleUv = Matrix4x4.Scale(new Vector3(0.5f, 0.5f, 1));
						Matrix4x4 transUv = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0), Quaternion.identity, Vector3.one);
					
						this.cameraProjection = transUv * finalMatrix * scaleM * scaleUv * transformMatrix;
						this.cameraProjection = this.cameraProjection * posMatrix;
					
						this.renderer.material.SetMatrix("_LightProj", this.cameraProjection);
					}
				}
		}
	}
}
