/*
 * Shows one toggle pip per page as children of a toggle group, so the page count is the child
 * count and turning a pip on marks the current page. Awake begins with one pip on page 0.
 * SetPageCount grows or shrinks the children, and SetPage, NextPage and PreviousPage move the
 * selection.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.ToggleGroup))]
public class PagePips : MonoBehaviour 
{
	UnityEngine.UI.ToggleGroup m_group;
	public int m_currentPage;
	public GameObject m_pipPrefab;

	public int PageCount{get{return transform.childCount;}}


	void Awake()
	{
		m_group = GetComponent<UnityEngine.UI.ToggleGroup>();

		SetPageCount(1);
		SetPage(0);
	}

	public void SetPageCount(int count)
	{
		if(count > PageCount)
		{
			int maxCount = count - PageCount;
			for(int i = 0; i < maxCount; ++ i)
			{
				GameObject obj = GameObject.Instantiate(m_pipPrefab, transform.position, transform.rotation) as GameObject;
				RectTransform rectT = obj.GetComponent<RectTransform>();
				rectT.SetParent(transform);
				rectT.localScale = Vector3.one;

				UnityEngine.UI.Toggle toggle = obj.GetComponent<UnityEngine.UI.Toggle>();
				toggle.group = m_group;
			}
		} else if(count < PageCount)
		{
			for(int i = PageCount - 1; i >= count; --i)
			{
				// Children are destroyed from the last index down. Destroy takes effect at the end
				// of the frame, so PageCount reports the old count until then.
				GameObject.Destroy(transform.GetChild(i).gameObject);
			}
		}
	}

	public void SetPage(int pageNum)
	{
		// Negative or out-of-range page numbers are ignored and leave m_currentPage unchanged.
		if(pageNum < 0 || PageCount <= 0)
			return;
		
		if(pageNum < PageCount)
		{
			m_currentPage = pageNum;
			Transform trans = transform.GetChild(pageNum);
			UnityEngine.UI.Toggle toggle = trans.GetComponent<UnityEngine.UI.Toggle>();
			toggle.isOn = true;
		}
	}

	public void NextPage()
	{
		if(m_currentPage < PageCount - 1)
		{
			SetPage(m_currentPage + 1);
		}
	}

	public void PreviousPage()
	{
		if(m_currentPage > 0)
		{
			SetPage(m_currentPage - 1);
		}
	}
}
