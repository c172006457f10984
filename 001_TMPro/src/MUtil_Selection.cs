/*
 * Keeps a local copy of one mesh's vertices and triangle indices, plus world-space caches of
 * vertex positions, triangle centres and unique edge midpoints, so an editor tool can box-select
 * vertices, faces or edges on screen and then edit them. The constructor fills the caches in
 * dependency order. The editing methods (move, flip, split, bake) write their result back to the
 * mesh returned by pmp.getMesh() and then rebuild the caches they invalidated. Selecting, moving
 * and splitting read pmp.meshEditMode to choose which of three separate selection lists they use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Specialized;

public class MUtil_Selection{
	public MUtil_MeshMaster pmp;
    /// <summary>
    /// Local-space positions; moves write into this array first and then push the whole array back
    /// to the mesh.
    /// </summary>
    private Vector3[] verts;
	/// <summary>
	/// World-space copy of verts at the same indices, used for screen-space hit tests and for edge
	/// midpoints.
	/// </summary>
	public Vector3[] vertsInWorldSpace;
    /// <summary>
    /// All submeshes' index arrays joined in submesh order, so triangle k spans entries 3k..3k+2
    /// and code addresses a triangle by that flat start index.
    /// </summary>
    private int[] triangles;
    /// <summary>
    /// Parallel to triangles, with one entry per index rather than per triangle, recording the
    /// source submesh and where the triangle starts both inside that submesh and in the flat array.
    /// </summary>
    private MUtil_Tri[] submeshTris;
	/// <summary>
	/// Centroid of each triangle, indexed by triangle number k rather than by flat index.
	/// </summary>
	private Vector3[] trianglesInWorldSpace;
    /// <summary>
    /// selectedVerts holds vertex indices, selectedTris holds entries taken from submeshTris, and
    /// selectedEdges holds positions in edges, so it only means something while edges keeps the
    /// same order.
    /// </summary>
    private List<int> selectedVerts = new List<int>();
    private List<MUtil_Tri> selectedTris = new List<MUtil_Tri>();
    private List<int> selectedEdges = new List<int>();
    private List<MUtil_Edge> edges = new List<MUtil_Edge>();

/// <summary>
/// The steps run in dependency order: triangle centres and edge midpoints both read the world
/// vertices, and both need the flat triangle array to exist first.
/// </summary>
public MUtil_Selection(MUtil_MeshMaster p, Mesh m)
	{
	pmp = p;
    verts = m.vertices;
    generateVertsInWorldSpace();
    getTriangles();
    generateTrianglesInWorldSpace();
    generateEdgesInWorldSpace();
}
    /// <summary>
    /// Rebuilds triangles and submeshTris from the mesh, discarding any in-place edits to the flat
    /// array. Example with submesh 0 holding 6 indices and submesh 1 holding 3: for submesh 1 and v
    /// = 2, subTriIdx = 0 and idx = (6 + 2) / 3 * 3 = 6, the flat start of that triangle. The
    /// divisions are integer divisions, so FloorToInt only receives whole numbers.
    /// </summary>
    void getTriangles(){
		Mesh m = pmp.getMesh();
		
		List<int> t = new List<int>();
		List<MUtil_Tri> d  = new List<MUtil_Tri>();
		for(int o = 0; o < m.subMeshCount; o++){
		int[] mt = m.GetTriangles(o);//returns triangle array that dfeines the indicies of the verts array 
		for(int v = 0; v < mt.Length; v ++){//creates unique data id that holds which sub-mesh and group of triangles by index a triangle
				MUtil_Tri data = new MUtil_Tri();
				data.submesh = o;
				data.subTriIdx = Mathf.FloorToInt(v/3)*3 ;
				data.idx = Mathf.FloorToInt((t.Count + v)/3)*3;
				d.Add(data);
			}
			t.AddRange(mt);
		}
		triangles = t.ToArray();
		submeshTris = d.ToArray();
	}
	/// <summary>
	/// Returns the selected vertex indices with duplicates dropped, each stored as both key and
	/// value in first-selected order; outside vertex mode the result is always empty.
	/// </summary>
	OrderedDictionary getUniqueVertIndexes(){
		OrderedDictionary indexTouniqueVertIndex = new OrderedDictionary();
		if(pmp.meshEditMode == MUtil_MeshEditMode.vertices){
			for(int s = 0; s < selectedVerts.Count; s ++){
				if(!indexTouniqueVertIndex.Contains(selectedVerts[s])){
					indexTouniqueVertIndex.Add(selectedVerts[s],selectedVerts[s]);
				}
			}
		}
		return indexTouniqueVertIndex;
	}
	/// <summary>
	/// The array is reallocated on each call, so its length follows verts after splitEdges appends
	/// vertices.
	/// </summary>
	void generateVertsInWorldSpace(){
		vertsInWorldSpace = new Vector3[verts.Length];
		Matrix4x4 l2W = pmp.transform.localToWorldMatrix;
		for(int v = 0; v < verts.Length;v++)
		vertsInWorldSpace[v] = l2W.MultiplyPoint3x4(verts[v]);
	}
	/// <summary>
	/// Each centre is the mean of the triangle's three world positions; corners (0,0,0), (3,0,0)
	/// and (0,3,0) give (1,1,0).
	/// </summary>
	void generateTrianglesInWorldSpace(){
        trianglesInWorldSpace = new Vector3[triangles.Length/3];
        for (int v = 0; v < triangles.Length; v+=3)
            trianglesInWorldSpace[v / 3]  = (vertsInWorldSpace[triangles[v]] + 
                vertsInWorldSpace[triangles[v + 1]] + 
                vertsInWorldSpace[triangles[v + 2]]) / 3;

    }
    void generateEdgesInWorldSpace(){
        edges = new List<MUtil_Edge>();
        // Whether two edges count as the same, such as one shared by neighbouring triangles, is
        // decided by MUtil_Edge's equality and hash code. Only the first occurrence is kept,
        // carrying the flat start of the triangle it was first seen in. Because the list order
        // depends only on triangles, rebuilding it after a move keeps selectedEdges pointing at
        // the same edges.
        Dictionary<MUtil_Edge, object> checkForUnique = new Dictionary<MUtil_Edge, object>();
        for(int tri = 0; tri < triangles.Length; tri+=3){
            MUtil_Edge e0 = new MUtil_Edge(triangles[0+tri], triangles[1+tri], tri);
            MUtil_Edge e1 = new MUtil_Edge(triangles[1+tri], triangles[2+tri],  tri);
            MUtil_Edge e2 = new MUtil_Edge(triangles[2+tri], triangles[0+tri],  tri);
            if(!checkForUnique.ContainsKey(e0)){
                edges.Add(e0);
                checkForUnique.Add(e0, null);
            }
            if(!checkForUnique.ContainsKey(e1)){
                edges.Add(e1);
                checkForUnique.Add(e1, null);
            }
            if(!checkForUnique.ContainsKey(e2)){
                edges.Add(e2);
                checkForUnique.Add(e2, null);
            }
        }
        // Midpoints are computed once per kept edge, after deduplication.
        for(int edge = 0; edge < edges.Count; edge++){
            edges[edge].centerInWorld = ( vertsInWorldSpace[edges[edge].v1] + vertsInWorldSpace[edges[edge].v2])/2;
        }

    }
	/// <summary>
	/// alreadyMoved limits each vertex to one transform per call, so a vertex shared by several
	/// selected faces or edges is not moved once per reference. Its world copy is refreshed from
	/// the new local position.
	/// </summary>
	void _moveVert(Dictionary<int, object> alreadyMoved, int vIdx, Matrix4x4 comb, Matrix4x4 l2w){//moves a vert
		if(!alreadyMoved.ContainsKey(vIdx)){
			verts[vIdx] = comb.MultiplyPoint3x4(verts[vIdx]);
			vertsInWorldSpace[vIdx] = l2w.MultiplyPoint3x4(verts[vIdx]);
			alreadyMoved.Add(vIdx, null);
		}
	}
	public void applyToSelection(Matrix4x4 delta){//moves all selected verts based on the selection mode the tool is in operation
		Dictionary<int, object> alreadyMoved = new Dictionary<int, object>();
		Mesh m = pmp.getMesh();
		// verts is reloaded from the mesh only when it has never been filled.
		if(verts == null){
			verts = m.vertices;
        }
		
		Matrix4x4 l2w = pmp.transform.localToWorldMatrix;
		Matrix4x4 w2l = pmp.transform.worldToLocalMatrix;
		// delta is a world-space transform. Unity matrices apply right to left, so combined maps a
		// local point to world, applies delta, and maps it back to local, which lets the result go
		// straight into verts.
		Matrix4x4 combined = w2l * delta * l2w;
		if(pmp.meshEditMode == MUtil_MeshEditMode.vertices){
			for(int sel = 0; sel < selectedVerts.Count; sel++)
				_moveVert(alreadyMoved, selectedVerts[sel], combined, l2w);
		}else if(pmp.meshEditMode == MUtil_MeshEditMode.faces){
			for(int sel = 0; sel < selectedTris.Count; sel++){
				int tri = selectedTris[sel].idx;
				_moveVert(alreadyMoved, triangles[tri], combined, l2w);
				_moveVert(alreadyMoved, triangles[tri+1], combined, l2w);
				_moveVert(alreadyMoved, triangles[tri+2], combined, l2w);
            }
		}
		 else if(pmp.meshEditMode == MUtil_MeshEditMode.edges){
			for(int sel = 0; sel < selectedEdges.Count; sel++){
                int idx = selectedEdges[sel];
				_moveVert(alreadyMoved, edges[idx].v1, combined, l2w);
				_moveVert(alreadyMoved, edges[idx].v2, combined, l2w);
            }
		}
        // The whole array is written back, and all three caches are then rebuilt so later hit
        // tests see the new positions.
        m.vertices = verts;
        m.RecalculateBounds();//bounds used for culling and depth sorting?
        generateVertsInWorldSpace();
        generateTrianglesInWorldSpace();
        generateEdgesInWorldSpace();
    }
    /// <summary>
    /// Works in screen pixels from Camera.current.WorldToScreenPoint. The comparisons are strict,
    /// so a point exactly on the border is not selected: with minx = 10, a point at x = 10 is left
    /// out. Without Shift, the current mode's list is cleared and everything inside the box is
    /// added. With Shift, each item inside is toggled, added if absent and removed if already
    /// selected. The selected dictionary mirrors the list so membership checks do not scan it.
    /// </summary>
    public void selectWithinBox2(int minx, int maxx, int miny, int maxy){
		
		if(pmp.meshEditMode == MUtil_MeshEditMode.vertices){
			Dictionary<int, object> selected = new Dictionary<int, object>();
            List <int> sV = selectedVerts;
            if(!Event.current.shift){
                sV.Clear();
            }else{
                for (int i = 0; i < sV.Count;i++ ){
                    selected.Add(sV[i], null);
                }
            }
            // Vertices are tested by their own world position.
            for (int v = 0; v < vertsInWorldSpace.Length; v++){
                Vector2 sp = (Vector2)Camera.current.WorldToScreenPoint(vertsInWorldSpace[v]);
                if (sp.x < maxx && sp.y < maxy && sp.x > minx && sp.y > miny){
                    if(!selected.ContainsKey(v)){
                        sV.Add(v);
                        selected.Add(v, null);
                    }else{
                        sV.Remove(v);
                        selected.Remove(v);
                    }
                    
                }
                    
            }
        }else if(pmp.meshEditMode == MUtil_MeshEditMode.faces){

            Dictionary<MUtil_Tri, object> selected = new Dictionary<MUtil_Tri, object>();
            List <MUtil_Tri> sT = selectedTris;
            if(!Event.current.shift){
                sT.Clear();
            }else{
                for (int i = 0; i < sT.Count;i++ ){
                    selected.Add(sT[i], null);
                }
            }
            // Faces are tested by their centroid. submeshTris[v * 3] is the entry for the first
            // corner of triangle v; the list stores that entry, and later code reads idx and
            // subTriIdx from it.
            for (int v = 0; v < trianglesInWorldSpace.Length; v ++){
                Vector2 sp = (Vector2)Camera.current.WorldToScreenPoint(trianglesInWorldSpace[v]);
                if (sp.x < maxx && sp.y < maxy && sp.x > minx && sp.y > miny){
                    MUtil_Tri tri = submeshTris[v*3];
                    if(!selected.ContainsKey(tri)){
                        sT.Add(tri);
                        selected.Add(tri, null);
                    }else{
                        sT.Remove(tri);
                        selected.Remove(tri);
                    }
                }
                    
            }
        }else if(pmp.meshEditMode == MUtil_MeshEditMode.edges){
            Dictionary<int, object> selected = new Dictionary<int, object>();
            List <int> sI = selectedEdges;
            if(!Event.current.shift){
                sI.Clear();
            }else{
                for (int i = 0; i < sI.Count;i++ ){
                    selected.Add(sI[i], null);
                }
            }
            // Edges are tested by their midpoint, and the list stores the edge's position in
            // edges.
            for (int v = 0; v < edges.Count; v ++){
                Vector2 sp = (Vector2)Camera.current.WorldToScreenPoint(edges[v].centerInWorld);
                if (sp.x < maxx && sp.y < maxy && sp.x > minx && sp.y > miny){
                    
                    if(!selected.ContainsKey(v)){
                        sI.Add(v);
                        selected.Add(v, null);
                    }else{
                        sI.Remove(v);
                        selected.Remove(v);
                    }
                }
                    
            }
        }
    }
    void drawMarker(Vector3 v, Color col){
    }
    public void drawSelection(){
	}
	/// <summary>
	/// Replaces any label at v with the old text plus a comma and s, so the text always starts with
	/// a comma: a first call with "3" stores ",3", and a second call with "7" gives ",3,7".
	/// </summary>
	void _extendLabel(Dictionary<Vector3, string> pointLabel, Vector3 v, string s){
		string st = string.Empty;
		if(pointLabel.ContainsKey(v)){
			st = pointLabel[v];
			pointLabel.Remove(v);
		}
		pointLabel.Add(v, st + "," + s);
	}

	public void drawLabels(){
    }

    /// <summary>
    /// Only the vertex selection is consulted, so in face or edge mode this returns the object's
    /// position unless vertices are also selected.
    /// </summary>
    public Vector3 getCursorLocation(){
		if(selectedVerts.Count > 0){//returns the world position the cursor is currently located (placed on the first selected vert)
			return (pmp.transform.localToWorldMatrix.MultiplyPoint3x4(verts[selectedVerts[0]]));
		}
		return pmp.transform.position;
	}
    public void flipTriangles(){
        // flippedVerts ensures each vertex normal is negated once, even when several selected
        // triangles share it; a second negation would restore the original.
        Dictionary<int, object> flippedVerts = new Dictionary<int, object>();
        // Both checks return before the mesh is read or changed.
        if(pmp.meshEditMode != MUtil_MeshEditMode.faces){
            Debug.LogWarning("Can only flip faces in face edit mode");
            return;
        }
        if(selectedTris.Count == 0){
            Debug.LogWarning("No faces selected");
            return;
        }
        Mesh mesh = pmp.getMesh();//saves off mesh prop to edit than will put it back later
        // Swapping a triangle's first two indices reverses its winding, so (a, b, c) becomes (b,
        // a, c). The per-submesh arrays are edited through subTriIdx because they are what
        // SetTriangles takes back.
        int[][] smTris = new int[mesh.subMeshCount][];//saves off each sub mesh triangle array 
        Vector3[] normals = mesh.normals;

        for(int i = 0; i < smTris.Length; i++){
            smTris[i] = mesh.GetTriangles(i);
        }
        for(int t = 0; t < selectedTris.Count; t++){

            int subTriIdx = selectedTris[t].subTriIdx;//we just hard swap the verts in the triangles array to flip their normals
            int[] subTriArray = smTris[selectedTris[t].submesh];
            int swap = subTriArray[subTriIdx];
            subTriArray[subTriIdx] = subTriArray[subTriIdx + 1];
            subTriArray[subTriIdx + 1] = swap;
            if(!flippedVerts.ContainsKey(subTriArray[subTriIdx])){//flip the normals of the triangles we flipped
                normals[subTriArray[subTriIdx]] = -normals[subTriArray[subTriIdx]];
                flippedVerts.Add(subTriArray[subTriIdx], null);
            }
            if(!flippedVerts.ContainsKey(subTriArray[subTriIdx+1])){
                normals[subTriArray[subTriIdx+1]] = -normals[subTriArray[subTriIdx+1]];
                flippedVerts.Add(subTriArray[subTriIdx+1], null);
            }
             if(!flippedVerts.ContainsKey(subTriArray[subTriIdx+2])){
                normals[subTriArray[subTriIdx+2]] = -normals[subTriArray[subTriIdx+2]];
                flippedVerts.Add(subTriArray[subTriIdx+2], null);
            }
        }
        // Submesh arrays keep their lengths, so the submesh layout is unchanged. Vertex positions
        // are unchanged too, so the world vertex cache is not rebuilt.
        for(int m = 0; m < smTris.Length; m++){
            mesh.SetTriangles(smTris[m], m);
        }//retern modified triangles
        mesh.normals = normals;//return modified normals
        getTriangles();//regenerate triangle and edge cache based on new mesh data
        generateTrianglesInWorldSpace();
        generateEdgesInWorldSpace();
        Debug.Log("Flipped normals of " + selectedTris.Count + " faces");
    }
    /// <summary>
    /// Gives chosen triangle corners their own copies of shared vertices, so each copy can carry
    /// that triangle's flat face normal. Clones collect in the appended lists, copying every
    /// per-vertex channel the mesh has. Triangles and the per-submesh arrays are repointed to the
    /// clones. The mesh itself is rebuilt only at the end, so an abort leaves it untouched.
    /// </summary>
    public void splitEdges(){
        Debug.Log("Splitting normals");
        Mesh mesh = pmp.getMesh();
        Vector3[] norms = mesh.normals;//store off normal 
        Color[] cols = mesh.colors;//store off colors
        Vector4[] tangs = mesh.tangents;//store off tangents
        Vector2[] uvs  = mesh.uv;//store off uvs
        Vector2[] uv2s = mesh.uv2;//store off uvs
        Vector2[] uv3s = mesh.uv3;//store off uvs
        BoneWeight[] bwswts = mesh.boneWeights;//store off bone weights

        if(norms.Length == 0){//normals are necessary for tangents, so if there arent any there we cant do anything
            Debug.Log("Mesh has no normals to split.");
            return;
        }
        List<Vector3> appendedVerts = new List<Vector3>();
        List<Vector3> appendedNormals = new List<Vector3>();
        List<Vector4> appendedTangents = new List<Vector4>();
        List<Vector2> appendedUV1 = new List<Vector2>();
        List<Vector2> appendedUV2 = new List<Vector2>();
        List<Vector2> appendedUV3 = new List<Vector2>();
        List<Color> appendedColors = new List<Color>();
        List<BoneWeight> appendedBoneWeights = new List<BoneWeight>();

        Dictionary<int, Vector3> triTonormTable = new Dictionary<int, Vector3>();//this table holds off the new normals we are going to build based off per triangle norms that we discard later
        int[] vertCount = new int[verts.Length];
        // Each triangle's unit face normal comes from the cross product of two of its sides, so
        // its direction follows the winding. vertCount counts how many triangle corners reference
        // each vertex.
        for(int tr = 0; tr < triangles.Length; tr +=3){
            int v1 = triangles[tr];
            int v2 = triangles[tr+1];
            int v3 = triangles[tr+2];
            vertCount[v1]++;
            vertCount[v2]++;
            vertCount[v3]++;
            Vector3 triNormal = Vector3.Cross(verts[v2] - verts[v1], verts[v3] - verts[v1]);
            triNormal.Normalize();
            triTonormTable.Add(tr, triNormal);
        }
        // The submesh arrays are edited alongside triangles because they are what gets written
        // back; submeshTris translates a flat index into a position in them.
        int[][] submeshTriangles = new int[mesh.subMeshCount][];
        for (int t = 0; t < submeshTriangles.Length; t++){
            submeshTriangles[t] = mesh.GetTriangles(t);
        }
        if(pmp.meshEditMode == MUtil_MeshEditMode.vertices){//we also break them off when moved in vert mode
            // The first corner that uses a selected vertex keeps the original, and each later
            // corner gets a fresh clone carrying its own triangle's face normal. A vertex used by
            // four triangles ends as the original plus three clones.
            Dictionary<int, object> seen = new Dictionary<int, object>();
            OrderedDictionary idxToUnqiueIdx = getUniqueVertIndexes();
            // Only a warning: with nothing selected the loop below makes no clones.
            if(idxToUnqiueIdx.Count == 0){
                Debug.LogWarning("No vertices selected");
            }
            for(int t = 0; t < triangles.Length; t++){
                int v = triangles[t];
                if(idxToUnqiueIdx.Contains(v)){
                    if(!seen.ContainsKey(v)){//in vertex mode we just need to double check we havnt seen this vert index
                        seen.Add(v, null);
                    }else{
                        int baseRef = Mathf.FloorToInt(t/3)*3;//we have to do a little math to maintain triangle integrity when appending the submesh triangles
                        // offsetTri is the corner within the triangle: for t = 7, baseRef = 6 and
                        // offsetTri = 1.
                        int offsetTri = (t - baseRef);
                        // Clones are placed after the original vertices, so a clone's index is
                        // verts.Length plus its position in the list: with 100 vertices, the first
                        // clone gets index 100.
                        appendedVerts.Add(verts[v]);
                        if(norms.Length > 0)
                            appendedNormals.Add(triTonormTable[baseRef]);
                        if(tangs.Length > 0)
                            appendedTangents.Add(tangs[v]);
                        if(uvs.Length > 0)
                            appendedUV1.Add(uvs[v]);
                        if(cols.Length > 0)
                            appendedColors.Add(cols[v]);
                        if(uv2s.Length > 0)
                            appendedUV2.Add(uv2s[v]);
                        if(uv3s.Length > 0)
                            appendedUV3.Add(uv3s[v]);
                        if(bwswts.Length > 0)
                            appendedBoneWeights.Add(bwswts[v]);
                        triangles[t] = verts.Length + appendedVerts.Count - 1;//update new triangles with the last vert we cloned
                        MUtil_Tri metaData = submeshTris[t];//grab metadata about the triangle we are swapping around 

                        submeshTriangles[metaData.submesh][metaData.subTriIdx + offsetTri] = triangles[t];//set the triangle in the appropriate submesh to the new vert
                        //setting the submesh triangles here wont effect the original trianagle array cache used in world space generation - setting the correct world space verts requires
                        //use to know the index into the verts array to.
                    }
                }
            }
        }
        if(pmp.meshEditMode == MUtil_MeshEditMode.faces){
            
            if(selectedTris.Count == 0){
                Debug.LogWarning("No triangles selected");
            }
            // A still-shared vertex on a selected triangle is cloned and its count lowered. Once
            // only one corner still uses a vertex, that vertex's own normal is overwritten
            // instead. Example: a vertex shared by three triangles, two of them selected, is
            // cloned twice, and the original stays with the unselected triangle.
            for(int sel = 0; sel < selectedTris.Count; sel ++){
                MUtil_Tri meta = selectedTris[sel];
                for(int v = 0; v < 3; v ++){
                    int triV = triangles[meta.idx + v];
                    if( vertCount[triV] > 1){
                        appendedVerts.Add(verts[triV]);
                        if(norms.Length > 0)
                            appendedNormals.Add(triTonormTable[meta.idx]);
                        if(tangs.Length > 0)
                            appendedTangents.Add(tangs[triV]);
                        if(uvs.Length > 0)
                            appendedUV1.Add(uvs[triV]);
                        if(cols.Length > 0)
                            appendedColors.Add(cols[triV]);
                        if(uv2s.Length > 0)
                            appendedUV2.Add(uv2s[triV]);
                        if(uv3s.Length > 0)
                            appendedUV3.Add(uv3s[triV]);
                        if(bwswts.Length > 0)
                            appendedBoneWeights.Add(bwswts[triV]);
                        triangles[meta.idx + v] =  verts.Length + appendedVerts.Count - 1;
                        MUtil_Tri mMeta = submeshTris[meta.idx + v];
                        submeshTriangles[mMeta.submesh][mMeta.subTriIdx + v] = triangles[meta.idx + v];
                        vertCount[triV] = vertCount[triV] - 1;
                    }else{//the last normal to use a vert array feature is this one - so we can use use here too while neglecting the complicated triangle indices
                        //if a vert is on an edge and belongs to multiple triangles we have to clone the vert again - and let this be able to be rebuilt when its the last
                        //time the vert is referenced
                        norms[triV] = triTonormTable[meta.idx];
                    }
                }
            }
        }
        if(pmp.meshEditMode == MUtil_MeshEditMode.edges){
            
            if(selectedEdges.Count == 0){
                Debug.LogWarning("No edges selected.");
            }
            for(int sel = 0; sel < selectedEdges.Count; sel ++){
                // Each endpoint is split only on the one triangle recorded in the edge, using that
                // triangle's face normal.
                MUtil_Edge edge = edges[selectedEdges[sel]];
                int triBase = edge.triangleIdx;
                for(int v = 0; v < 2; v ++){
                    int e1 = 0;
                    if(v == 0){
                        e1 = edge.v1;
                    }else{
                        e1 = edge.v2;
                    }
                    // This finds which corner of the edge's recorded triangle holds the vertex. It
                    // stays -1 when no corner holds it any more, and that vertex is then skipped.
                    if(vertCount[e1] > 1){//here we just grab the offset of the verts and apend them directly rather than grab the triangle index based on globalTriIndex
                        int e2 = -1;
                        if(triangles[triBase] == e1)
                            e2 = 0;
                        if(triangles[triBase+1] == e1)
                            e2 = 1;
                        if(triangles[triBase+2] == e1)
                            e2 = 2;
                        if(e2 < 0)
                            continue;

                        appendedVerts.Add(verts[e1]);
                        if(norms.Length > 0)
                            appendedNormals.Add(triTonormTable[triBase]);
                        if(tangs.Length > 0)
                            appendedTangents.Add(tangs[e1]);
                        if(uvs.Length > 0)
                            appendedUV1.Add(uvs[e1]);
                        if(cols.Length > 0)
                            appendedColors.Add(cols[e1]);
                        if(uv2s.Length > 0)
                            appendedUV2.Add(uv2s[e1]);
                        if(uv3s.Length > 0)
                            appendedUV3.Add(uv3s[e1]);
                        if(bwswts.Length > 0)
                            appendedBoneWeights.Add(bwswts[e1]);
                        triangles[triBase + e2] =  verts.Length + appendedVerts.Count - 1;
                        MUtil_Tri mMeta = submeshTris[triBase + e2];
                        submeshTriangles[mMeta.submesh][mMeta.subTriIdx + e2] = triangles[triBase + e2];
                    }
                    else{
                        norms[e1] = triTonormTable[triBase];
                    }
                }
            }
        }
        // getTriangles reloads triangles and submeshTris from the still unchanged mesh, because
        // the loops above rewrote triangles in place.
        if(appendedVerts.Count + verts.Length > 65535){//we just abort operation if users try and blow past the sim
            Debug.LogError("Splitting edges will result in a mesh larger than 65k. Could not split edges");
            getTriangles();
            return;
        }
        // The clone indices computed above assume the appended entries follow the originals in
        // order. Each channel is written back below only if the mesh had it, so absent channels
        // stay absent.
        Vector3[] newVerts = MUtil_ArrayUtils<Vector3>.combineArrays(verts, appendedVerts);
        Vector3[] newNormals = MUtil_ArrayUtils<Vector3>.combineArrays(norms, appendedNormals);
        Vector4[] newTangents = MUtil_ArrayUtils<Vector4>.combineArrays(tangs, appendedTangents);
        Vector2[] new1UVs = MUtil_ArrayUtils<Vector2>.combineArrays(uvs, appendedUV1);
        Color[] newColors = MUtil_ArrayUtils<Color>.combineArrays(cols, appendedColors);
        Vector2[] new2UVs = MUtil_ArrayUtils<Vector2>.combineArrays(uv2s, appendedUV2);
        Vector2[] new3UVs = MUtil_ArrayUtils<Vector2>.combineArrays(uv3s, appendedUV3);
        BoneWeight[] newBoneWeights = MUtil_ArrayUtils<BoneWeight>.combineArrays(bwswts, appendedBoneWeights);
        // Bind poses are read before Clear, which discards them along with every other channel and
        // the triangles.
        Matrix4x4[] bPoses = mesh.bindposes;
        mesh.Clear();
        // Vertices are assigned before the triangles because SetTriangles rejects indices beyond
        // the current vertex count. verts switches to the longer array so clone indices into it
        // stay valid.
        mesh.vertices = newVerts;
        verts = newVerts;
        if(norms.Length > 0)
            mesh.normals = newNormals;
        if(tangs.Length > 0)
            mesh.tangents = newTangents;
        if(uvs.Length > 0)
            mesh.uv = new1UVs;
        if(cols.Length > 0)
            mesh.colors = newColors;
        if(uv2s.Length > 0)
            mesh.uv2 = new2UVs;
        if(uv3s.Length > 0)
            mesh.uv3 = new3UVs;
        if(bwswts.Length > 0)
            mesh.boneWeights = newBoneWeights;
        if(bPoses.Length > 0)
            mesh.bindposes = bPoses;
        // The submesh count is set before SetTriangles so that every submesh index exists.
        mesh.subMeshCount = submeshTriangles.Length;
        for(int t = 0; t < submeshTriangles.Length; t++){
            mesh.SetTriangles(submeshTriangles[t], t);

        }
        // triangles already holds the repointed indices, so the caches are rebuilt straight from
        // it.
        generateVertsInWorldSpace();
        generateTrianglesInWorldSpace();
        generateEdgesInWorldSpace();
    }
    /// <summary>
    /// Moves the object's transform into the vertex data. Positions go through the full
    /// local-to-world matrix, while normals and tangents are only rotated. The transform is then
    /// reset, so the object looks the same in the world. Skinned meshes are refused before anything
    /// changes.
    /// </summary>
    public void bakeTransform(){
        SkinnedMeshRenderer smr = pmp.GetComponent<SkinnedMeshRenderer>();
        if(smr != null){
            Debug.LogError("Cannot bake transform for skinned meshes");
            return;
        }
        Mesh m = pmp.getMesh();
        Vector3[] newVerts = m.vertices;
        Vector3[] newNormals = m.normals;
        Vector4[] newTangents = m.tangents;
        Matrix4x4 transMat = pmp.transform.localToWorldMatrix;
        Quaternion rotMat = pmp.transform.rotation;
        for(int v = 0; v < newVerts.Length; v ++){
            newVerts[v] = transMat.MultiplyPoint(newVerts[v]);
            if(newNormals.Length != 0)
                newNormals[v] = rotMat * newNormals[v];
            if(newTangents.Length != 0){
                // A tangent's w holds its handedness sign; it is saved because the rotation works
                // on the xyz part only.
                float store = newTangents[v].w;
                newTangents[v] = (rotMat * (Vector3)newTangents[v]);
                newTangents[v].w = store;
            }
        }
        m.vertices = newVerts;
        m.normals = newNormals;
        m.tangents = newTangents;
        m.RecalculateBounds();
        // The reset happens after the baked data is written, so the world appearance stays the
        // same.
        pmp.transform.position = Vector3.zero;
        pmp.transform.rotation = Quaternion.identity;
        pmp.transform.localScale = Vector3.one;
        // verts is reread so the caches below follow the baked positions.
        verts = m.vertices;
        generateVertsInWorldSpace();
        generateTrianglesInWorldSpace();
        generateEdgesInWorldSpace();
    }
}
