/*
 * Draws a character's rune grid as 3D node objects seen through a dedicated camera. Nodes are
 * built once, on the first UpdateGrid, and laid out under m_gridMover. Each later UpdateGrid
 * clears their runes and glows and restyles them from the GameRuneGrid. Insert, remove and
 * activate calls change single nodes and the glow lines between neighbouring runes. Every frame
 * while active, m_gridMover slides along z to bring the selected node toward the view, clamped by
 * the camera's top and bottom edges. Node mouse events are forwarded to the base-class delegates
 * unless a tutorial is showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneBoardVisualManager : RuneVisualManager
{
	[SerializeField]
	private Transform m_currentRuneSocket;

	[SerializeField]
	private Camera m_gridCamera;

	[SerializeField]
	private Transform m_gridRoot;

	[SerializeField]
	private Transform m_gridMover;

	[SerializeField]
	private RuneNodeObject m_nodePrefab;

	/// <summary>
	/// Single node instance shown in m_currentRuneSocket; SetCurrentNodeVisual creates it on first
	/// use and keeps it afterwards.
	/// </summary>
	private RuneNodeObject m_currentRuneNodeVisual;

	/// <summary>
	/// Spacing between neighbouring node centres: x per column, y per row, with rows laid out along
	/// negative z.
	/// </summary>
	[SerializeField]
	private Vector2 m_nodeSize;

	[SerializeField]
	private VisualRune m_abilityRunePrefab;

	[SerializeField]
	private VisualRune m_perkRunePrefab;

	[SerializeField]
	private VisualRune m_statRunePrefab;

	[SerializeField]
	private VisualRune m_brokenRunePrefab;

	[SerializeField]
	private VisualRune m_originRunePrefab;

	[SerializeField]
	private Transform m_verticalGlowPrefab;

	[SerializeField]
	private Transform m_horizontalGlowPrefab;

	/// <summary>
	/// Multiplier for the per-frame lerp in UpdatePosition; with 2 at 60 fps, each frame closes
	/// about 3% of the remaining distance.
	/// </summary>
	[SerializeField]
	private float m_moveSpeed = 2f;

	/// <summary>
	/// Glow objects currently spawned between neighbouring runes; GenerateGrid creates the list, so
	/// it is null until the first UpdateGrid.
	/// </summary>
	private List<ConnectionGlow> m_connectionGlows;

	private List<RuneNodeObject> m_nodes;

	/// <summary>
	/// The node the scrolling follows and the one that is highlighted; it changes only through
	/// Select.
	/// </summary>
	private RuneGridPosition m_currentSelectedNode;

	/// <summary>
	/// True between Begin and End; gates the per-frame scrolling in Update.
	/// </summary>
	private bool m_active;

	private GameRuneGrid m_currentGrid;

	[SerializeField]
	private Texture m_abilityNodeTexture;

	[SerializeField]
	private Texture m_perkNodeTexture;

	[SerializeField]
	private Texture m_statNodeTexture;

	[SerializeField]
	private Texture m_brokenNodeTexture;

	[SerializeField]
	private Texture m_originNodeTexture;

	private GameObject m_errorPromptInstance;

	/// <summary>
	/// Clamp bound taken from the top centre of the camera view, projected to the grid root's depth
	/// and expressed in grid-root local space. UpdatePosition reads only .y, which with min row 0
	/// is that point's local z minus one row height.
	/// </summary>
	private Vector2 MinPosition
	{
		get
		{
			float z = m_gridRoot.position.z - m_gridCamera.transform.position.z;
			Vector3 position = m_gridCamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, z));
			position = m_gridRoot.InverseTransformPoint(position);
			float x = (float)RuneManager.m_gridPositionMin.X * m_nodeSize.x - position.x;
			float y = (float)RuneManager.m_gridPositionMin.Y * m_nodeSize.y + position.z;
			return new Vector2(x, y - m_nodeSize.y * 1f);
		}
	}

	/// <summary>
	/// Same projection taken at the viewport centre, with the local z subtracted rather than added.
	/// </summary>
	private Vector2 CenterPosition
	{
		get
		{
			float z = m_gridRoot.position.z - m_gridCamera.transform.position.z;
			Vector3 position = m_gridCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, z));
			position = m_gridRoot.InverseTransformPoint(position);
			float x = (float)RuneManager.m_gridPositionMin.X * m_nodeSize.x - position.x;
			float y = (float)RuneManager.m_gridPositionMin.Y * m_nodeSize.y - position.z;
			return new Vector2(x, y);
		}
	}

	/// <summary>
	/// Clamp bound taken from the bottom centre of the view: the last row index (8) times the row
	/// height, plus that point's local z. With row height 2 and the bottom point at local z -5,
	/// this gives 16 - 5 = 11.
	/// </summary>
	private Vector3 MaxPosition
	{
		get
		{
			float z = m_gridRoot.position.z - m_gridCamera.transform.position.z;
			Vector3 position = m_gridCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f, z));
			position = m_gridRoot.InverseTransformPoint(position);
			float x = (float)RuneManager.m_gridPositionMax.X * m_nodeSize.x - position.x;
			float y = (float)RuneManager.m_gridPositionMax.Y * m_nodeSize.y + position.z;
			return new Vector2(x, y + m_nodeSize.y * 0f);
		}
	}

	/// <summary>
	/// Pauses the game camera and enables m_gridCamera before drawing; End undoes both steps.
	/// </summary>
	public override void Begin(GameRuneGrid grid)
	{
		m_active = true;
		GameManager.CameraManager.PauseCamera();
		m_gridCamera.enabled = true;
		UpdateGrid(grid);
	}

	public override void UpdateGrid(GameRuneGrid grid)
	{
		// Nodes are created only once and reused afterwards, which is why ClearGrid must run
		// before new runes are added.
		if (m_nodes == null)
		{
			GenerateGrid();
		}
		m_currentGrid = grid;
		ClearGrid();
		// First pass sets each node's base texture from the database layout; positions with no
		// database node get the broken texture.
		for (int i = 0; i < m_nodes.Count; i++)
		{
			DatabaseRuneNode node = grid.DatabaseGrid.GetNode(m_nodes[i].Position);
			if (node != null)
			{
				m_nodes[i].SetTexture(GetIconTextureForType(node.m_runeTypeRequirements));
			}
			else
			{
				m_nodes[i].SetTexture(GetIconTextureForType(GameRuneNode.RuneType.Broken));
			}
		}
		// Second pass sets runes and activation. AddRune runs before ActivateNode so that
		// ActivateNode sees the rune and draws its glows. Missing or broken game nodes get a
		// deactivated broken rune.
		for (int i = 0; i < m_nodes.Count; i++)
		{
			GameRuneNode gameNode = grid.GetNode(m_nodes[i].Position);
			if (gameNode != null && !gameNode.IsBroken)
			{
				if ((bool)gameNode.AttachedRune)
				{
					m_nodes[i].AddRune(CreateRune(gameNode.AttachedRune));
				}
				if (gameNode.Activated)
				{
					ActivateNode(m_nodes[i].Position);
				}
				else
				{
					m_nodes[i].DeActivate();
				}
			}
			else
			{
				m_nodes[i].DeActivate();
				m_nodes[i].AddRune(CreateBrokenRune());
			}
		}
		// Snaps without lerping, so after a rebuild the view jumps straight to the selected node.
		UpdatePosition(false);
	}

	private void ClearGrid()
	{
		for (int i = 0; i < m_nodes.Count; i++)
		{
			m_nodes[i].RemoveRune();
		}
		ClearGlows();
	}

	/// <summary>
	/// Destroys every glow object, then empties the list.
	/// </summary>
	private void ClearGlows()
	{
		for (int i = 0; i < m_connectionGlows.Count; i++)
		{
			m_connectionGlows[i].Clear();
		}
		m_connectionGlows.Clear();
	}

	/// <summary>
	/// Builds nodes row by row, with lower bounds inclusive and upper bounds exclusive: with the
	/// RuneManager bounds that is rows 0-7 by columns 0-4, 40 nodes in all.
	/// </summary>
	private void GenerateGrid()
	{
		m_nodes = new List<RuneNodeObject>();
		for (int i = RuneManager.m_gridPositionMin.Y; i < RuneManager.m_gridPositionMax.Y; i++)
		{
			for (int j = RuneManager.m_gridPositionMin.X; j < RuneManager.m_gridPositionMax.X; j++)
			{
				m_nodes.Add(GenerateNode(j, i));
			}
		}
		m_connectionGlows = new List<ConnectionGlow>();
	}

	/// <summary>
	/// Shows the given node in the current-rune socket: its attached rune if it has one, otherwise
	/// an empty node textured by its required rune type. The visual is always left activated.
	/// </summary>
	private void SetCurrentNodeVisual(GameRuneNode gameNode)
	{
		if (m_currentRuneNodeVisual == null)
		{
			m_currentRuneNodeVisual = UnityEngine.Object.Instantiate(m_nodePrefab);
			m_currentRuneNodeVisual.transform.parent = m_currentRuneSocket;
			m_currentRuneNodeVisual.transform.localPosition = Vector3.zero;
			m_currentRuneNodeVisual.transform.localRotation = Quaternion.identity;
			m_currentRuneNodeVisual.transform.localScale = Vector3.one;
		}
		if (gameNode.AttachedRune != null)
		{
			m_currentRuneNodeVisual.AddRune(CreateRune(gameNode.AttachedRune));
		}
		else
		{
			m_currentRuneNodeVisual.RemoveRune();
			m_currentRuneNodeVisual.SetTexture(GetIconTextureForType(gameNode.Settings.m_runeTypeRequirements));
		}
		m_currentRuneNodeVisual.Activate();
	}

	public override void SetCurrentVisualRuneItem(RuneItem item)
	{
		if (item != null)
		{
		}
	}

	/// <summary>
	/// Places node (x, y) at (x * width, 0, -y * height) under m_gridMover; with size (1.5, 2),
	/// node (2, 3) sits at (3, 0, -6). It also subscribes the node's mouse delegates to this
	/// manager.
	/// </summary>
	private RuneNodeObject GenerateNode(int x, int y)
	{
		RuneNodeObject runeNodeObject = UnityEngine.Object.Instantiate(m_nodePrefab);
		runeNodeObject.Position = new RuneGridPosition(x, y);
		runeNodeObject.transform.parent = m_gridMover;
		runeNodeObject.transform.localPosition = new Vector3((float)x * m_nodeSize.x, 0f, (float)(-y) * m_nodeSize.y);
		runeNodeObject.transform.localRotation = Quaternion.identity;
		runeNodeObject.transform.localScale = Vector3.one;
		runeNodeObject.m_onMouseDown += OnMouseDownNode;
		runeNodeObject.m_onMouseEnter += OnMouseEnterNode;
		return runeNodeObject;
	}

	/// <summary>
	/// Unselects the previous node before selecting the new one. It is also called with the same
	/// position to refresh the highlight after a node's rune changes.
	/// </summary>
	public override void Select(RuneGridPosition position)
	{
		RuneNodeObject previousNode = GetNode(m_currentSelectedNode);
		previousNode.UnSelect();
		m_currentSelectedNode = position;
		RuneNodeObject newNode = GetNode(position);
		newNode.Select();
		GameRuneNode gameNode = m_currentGrid.GetNode(m_currentSelectedNode);
	}

	/// <summary>
	/// Linear search over all nodes; returns null for positions outside the generated grid, such as
	/// the edge neighbours that AddGlows probes.
	/// </summary>
	private RuneNodeObject GetNode(RuneGridPosition position)
	{
		for (int i = 0; i < m_nodes.Count; i++)
		{
			if (m_nodes[i].Position == position)
			{
				return m_nodes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Glows are drawn only when the node already holds a rune.
	/// </summary>
	public override void ActivateNode(RuneGridPosition position)
	{
		RuneNodeObject node = GetNode(position);
		if ((bool)node)
		{
			node.Activate();
			if (node.VisualRune != null)
			{
				AddGlows(node);
			}
		}
	}

	public override void DeActivateNode(RuneGridPosition position)
	{
		RuneNodeObject node = GetNode(position);
		if ((bool)node)
		{
			node.DeActivate();
		}
	}

	/// <summary>
	/// Null items are ignored. Re-selecting the current node afterwards reapplies its highlight,
	/// which now belongs to the new rune object.
	/// </summary>
	public override void InsertRune(RuneGridPosition position, RuneItem item)
	{
		if ((bool)item)
		{
			RuneNodeObject node = GetNode(position);
			if ((bool)node)
			{
				node.AddRune(CreateRune(item));
				AddGlows(node);
				Select(m_currentSelectedNode);
			}
		}
	}

	/// <summary>
	/// Once the rune is destroyed and its glows removed, re-selecting moves the highlight back to
	/// the node's own highlighter when this is the selected node.
	/// </summary>
	public override void RemoveRune(RuneGridPosition position)
	{
		RuneNodeObject node = GetNode(position);
		if ((bool)node)
		{
			node.RemoveRune();
			RemoveGlows(node);
			Select(m_currentSelectedNode);
		}
	}

	/// <summary>
	/// Picks the prefab from the item's rune type mask and copies the item's icon when it has one;
	/// otherwise the prefab's icon stays.
	/// </summary>
	private VisualRune CreateRune(RuneItem item)
	{
		VisualRune visualRune = UnityEngine.Object.Instantiate(GetRunePrefabForType(item.GetRuneType()));
		if ((bool)item.IconTexture)
		{
			visualRune.SetIconTexture(item.IconTexture);
		}
		return visualRune;
	}

	private VisualRune CreateBrokenRune()
	{
		return UnityEngine.Object.Instantiate(m_brokenRunePrefab);
	}

	/// <summary>
	/// Reverses Begin: stops the per-frame scrolling, resumes the game camera and disables the grid
	/// camera.
	/// </summary>
	public override void End()
	{
		m_active = false;
		GameManager.CameraManager.UnPauseCamera();
		m_gridCamera.enabled = false;
	}

	/// <summary>
	/// Hides the whole grid while the rune list is open; CloseRuneList shows it again.
	/// </summary>
	public override void OpenRuneList()
	{
		m_gridRoot.gameObject.SetActive(false);
	}

	public override void SelectRune(int index)
	{
	}

	public override void CloseRuneList()
	{
		m_gridRoot.gameObject.SetActive(true);
		SetCurrentVisualRuneItem(null);
	}

	/// <summary>
	/// Checks flags in a fixed order: Origin, Ability, Perk, Stat. A mask with both Ability and
	/// Stat gives the ability prefab, and a mask with none of them gives the broken prefab.
	/// </summary>
	public VisualRune GetRunePrefabForType(GameRuneNode.RuneType typeMask)
	{
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Origin))
		{
			return m_originRunePrefab;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Ability))
		{
			return m_abilityRunePrefab;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Perk))
		{
			return m_perkRunePrefab;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Stat))
		{
			return m_statRunePrefab;
		}
		return m_brokenRunePrefab;
	}

	/// <summary>
	/// Same priority order as GetRunePrefabForType, mapped to node textures.
	/// </summary>
	public Texture GetIconTextureForType(GameRuneNode.RuneType typeMask)
	{
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Origin))
		{
			return m_originNodeTexture;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Ability))
		{
			return m_abilityNodeTexture;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Perk))
		{
			return m_perkNodeTexture;
		}
		if (BitmaskHelper.IsSet(typeMask, GameRuneNode.RuneType.Stat))
		{
			return m_statNodeTexture;
		}
		return m_brokenNodeTexture;
	}

	/// <summary>
	/// Adds one glow toward each of the four neighbours that exists and holds a rune. Up and down
	/// pairs use the horizontal prefab; left and right pairs use the vertical one.
	/// </summary>
	private void AddGlows(RuneNodeObject node)
	{
		RuneGridPosition upPosition = node.Position.MoveUp();
		RuneGridPosition downPosition = node.Position.MoveDown();
		RuneGridPosition leftPosition = node.Position.MoveLeft();
		RuneGridPosition rightPosition = node.Position.MoveRight();
		RuneNodeObject upNode = GetNode(upPosition);
		RuneNodeObject downNode = GetNode(downPosition);
		RuneNodeObject leftNode = GetNode(leftPosition);
		RuneNodeObject rightNode = GetNode(rightPosition);
		if (upNode != null && upNode.VisualRune != null)
		{
			AddHorizontalGlow(node.Position, upPosition);
		}
		if (downNode != null && downNode.VisualRune != null)
		{
			AddHorizontalGlow(node.Position, downPosition);
		}
		if (leftNode != null && leftNode.VisualRune != null)
		{
			AddVerticalGlow(node.Position, leftPosition);
		}
		if (rightNode != null && rightNode.VisualRune != null)
		{
			AddVerticalGlow(node.Position, rightPosition);
		}
	}

	private void AddVerticalGlow(RuneGridPosition gridPos1, RuneGridPosition gridPos2)
	{
		AddGlow(gridPos1, gridPos2, m_verticalGlowPrefab);
	}

	private void AddHorizontalGlow(RuneGridPosition gridPos1, RuneGridPosition gridPos2)
	{
		AddGlow(gridPos1, gridPos2, m_horizontalGlowPrefab);
	}

	/// <summary>
	/// The glow sits halfway between the two node centres: nodes at (0, 0, 0) and (0, 0, -2) put it
	/// at (0, 0, -1).
	/// </summary>
	private void AddGlow(RuneGridPosition gridPos1, RuneGridPosition gridPos2, Transform pref)
	{
		Vector3 position1 = GetVectorPosition(gridPos1);
		Vector3 position2 = GetVectorPosition(gridPos2);
		Vector3 midpoint = (position1 + position2) * 0.5f;
		Transform glow = UnityEngine.Object.Instantiate(pref);
		glow.parent = m_gridMover;
		glow.localPosition = midpoint;
		glow.localRotation = Quaternion.identity;
		glow.localScale = Vector3.one;
		m_connectionGlows.Add(new ConnectionGlow(gridPos1, gridPos2, glow));
	}

	/// <summary>
	/// Same layout formula as GenerateNode, so glow positions line up with node positions.
	/// </summary>
	private Vector3 GetVectorPosition(RuneGridPosition gridPos)
	{
		return new Vector3((float)gridPos.X * m_nodeSize.x, 0f, (float)(-gridPos.Y) * m_nodeSize.y);
	}

	/// <summary>
	/// Tries all four neighbour pairs; RemoveGlow skips any pair that has no glow.
	/// </summary>
	private void RemoveGlows(RuneNodeObject node)
	{
		RuneGridPosition upPosition = node.Position.MoveUp();
		RuneGridPosition downPosition = node.Position.MoveDown();
		RuneGridPosition leftPosition = node.Position.MoveLeft();
		RuneGridPosition rightPosition = node.Position.MoveRight();
		RemoveGlow(node.Position, upPosition);
		RemoveGlow(node.Position, downPosition);
		RemoveGlow(node.Position, leftPosition);
		RemoveGlow(node.Position, rightPosition);
	}

	/// <summary>
	/// Removes and destroys the first glow joining the two positions, in either order.
	/// </summary>
	private void RemoveGlow(RuneGridPosition gridPos1, RuneGridPosition gridPos2)
	{
		for (int i = 0; i < m_connectionGlows.Count; i++)
		{
			if (m_connectionGlows[i].IsConnectedTo(gridPos1, gridPos2))
			{
				ConnectionGlow connectionGlow = m_connectionGlows[i];
				m_connectionGlows.RemoveAt(i);
				connectionGlow.Clear();
				break;
			}
		}
	}

	private void Update()
	{
		if (m_active)
		{
			UpdatePosition(true);
		}
	}

	/// <summary>
	/// The target z for the mover is minus the node's local z, which brings that node to the
	/// mover's parent origin. For example, row 3 with row height 2 has node z -6, giving a target
	/// of 6, which is then clamped to [MinPosition.y, MaxPosition.y]. Only z changes; x and y keep
	/// their values.
	/// </summary>
	private void UpdatePosition(bool lerp)
	{
		RuneNodeObject node = GetNode(m_currentSelectedNode);
		Vector3 localPosition = node.transform.localPosition;
		Vector3 offset = -(m_gridMover.localPosition + localPosition);
		Vector3 target = m_gridMover.localPosition + offset;
		target.z = Mathf.Clamp(target.z, MinPosition.y, MaxPosition.y);
		if (!lerp)
		{
			m_gridMover.localPosition = new Vector3(m_gridMover.localPosition.x, m_gridMover.localPosition.y, target.z);
		}
		else
		{
			// Each frame covers the fraction Time.deltaTime * m_moveSpeed of the remaining
			// distance, so the motion slows as it nears the target.
			Vector3 lerped = Vector3.Lerp(m_gridMover.localPosition, target, Time.deltaTime * m_moveSpeed);
			m_gridMover.localPosition = new Vector3(m_gridMover.localPosition.x, m_gridMover.localPosition.y, lerped.z);
		}
	}

	public override RuneNodeObject GetCurrentTile()
	{
		return GetNode(m_currentSelectedNode);
	}

	/// <summary>
	/// Plays the error effect on the selected node every time but spawns the prompt only when none
	/// exists. In Unity a destroyed prompt compares equal to null, so a new one can appear after
	/// that.
	/// </summary>
	public override void OnError(LocalizationInfo errorMessage)
	{
		RuneNodeObject node = GetNode(m_currentSelectedNode);
		if (node != null)
		{
			node.OnError();
		}
		if (m_errorPromptInstance == null)
		{
			GameObject errorCanvasPrefab = GameManager.RuneManager.m_errorCanvasPrefab;
			m_errorPromptInstance = GameManager.GUIManager.SpawnOnCanvas(errorCanvasPrefab);
			m_errorPromptInstance.transform.SetParent(GameManager.GUIManager.GetPartyMenu().transform);
			GUITemplate component = m_errorPromptInstance.GetComponent<GUITemplate>();
			component.OnUpdateGUI(GUIStrings.Text, errorMessage);
		}
	}

	/// <summary>
	/// Ignored unless mouse input is active; while a tutorial is showing, hovering neither selects
	/// nor forwards.
	/// </summary>
	public void OnMouseEnterNode(RuneNodeObject runeNode)
	{
		if (!InputManager.m_mouseActive)
		{
			return;
		}
		if (!GameManager.TutorialRenderer.IsActive())
		{
			Select(runeNode.Position);
			if (m_onMouseEnter != null)
			{
				m_onMouseEnter(runeNode);
			}
		}
	}

	/// <summary>
	/// Blocked by an active tutorial, but unlike hovering it does not check m_mouseActive.
	/// </summary>
	public void OnMouseDownNode(RuneNodeObject runeNode)
	{
		if (!GameManager.TutorialRenderer.IsActive() && m_onMouseDown != null)
		{
			m_onMouseDown(runeNode);
		}
	}

	/// <summary>
	/// Records which two grid positions a spawned glow object joins, so that glow can be found and
	/// destroyed again.
	/// </summary>
	private class ConnectionGlow
	{
		private RuneGridPosition m_connectedPos1;

		private RuneGridPosition m_connectedPos2;

		private Transform m_glowObj;

		public ConnectionGlow(RuneGridPosition connectedPos1, RuneGridPosition connectedPos2, Transform glowObj)
		{
			m_connectedPos1 = connectedPos1;
			m_connectedPos2 = connectedPos2;
			m_glowObj = glowObj;
		}

		public void Clear()
		{
			UnityEngine.Object.Destroy(m_glowObj.gameObject);
		}

		public bool IsConnectedTo(RuneGridPosition gridPos1, RuneGridPosition gridPos2)
		{
			return (gridPos1 == m_connectedPos1 && gridPos2 == m_connectedPos2) || (gridPos1 == m_connectedPos2 && gridPos2 == m_connectedPos1);
		}
	}
}
