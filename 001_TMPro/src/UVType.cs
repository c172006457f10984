/*
 * 	Which UV channel of a mesh to draw: uv or uv1 (the second channel, Mesh.uv2)
 */
public enum UVType
{
	uv,
	uv1
}
