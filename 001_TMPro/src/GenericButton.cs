/*
 * Button that sets its TextMeshPro label and can move itself under another UI transform.
 */
using UnityEngine;

public class GenericButton : MonoBehaviour
{
	[SerializeField]
	private TMPro.TMP_Text m_textPro;
	
	public string Text { set { m_textPro.text = value; } }

	public void SetParent(Transform parent)
	{
		var text = GetComponent<RectTransform>();
		text.SetParent(parent);
		// Local values are reset so the button sits on the parent's anchor, unrotated and
		// unscaled.
		text.anchoredPosition3D = Vector3.zero;
		text.localRotation = Quaternion.identity;
		text.localScale = Vector3.one;
	}
}
