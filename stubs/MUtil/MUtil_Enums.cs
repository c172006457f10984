// Stand-in for the enums of the MUtil mesh utilities (global namespace) whose other files are in
// the game's folder: the mesh selection mode and the UV channel to draw.
public enum MUtil_MeshEditMode
{
    vertices,
    faces,
    edges,
}

public enum UVType
{
    uv,
    uv1,
}
