/*
 * Editor-side tool that finds the mesh shared by the object's MeshFilter or SkinnedMeshRenderer,
 * dumps its vertex, UV, normal, colour, tangent, bone and triangle data to the console, and passes
 * edits to a selection object. Editing calls go through getSelection, which builds the selection
 * once and caches it. They then call refreshStats, which rebuilds meshDescription so the text
 * summary matches the mesh after each change. refresh drops the cached mesh and selection before
 * rebuilding both, so a replaced mesh is picked up.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor as well, which is why Start checks
/// Application.isPlaying before warning.
/// </summary>
[AddComponentMenu("Mesh/Mesh Master")]
[ExecuteInEditMode]
public class MUtil_MeshMaster : MonoBehaviour
{
	public float	normalSize = 0.5f;
	public bool		showNormals;
	public bool		showFaceNormals;
	public bool		showTangents;
	public bool		drawBones;
	public bool		drawLabels;
	public int		printIndex = 0;
	public int		uvFieldToTexture = 0;
	public int		uvFieldToGenerate = 0;
	public int		uvImageWidth = 1024;
	public int		uvImageHeight = 1024;
	public int		uvImageSubmesh = 0;
	public MUtil_MeshEditMode meshEditMode;
	/// <summary>
	/// A null value means the selection will be built on the next getSelection call; refresh sets
	/// it back to null.
	/// </summary>
	public MUtil_Selection selection = null;																// current selection
	/// <summary>
	/// Written only by refreshStats, which replaces the whole text on every call.
	/// </summary>
	public string meshDescription = string.Empty;															// a description of the mesh

	/// <summary>
	/// Reassigned from getMesh by the print methods and recalculateNormals, and cleared by refresh.
	/// </summary>
	private Mesh target;

	/*
	 * Gets the selection. Creates it if needed
	 */
	public MUtil_Selection getSelection()
	{
		// Caching means every caller shares one selection instance until refresh clears it.
		if(this.selection != null)
			return this.selection;																			// return our existing selection

		Mesh mesh = this.getMesh();																			// get our mesh
		// With no mesh the method logs and returns null, and the selection field stays null, so
		// drawSelection's null check skips drawing.
		if (mesh == null)																					// if no mesh
		{
			Debug.Log ("This object has no mesh. MUtil_MeshMaster m_component must be attached to an object with a MeshFilter or SkinnedMeshRenderer attached.");
			return null;
		}
		
		this.selection = new MUtil_Selection(this, mesh);													// create a new selection
		return this.selection;

	}

	public void refresh()
	{
		// Both caches are cleared first so the following getSelection builds a new selection
		// against the current mesh.
		this.target = null;
		this.selection = null;
		this.getSelection();
		this.refreshStats();
	}

	public void applyToSelection(Matrix4x4 m2)
	{
		if(!this.isMeshGoodToModify())	return;

		this.getSelection().applyToSelection(m2);
		// Stats are rebuilt after every edit so counts such as vertices and triangles in
		// meshDescription stay current.
		this.refreshStats();
	}

	public void drawSelection()
	{
		this.getSelection();
		if (this.selection != null)
			this.selection.drawSelection ();
	}

	public Mesh getMesh()
	{
		// A MeshFilter takes priority, so on an object with both components the
		// SkinnedMeshRenderer's mesh is never returned.
		MeshFilter meshFilter = GetComponent<MeshFilter>();													// get the meshfilter component
		if (meshFilter != null)
			return meshFilter.sharedMesh;																	// send back the mesh
		else
		{
			SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();									// find a skinned mesh renderer
			if (skin != null)
				return skin.sharedMesh;
		}
		return null;																						// nothing here
	}

	public void printVerts()
	{
		this.target = this.getMesh();
		Vector3 [] myVerts = this.target.vertices;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i].ToString("G")+"\n";
		Debug.Log("Vertices ("+myVerts.Length+"): "+job);
	}

	public void printBindPoses()
	{
		this.target = this.getMesh();
		Matrix4x4 [] myBindPoses = this.target.bindposes;
		string job = string.Empty;
		for (int i = 0; i < myBindPoses.Length; i++)
			job +=i+":"+myBindPoses[i].ToString("G")+"\n";
		Debug.Log("bindPoses ("+myBindPoses.Length+") "+job);
	}

	public void printBones()
	{
		// Bones belong to the renderer, not the mesh, so this looks the component up directly
		// instead of using getMesh.
		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();										// find a skinned mesh renderer
		if (smr != null)
		{
			Transform [] bones = smr.bones;
			string job = string.Empty;
			for (int i = 0; i < bones.Length; i++)
				job +=i+":"+bones[i].ToString()+"\n";
			
			Debug.Log("Bones ("+bones.Length+"): "+job);
		}
		else
			Debug.LogError("No SkinnedMeshRenderer m_component, can't print bones");
	}

	public void printBoneWeights()
	{
		this.target = this.getMesh();
		BoneWeight [] bones = this.target.boneWeights;
		string job = string.Empty;
		for (int i = 0; i < bones.Length; i++)
		{
			// Each line lists the vertex index followed by four (boneIndex, weight) pairs.
			job +=i+":";
			job +="("+bones[i].boneIndex0+", "+bones[i].weight0.ToString("G")+"), ";
			job +="("+bones[i].boneIndex1+", "+bones[i].weight1.ToString("G")+"), ";
			job +="("+bones[i].boneIndex2+", "+bones[i].weight2.ToString("G")+"), ";
			job +="("+bones[i].boneIndex3+", "+bones[i].weight3.ToString("G")+")\n";
		}
		
		Debug.Log("BoneWeights ("+bones.Length+"): "+job);
	}

	public void printUVs()
	{
		this.target = this.getMesh();
		Vector2 [] myVerts = this.target.uv;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("UVs: "+job);
	}
	
	public void printUV1s()
	{
		this.target = this.getMesh();
		Vector2 [] myVerts = this.target.uv2;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("UV1s: "+job);
	}

	public void printUV2s()
	{
		this.target = this.getMesh();
		Vector2 [] myVerts = this.target.uv2;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("UV2s: "+job);
	}

	public void printNormals()
	{
		this.target = this.getMesh();
		Vector3 [] myVerts = this.target.normals;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("Normals: "+job);
	}

	public void printColors()
	{
		this.target = this.getMesh();
		Color [] myVerts = this.target.colors;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("Colors: "+job);
	}
	
	public void printTangents()
	{
		this.target = this.getMesh();
		Vector4 [] myVerts = this.target.tangents;
		string job = string.Empty;
		for (int i = 0; i < myVerts.Length; i++)
			job +=i+":"+myVerts[i]+"\n";
		Debug.Log("Tangents: "+job);
	}
	
	public void printTriangles()
	{
		this.target = this.getMesh();
		// With zero or one submesh the flat triangles array is enough. Index i/3 is the triangle
		// number, so i = 6 prints triangle 2 from tris[6], tris[7] and tris[8].
		if(this.target.subMeshCount <= 1)														// simple print if no submeshes involved
		{
			int [] tris = this.target.triangles;
			string job = string.Empty;
			for (int i = 0; i < tris.Length; i += 3)
				job +=(i/3)+":"+tris[i]+","+tris[i+1]+","+tris[i+2]+"\n";
			Debug.Log("Triangles ("+tris.Length/3+"): "+job);
		}
		else
		{
			string job = string.Empty;
			for(int j=0;j<this.target.subMeshCount;j++)
			{
				// Triangle numbering restarts at 0 for each submesh.
				int [] tris = this.target.GetTriangles(j);
				job += "Submesh "+j+" Triangles ("+tris.Length/3+")\n";
				for (int i = 0; i < tris.Length; i += 3)
					job +=(i/3)+":"+tris[i]+","+tris[i+1]+","+tris[i+2]+"\n";
			}
			Debug.Log(job);
		}
	}



	/*
	 * below are normal editing functions
	 */
	public void flipNormals()
	{
		if(!this.isMeshGoodToModify()) return;
		Debug.Log("Flipping face normals");
		// Flipping works on triangles, so it is refused unless the edit mode is faces.
		if(this.meshEditMode != MUtil_MeshEditMode.faces)
		{
			Debug.LogError("Must be in faces mode to flip face normals");
			return;
		}
		this.getSelection().flipTriangles();
		this.refreshStats();
	}

	public void splitEdges()
	{
		if(!this.isMeshGoodToModify()) return;
		this.getSelection().splitEdges();
		this.refreshStats();
	}

	public void bakeTransform()
	{
		if(!this.isMeshGoodToModify()) return;
		this.getSelection().bakeTransform();
		this.refreshStats();
	}

	/*
	 * returns a list of integers that reference submeshs that share the same vertex indecies
	 * if a submesh dosn't share indecies with any other submeshes it will be null
	 */
	public List<int>[] findOverlappingSubmeshs()
	{
		Mesh mes = this.getMesh();
		// One slot per submesh, and a slot stays null when that submesh shares no vertex index.
		// Starting i at 1 with j below i visits each pair once, and each hit is recorded in both
		// slots. Example: if submesh 2 shares an index with submesh 0, overlaps[0] becomes {2} and
		// overlaps[2] becomes {0}.
		List<int>[] overlaps = new List<int>[mes.subMeshCount];
		
		for (int i = 1; i < mes.subMeshCount; ++i)
		{
			int [] tri1 = mes.GetTriangles(i);
			for(int j = 0;j < i; j++)
			{
				// verts1 is rebuilt for each j because IntersectWith shrinks it in place.
				HashSet<int> verts1 = new HashSet<int>();   
				this._addRange(verts1, tri1);

				HashSet<int> verts2 = new HashSet<int>();   
				this._addRange(verts2, mes.GetTriangles(j));
				
				verts1.IntersectWith(verts2);
				
				if (verts1.Count > 0)
				{
					if(overlaps[i] == null)
						overlaps[i] = new List<int>();
					overlaps[i].Add(j);
					
					if(overlaps[j] == null)
						overlaps[j] = new List<int>();
					overlaps[j].Add(i);
				}
			}
		}
		return overlaps;
	}

	/// <summary>
	/// Repeated indices collapse, because the set keeps each value once.
	/// </summary>
	private void _addRange(HashSet<int> addHere, int[] toAdd)
	{
		foreach(int i in toAdd)
			addHere.Add(i);
	}

	public void unwrapTextureUVs()
	{
	}

	/*
	 * re calculates face Normals
	 */
	public void recalculateNormals()
	{
		if(!this.isMeshGoodToModify()) return;
		this.target = this.getMesh();
		// This recalculates normals on the shared mesh asset directly, not through the selection.
		this.target.RecalculateNormals();
		this.refreshStats();
	}

	public void unwrapLightmapUVs()
	{
	}

	public void drawVisualization()
	{
	}

	private bool isMeshGoodToModify()
	{
		return true;
	}

	void Start()
	{
		if(Application.isPlaying) 
			Debug.LogWarning ("Object "+name+" has a MUtil_MeshMaster m_component attached. This m_component is only usefull in the editor.");
	}

	private void refreshStats()
	{
		Mesh mes = this.getMesh ();

		int numVerts = mes.vertexCount;
		int numSubMeshes = mes.subMeshCount;
		// mes.triangles joins every submesh, so this is the total triangle count.
		int numTriangles = mes.triangles.Length / 3;
		bool hasNormals = mes.normals.Length > 0;
		bool hasTangents = mes.tangents.Length > 0;
		bool hasColor = mes.colors.Length > 0;
		bool hasUVs = mes.uv.Length > 0;
		bool hasUV1s = mes.uv2.Length > 0;
		bool hasUV2s = mes.uv2.Length > 0;
		bool hasBones = mes.boneWeights.Length > 0;
		int  bindPoses = mes.bindposes.Length;

		this.meshDescription = "vertices: "+numVerts+"\ntriangles: "+numTriangles+"\n";
		string channels = string.Empty;
		// A channel is listed when its array is non-empty, and each entry keeps a trailing comma.
		if(hasNormals) 	channels +=" normals, ";
		if(hasTangents) channels +=" tangents, ";
		if(hasColor) 	channels +=" colors, ";
		if(hasUVs) 		channels +=" uv, ";
		if(hasUV1s) 	channels +=" uv1, ";
		if(hasUV2s) 	channels +=" uv2, ";
		if(hasBones) 	channels +=" bones, ";
		this.meshDescription +="channels: "+channels+"\n";

		// find submeshes that use the same vertex indecies
		List<int>[] sharingSubmeshes = this.findOverlappingSubmeshs();

		this.meshDescription +="bind poses: "+bindPoses+"\n";
		// Per-submesh lines are written only when there is more than one submesh.
		if(numSubMeshes > 1)
		{
			this.meshDescription +="number of submeshes: "+numSubMeshes+"\n";
			for(int i =0; i<numSubMeshes;i++)
			{
				int [] subVerts = mes.GetTriangles (i);
				this.meshDescription +="   submesh "+i+": "+subVerts.Length/3 + " triangles ";
				
				// Example output for a submesh overlapping submeshes 0 and 2: " shares verts with
				// submesh(0,2,)".
				if(sharingSubmeshes[i] != null)
				{
					this.meshDescription += " shares verts with submesh(";
					for (int z=0; z<sharingSubmeshes[i].Count; z++)
					{
						this.meshDescription += sharingSubmeshes[i][z]+",";
					}
					this.meshDescription += ")";
				}
				
				this.meshDescription +="\n";
			}
		}

		Renderer r = GetComponent<Renderer>();
		this.meshDescription +="LightmapIndex:"+r.lightmapIndex+"\n";	// useful to know to determine wich UV set can be used as lightmap
	}
}
