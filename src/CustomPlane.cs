/*
 * Builds a flat grid mesh of rows by columns quads, centred on the object, optionally offset,
 * rotated and UV-mapped, and assigns it to the MeshFilter. Start rebuilds the mesh when none is
 * stored or the plane is animated, and tints a material copy when color is not white. It also
 * turns the component off when there is no GameStatusSingleplayer instance. When animSpeed is
 * positive, LateUpdate writes a wave-stretched copy of the base vertices each frame and scrolls
 * the UVs, pausing with the game. Cleanup, run on destroy, frees the mesh and the tinted material.
 */
using UnityEngine;


[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomPlane : MonoBehaviour {

	// metadata
	public int columns = 32;
	public int rows = 32;
	public float length = 10;
	public Vector2 scale = Vector2.one;
	public Vector2 uvSize = Vector2.one;
	public bool useUV = false;
	public Vector2 uvStart = new Vector2();
	public bool repeatUV = false;
	public float repeatLength = 1;
	public Vector2 uvAnimSpeed = Vector2.zero;

	// internal state
	private int[]		triangles;
	private Vector3[]	vertices;
	private Vector2[] 	uv;
	private Vector3[] 	tempVertices;
	private MeshFilter 	meshFilter;
	public Mesh mesh;


	// move plane
	public Vector3 initialOffset;
	public Vector3 initialRotation;

	// debug
	public bool showNormal;

	// color
	public Color color = Color.white;
	private bool changedColor;
	public float animSpeed;

	private void Start () {
		// The vertex arrays that LateUpdate animates are private and only filled by CreatePlane,
		// so an animated plane must rebuild even when a mesh is already stored.
		if (this.mesh==null || this.animSpeed>0) {
			this.CreatePlane();
		}
		if (this.color!=Color.white) {
			this.changedColor = true;
			this.renderer.material.color = this.color;
		}

		// LateUpdate reads GameStatusSingleplayer.instance without a check, so disabling the
		// component here keeps it from running without one.
		if (!GameStatusSingleplayer.instance) {
			this.enabled = false;
		}
	}

	[ContextMenu("Create Plane")]
	public void CreatePlane () {
		this.meshFilter = this.gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter;

		if (this.mesh) {
			// The previous mesh is destroyed before it is replaced so regenerating does not leave
			// it behind.
			DestroyImmediate(this.mesh);
		}
		this.mesh = new Mesh();
		this.mesh.Clear();

		// size of one subdivision
		Vector2 size = new Vector2(1f/(float)this.rows, 1f/(float)this.columns);
		// Rows step along x and columns along z: length 10, scale (1,1) and 32 rows give 0.3125
		// per step.
		Vector2 subdivisionSize = Vector2.Scale(this.length*this.scale, size);

		// center plane above object
		Vector3 offset = (-(this.length*Vector3.one))/2;
		offset.x *= this.scale.x;
		offset.y = 0;
		offset.z *= this.scale.y;

		// add initial offset
		offset += this.initialOffset;

		// allocate vertex array
		int numVertices	= (this.rows+1)*(this.columns+1);
		this.vertices	= new Vector3[numVertices];
		this.tempVertices = new Vector3[numVertices];
		Vector3[] normals = new Vector3[numVertices];
		this.uv = null;

		this.triangles = new int[this.columns * this.rows * 6];
		
		if (this.useUV) {
			this.uv = new Vector2[numVertices];
		}

		// generate displaced grid
		int i = 0;
		Vector3 v;
		Vector3 normalDirection = Vector3.up;
		Vector2 uv;

		Quaternion rotQuaternion = Quaternion.identity;
		bool geometryIsRotated = false;

		// is the geometry rotated?
		if (this.initialRotation.sqrMagnitude>0) {
			rotQuaternion = Quaternion.Euler(this.initialRotation);
			geometryIsRotated = true;

			normalDirection = rotQuaternion*normalDirection;
		}
		
		float uvScaleX = 1f;
		if (this.repeatUV) {
			uvScaleX = this.transform.lossyScale.x/this.repeatLength;
		}

		// compute vertex position data
		for (int y=0; y<=this.rows; y++) {
			for (int x=0; x<=this.columns; x++) {
				v.x = y*subdivisionSize.x + offset.x;
				v.y = offset.y;
				v.z = x*subdivisionSize.y + offset.z;

				if (geometryIsRotated) {
					// The rotation is applied after the offset, so initialOffset is rotated around
					// the object's origin as well.
					v = rotQuaternion*v;
				}

				vertices[i] = v;
				
				normals[i] = normalDirection;

				if (this.useUV) {
					uv.x = y*uvScaleX/this.rows;
					uv.y = (float)x/(float)this.columns;

					// UVs are inverted, scaled by uvSize and shifted; with uvStart.y 0 and
					// uvSize.y 0.5, v ends in 0.5..1, so uvStart.y counts from the top.
					uv = Vector2.one - uv;

					// apply scale and offset
					uv = Vector2.Scale(uv, this.uvSize);
					uv.x += this.uvStart.x;
					uv.y += (1f-this.uvStart.y-this.uvSize.y);

					this.uv[i] = uv;
				}

				i++;
			}
		}

		// generate triangle data
		i = 0;
		for (int y=0; y<this.rows; y++) {
			for (int x=0; x<this.columns; x++) {
				int to = 6*i;
				// Row stride is columns+1; each quad becomes triangles (y,x),(y,x+1),(y+1,x) and
				// (y,x+1),(y+1,x+1),(y+1,x).
				this.triangles[to+0] = (this.columns+1) * y	+ x;
				this.triangles[to+1] = (this.columns+1) * y	+ (x+1);
				this.triangles[to+2] = (this.columns+1) * (y+1) + x;
				this.triangles[to+3] = (this.columns+1) * y	+ (x+1);
				this.triangles[to+4] = (this.columns+1) * (y+1) + (x+1);
				this.triangles[to+5] = (this.columns+1) * (y+1) + x;
				i++;
			}
		}
		// assign mesh

		this.mesh.vertices = this.vertices;
		this.mesh.normals = normals;
		this.mesh.triangles = this.triangles;
		this.mesh.uv = this.uv;
		// Optimize may reorder the mesh data, so an animated plane, whose LateUpdate writes its
		// arrays in the original grid order, keeps that order.
		if (this.animSpeed<=0) {
			this.mesh.Optimize();
		}
		this.mesh.RecalculateBounds();
		this.meshFilter.mesh = this.mesh;
	}

	public void Cleanup () {
		if (this.changedColor && this.renderer && this.renderer.material) {
			Destroy(this.renderer.material);
		}

		if (this.mesh != null) {
			DestroyImmediate(this.mesh);
			this.mesh = null;
		}
	}

	private void OnDestroy () {
		this.Cleanup();
	}

	private void LateUpdate () {
		if (GameStatusSingleplayer.instance && GameStatusSingleplayer.instance.IsPaused()) {
			return;
		}
		// uv is null when useUV is off: then only the vertices are animated.
		if (this.animSpeed>0 && this.vertices.Length>0) {

			int j = 0;
			for (int i=0; i<=this.rows; i++){
	            for (int z=0; z<=this.columns; z++) {
					var v = this.vertices[j];

					float k = this.animSpeed * z * GameStatusSingleplayer.instance.GameTime();
					// k is wrapped to [0, π) and then turned into 2k², so x is scaled by 2 + 0.4
					// sin k, between 1.6 and 2.4 times its base value. The base array stays
					// untouched, so nothing accumulates between frames.
					k = Mathf.Repeat(k, Mathf.PI);
					k = 2.0f * k * k;
					v.x *= 2f + 0.4f*Mathf.Sin(k);

					if (this.uv != null) {
						// Unlike the vertices, the stored UVs are changed in place, so scrolling
						// adds up frame after frame.
						this.uv[j] += uvAnimSpeed * GameStatusSingleplayer.realtimeDelta;
					}
					
					this.tempVertices[j++] = v;
				}
			}

			this.mesh.uv = this.uv;
			this.mesh.vertices = this.tempVertices;
		}
	}

	private void OnDrawGizmos () {
		if (this.showNormal) {
			Vector3 normalDirection = Vector3.up;
			
			// is the geometry rotated?
			if (this.initialRotation.sqrMagnitude>0) {
				Quaternion rotQuaternion = Quaternion.Euler(this.initialRotation);
				normalDirection = rotQuaternion*normalDirection;
			}
			normalDirection = this.transform.rotation*normalDirection;
			
			Gizmos.color = Color.green;
			Gizmos.DrawLine(this.transform.position, this.transform.position + normalDirection*2);
		}
	}
}
