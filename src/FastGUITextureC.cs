/*
 * Builds a one-quad mesh for a flat sprite. Build allocates the arrays, creates the mesh only
 * once, then fills colours, vertices and UVs before setting triangles. UpdateSize places the quad
 * from Pozycja and Wymiary, shifted by the Zaczepienie anchor. UpdateUVs maps a texture
 * sub-rectangle and UpdateColors sets alpha. The Update methods need Build to have run first,
 * since they write into its arrays and mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class FastGUITextureC : MonoBehaviour 
{
	public enum eZaczepienie
	{
		LewyGorny,
		PrawyGorny,
		LewyDolny,
		PrawyDolny,
		Center,
		LewyCenter,
		PrawyCenter
	}	
	
	/// <summary>
	/// UvStart counts y from the top of the texture; UpdateUVs turns it into Unity's bottom-up v
	/// with 1 - y.
	/// </summary>
	public Vector2 UvStart = new Vector2(0,0); // lewy górny punkt textury //
	public Vector2 UvWidth = new Vector2(0,0); // szerokosc i wysokosc tekstury w uv
	public Vector2 Pozycja = new Vector2(0,0);
	public Vector2 Wymiary = new Vector2(0,0);
	public eZaczepienie Zaczepienie; //wybrany tryb prostego ustawiania obiektu
	public bool useNormals;
	public bool useTangets;
	private Vector3[] newVertices;
	private Vector3[] newNormals;
	private Vector4[] newTangents;
	private Color[] newColors;
	private int[] newTriangles;
	private Vector2[] newUVs;
	private Mesh mesh;
	float org_pos;
	
	void Awake()
	{
		Build();
	}
	
	public void Build()
	{
		newVertices = new Vector3[4];
		newNormals = new Vector3[4];
		newTangents = new Vector4[4];
		newUVs = new Vector2[4];
		newTriangles = new int[6];
		newColors = new Color[4];
		
		newColors[0] = new Color( 1f , 1f , 1f ,1f);
		newColors[1] = new Color( 1f , 1f , 1f ,1f);
		newColors[2] = new Color( 1f , 1f , 1f ,1f);
		newColors[3] = new Color( 1f , 1f , 1f ,1f);
		
		if(useNormals)
		{		
			newNormals[0] = new Vector3(0f,0f,-1f);
			newNormals[1] = new Vector3(0f,0f,-1f);
			newNormals[2] = new Vector3(0f,0f,-1f);
			newNormals[3] = new Vector3(0f,0f,-1f);
		}
		
		if(useTangets)
		{
			newTangents[0] = new Vector4(0f, 1f, 0f, 1.0f);
			newTangents[1] = new Vector4(0f, 1f, 0f, 1.0f);
			newTangents[2] = new Vector4(0f, 1f, 0f, 1.0f);
			newTangents[3] = new Vector4(0f, 1f, 0f, 1.0f);
		}
		
		// Vertices go clockwise from top-left (0 top-left, 1 top-right, 2 bottom-right, 3
		// bottom-left), so triangles 0-1-3 and 1-2-3 cover the quad.
		newTriangles[0]= 0;
		newTriangles[1] = 1;
		newTriangles[2] = 3;
		newTriangles[3] = 1;
		newTriangles[4] = 2;
		newTriangles[5] = 3;
		
		if(!mesh){
			mesh = new Mesh();
			var meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        	meshFilter.mesh = mesh;
		}
		// Vertices are assigned first because normals, tangents, colours and UVs must match their
		// count. They are still zero here until UpdateSize fills them.
		mesh.Clear();
		mesh.vertices = newVertices;
		if(useNormals)
			mesh.normals = newNormals;
		
		if(useTangets)
			mesh.tangents = newTangents;
		
		UpdateColors(1f);
		UpdateSize();
		UpdateUVs();
		mesh.subMeshCount = 1;
		mesh.SetTriangles(newTriangles,0);
		mesh.RecalculateBounds();
	}
	
	public void SetStartUV(Vector2 startUV)
	{
		UvStart = startUV;
		UpdateUVs();
	}
	
	public void UpdateUVs()
	{
		// Example: UvStart (0.25,0.5) and UvWidth (0.25,0.25) give u from 0.25 to 0.5 and v from
		// 0.5 down to 0.25.
		newUVs[0]= new Vector2(UvStart.x,1f-UvStart.y);
		newUVs[1]= new Vector2(UvStart.x+UvWidth.x,1f-UvStart.y);
		newUVs[2]= new Vector2(UvStart.x+UvWidth.x,1f-UvStart.y-UvWidth.y);
		newUVs[3]= new Vector2(UvStart.x,1f-UvStart.y-UvWidth.y);
		mesh.uv = newUVs;
	}
	
	public void UpdateColors(float alpha)
	{
		newColors[0].a=alpha;
		newColors[1].a=alpha;
		newColors[2].a=alpha;
		newColors[3].a=alpha;
		mesh.colors=newColors;
	}
	
	public void UpdateSize()
	{
		// The quad extends right and down from its origin, so with no shift Pozycja is its
		// top-left corner.
		newVertices[0]= new Vector3(0,0,0);
		newVertices[1]= new Vector3(Wymiary.x,0,0);
		newVertices[2]= new Vector3(Wymiary.x,-Wymiary.y,0);
		newVertices[3]= new Vector3(0,-Wymiary.y,0);
		Vector2 offset = Pozycja;
		// Center with Wymiary (100,40) and Pozycja (0,0) gives offset (-50,20), which centres the
		// quad on Pozycja. LewyGorny has no case and keeps the offset at Pozycja.
		switch(Zaczepienie)
		{
			case eZaczepienie.Center:
				offset.x-=Wymiary.x/2;
				offset.y+=Wymiary.y/2;
				break;
			case eZaczepienie.PrawyGorny:
				offset.x-=Wymiary.x;
				break;
			case eZaczepienie.LewyDolny:
				offset.y+=Wymiary.y;
				break;
			case eZaczepienie.PrawyDolny:
				offset.x-=Wymiary.x;
				offset.y+=Wymiary.y;
				break;
			case eZaczepienie.LewyCenter:
				offset.y+=Wymiary.y*0.5f;
				break;
			case eZaczepienie.PrawyCenter:
				offset.x-=Wymiary.x;
				offset.y+=Wymiary.y*0.5f;
				break;
		}		
		newVertices[0].x+=offset.x;
		newVertices[0].y+=offset.y;
		newVertices[1].x+=offset.x;
		newVertices[1].y+=offset.y;
		newVertices[2].x+=offset.x;
		newVertices[2].y+=offset.y;
		newVertices[3].x+=offset.x;
		newVertices[3].y+=offset.y;
		mesh.vertices = newVertices;
	}
	
	/// <summary>
	/// Rebuilds while the object is selected in the editor, so field edits show at once.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Build();
	}
}
