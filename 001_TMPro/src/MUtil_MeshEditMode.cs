/*
 * 	What a mesh edit selects: single vertices, whole faces (triangles) or edges
 */
public enum MUtil_MeshEditMode
{
	vertices,
	faces,
	edges
}
