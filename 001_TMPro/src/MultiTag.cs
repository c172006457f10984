using UnityEngine;

/// <summary>
/// Gives an object more tags than its single Unity tag (for example the ground kinds footsteps
/// react to).
/// </summary>
public class MultiTag : MonoBehaviour
{
    [SerializeField]
    private string[] m_tags = new string[0];

    public string[] Tags
    {
        get { return m_tags; }
    }
}
