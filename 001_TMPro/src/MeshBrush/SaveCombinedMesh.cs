/*
 * Removes its own component on Start, leaving the GameObject untouched.
 */
using UnityEngine;

namespace MeshBrush
{
	public class SaveCombinedMesh : MonoBehaviour
	{
		void Start()
		{
			Destroy(this);
		}
	}
}
