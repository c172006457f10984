// Plain stand-in for the Unity editor's UnityEditor namespace. The scripts outside `#if
// UNITY_EDITOR` (the VoxelBusters utility files) import it but use nothing from it; this only
// declares the namespace, with the editor's application class and nothing in it.
namespace UnityEditor
{
    public static class EditorApplication { }
}
