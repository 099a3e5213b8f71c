using UnityEngine;

[System.Serializable]
[RequireComponent( typeof(MeshFilter) )]
[RequireComponent( typeof(MeshRenderer) )]
public class ShiftData
{
	public IDT_Enums.EShiftChannels	_Shift = IDT_Enums.EShiftChannels.TEXTURE;					// Which UV shifting feature is being used
	public Vector2	_ShiftSpeed = Vector2.zero;							// How fast UVs should shift
	public int		_MaterialIndex = 0;									// Which material index in material array to use
	public IDT_Enums.EMaterialInstance		_MaterialType = IDT_Enums.EMaterialInstance.SHARED;			// Whether to use a shared instance or clone the instance
	public string	_TextureChannel = "_MainTex";						// Which texture channel is being used for shifting
	public IDT_Enums.EUVChannel		_UVChannel = IDT_Enums.EUVChannel.UV;						// Which UV channel is being used for shifting
	
	[HideInInspector]
	public Material	m_Material = null;
}

/// <summary>
/// TEXTURE entries need a renderer with more than _MaterialIndex materials, and other entries need
/// a MeshFilter. All mesh entries share one mesh instance. Update relies on Start having set
/// m_Material or m_Mesh.
/// </summary>
public class IDT_UniversalShifter : MonoBehaviour
{
	public ShiftData[] _Shifts;											// All the shift definitions described above
	
	private Renderer	m_CoRenderer = null;							// Cached renderer componet
	private MeshFilter	m_CoMeshFilter = null;							// Cached mesh filter component
	/// <summary>
	/// MeshFilter.mesh hands this object its own copy of the mesh, so UV edits do not reach other
	/// objects that use the same asset.
	/// </summary>
	private Mesh		m_Mesh = null;									// If it is a mesh being shifted, we also need a instance of the mesh for this object
	
	private void Start()												// Setup the class
	{
		// Renderer.materials clones the materials. An INSTANCE entry therefore owns a private
		// copy, which OnDestroy destroys.
		m_CoRenderer = renderer;
		m_CoMeshFilter = GetComponent<MeshFilter>();
		
		//We need a renderer and if we have a mesh filter we need a mesh
		if ( m_CoRenderer )
		{
			//Cycle thru defined shifts
			foreach( ShiftData SD in _Shifts )
			{
				//Handle material shifts
				if( SD._Shift == IDT_Enums.EShiftChannels.TEXTURE )
				{
					//Grab the correct material based on instance being shared or cloned
					if( SD._MaterialType == IDT_Enums.EMaterialInstance.SHARED )
						SD.m_Material = m_CoRenderer.sharedMaterials[ SD._MaterialIndex ];
					else
						SD.m_Material = m_CoRenderer.materials[ SD._MaterialIndex ];
				}
				//Handle mesh UV shifts
				else if( m_CoMeshFilter )
				{
					//Make sure we have a mesh instance
					m_Mesh = m_CoMeshFilter.mesh;
				}
			}
		}
	}
	
	private void Update()												// Per frame tick, we need to adjust the uv by the shift speed
	{
		//Cycle thru defined shifts
		foreach( ShiftData SD in _Shifts )
		{
			//Handle material UV shifting
			if( SD._Shift == IDT_Enums.EShiftChannels.TEXTURE )
			{
				//Set the new texture offset
				Vector2 NewOffset = SD.m_Material.GetTextureOffset( SD._TextureChannel );
				// The offset moves _ShiftSpeed units per second of scaled time and freezes when
				// timeScale is 0.
				NewOffset += SD._ShiftSpeed * Time.deltaTime;
				
				//Need to reset the offsets once they are above 1 or below -1 for proper tiling
				if( NewOffset.x > 1.0f || NewOffset.x < -1.0f || NewOffset.y > 1.0f || NewOffset.y < -1.0f )			
				{
					// C# % keeps the sign: 1.2 becomes 0.2 and -1.3 becomes -0.3. A whole-number
					// shift leaves the tiled texture looking the same.
					NewOffset.x = NewOffset.x % 1;
					NewOffset.y = NewOffset.y % 1;
				}
				
				//Set the shifted offset
				SD.m_Material.SetTextureOffset( SD._TextureChannel, NewOffset );
			}
			else
			{
				//Handle UV Mesh shifting
				if( SD._UVChannel == IDT_Enums.EUVChannel.UV )
				{
					//Set the new UVs
					Vector2[] UVs = m_Mesh.uv;
					
					// Mesh UVs accumulate without wrapping, unlike texture offsets.
					for( int i = 0; i < UVs.Length; i++ )
						UVs[i] += ( SD._ShiftSpeed * Time.deltaTime );
					
					//Set the shifted UV's
					m_Mesh.uv = UVs;
					m_CoMeshFilter.mesh = m_Mesh;
				}
				else
				{
					//Set the new UVs
					Vector2[] UV2s = m_Mesh.uv2;
					
					for( int i = 0; i < UV2s.Length; i++ )
						UV2s[i] += ( SD._ShiftSpeed * Time.deltaTime );

					//Set the shifted UV's
					m_Mesh.uv2 = UV2s;
					m_CoMeshFilter.mesh = m_Mesh;
				}
			}
		}
	}
	
	private void OnDestroy()											// Called once we are destroyed
	{	
		//Check if object is valid and not destroyed
		if( m_CoRenderer )		
		{
			//Cycle thru defined shifts
			foreach( ShiftData SD in _Shifts )
			{
				//Destroy the material cloned for shifting; the shared one belongs to every object using it
				if( SD._Shift == IDT_Enums.EShiftChannels.TEXTURE && SD._MaterialType == IDT_Enums.EMaterialInstance.INSTANCE )
					DestroyImmediate( SD.m_Material );
			}
		}
	}
}
