/*
 * Wraps Rewired player 0 as the game's input layer. Each frame Update applies queued handler
 * pushes and pops to a priority-ordered list, samples the current mode's mapped buttons and axes
 * into an InputList, then runs the handlers for that mode. Queries answer only during that run,
 * and a consumed input reads as released to later handlers. The mode of the highest-priority
 * mode-bound handler becomes the current mode and picks the enabled Rewired map category. The
 * class also tracks keyboard/mouse versus gamepad use and cursor visibility, and turns actions
 * into glyph sprites, icons or key names for prompts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;
using Fabric;

public class InputManager : BaseGameManager
{
	#region Enums
	/// <summary>
	/// Down and Up last for the single sample in which a press or release happens, Stay while held,
	/// Non otherwise; Invalid is what ButtonInput.State reports once the button has been consumed.
	/// </summary>
	public enum ButtonState	{Down, Up, Stay, Non, Invalid}
	public enum Direction	{Positive, Negative}
	public enum InputType	{ Keyboard, AltKeyboard, Mouse, Gamepad }
	public enum InputSystem { KeyboardMouse, Gamepad }
	public enum Mode		{ Menu, Overworld, Battle }
	/// <summary>
	/// While Remapping, Update skips handler changes, input sampling and handler calls; only
	/// platform detection keeps running.
	/// </summary>
	public enum InputState	{ Normal, Remapping }
	public enum ControlType { Button, Axis }
	/// <summary>
	/// Handlers pushed with this priority sort ahead of those with the default priority of 50, so
	/// they run first and can consume input before the others read it.
	/// </summary>
	public enum InputPriority { Debug = 100 }

	public enum AxisType	{ Horizontal, Vertical, Right_Horizontal, Right_Vertical }
	public enum ButtonType	{ Left, Right, Up, Down, Action, Menu, Cancel, AltAction, 
							  Start, Select,
							  Bumper_Left, Bumper_Right, Trigger_Left, Trigger_Right, Right_Stick, Left_Stick }

	public enum MouseAxis		{ MouseX, MouseY, MouseScroll, Non = -1 }
	public enum JoystickAxis	{ Axis_1, Axis_2, Axis_3, Axis_4, Axis_5, Axis_6, Axis_7, Axis_8, Axis_9, Axis_10, 
								  Axis_11, Axis_12, Axis_13, Axis_14, Axis_15, Axis_16, Axis_17, Axis_18, Axis_19, Axis_20,
								  Axis_21, Axis_22, Axis_23, Axis_24, Axis_25, Axis_26, Axis_27, Axis_28, Non = -1}

	public enum JoystickButton	{ Button_1 = 330, Button_2= 331, Button_3 = 332, Button_4 = 333,
								  Button_5 = 334, Button_6 = 335, Button_7 = 336, Button_8 = 337,
								  Button_9 = 338, Button_10 = 339, Button_11 = 340, Button_12 = 341,
								  Button_13 = 342, Button_14 = 343, Button_15 = 344, Button_16 = 345,
								  Button_17 = 346, Button_18 = 347, Button_19 = 348, Button_20 = 349,
								  Non = 0}
	#endregion

	#region Input Reference Class
	/// <summary>
	/// Holds one InputModeList per entry of validModes and fans calls out to them. Reads go to the
	/// list of the requested mode, while consumption is applied to the same button or axis in every
	/// mode's list.
	/// </summary>
	public class InputList
	{
		List<InputModeList> m_inputs = new List<InputModeList>();

		public InputList()
		{
			for (int i = 0; i < validModes.Length; i++)
			{
				m_inputs.Add(new InputModeList(validModes[i]));
			}
		}

		/// <summary>
		/// Linear search by mode that yields null for a mode with no list, such as AnyMode, so
		/// callers pass one of validModes.
		/// </summary>
		public InputModeList this[InputManager.Mode mode]
		{
			get {
				for (int i = 0; i < m_inputs.Count; i++)
				{
					if (m_inputs[i].Mode == mode)
					{
						return m_inputs[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Reads one half of an axis as a virtual button. Consuming marks the whole axis used, so
		/// both halves and its value read as idle for the rest of the handler pass.
		/// </summary>
		public bool GetButton(InputManager.Mode mode, AxisType type, Direction direction, ButtonState state = ButtonState.Down, bool consume = false)
		{
			bool result = this[mode].GetButton(type, direction, state);
			if (consume)
			{
				Consume(type);
			}
			return result;
		}
		public bool GetButton(InputManager.Mode mode, ButtonType type, ButtonState state = ButtonState.Down, bool consume = false)
		{
			bool result = this[mode].GetButton(type, state);
			if (consume)
			{
				Consume(type);
			}
			return result;
		}
		public bool GetButtonClicked(InputManager.Mode mode, ButtonType type, float time = 0.25f, bool consume = false)
		{
			bool result = this[mode].GetButtonClicked(type, time);
			if (consume)
			{
				Consume(type);
			}
			return result;
		}
		/// <summary>
		/// Unlike the button reads, this always consumes, so a second GetAxis on the same axis in
		/// the same pass returns 0 until Reset clears the used flags.
		/// </summary>
		public float GetAxis(InputManager.Mode mode, AxisType type)
		{
			float result = this[mode].GetAxis(type);
			Consume(type);
			return result;
		}
		/// <summary>
		/// Marks the button used in every mode's list, not only the current one; lists without that
		/// button are left alone.
		/// </summary>
		private void Consume(ButtonType type)
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].Consume(type);
			}
		}
		private void Consume(AxisType type)
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].Consume(type);
			}
		}
		/// <summary>
		/// Marks every button and axis in every mode as used, so all later reads in this pass see
		/// idle input.
		/// </summary>
		public void ConsumeAll()
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].ConsumeAll();
			}
		}

		/// <summary>
		/// Clears the used flags everywhere; UpdateHandlers calls this after all handlers ran, so
		/// consumption lasts only for that one pass.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].Reset();
			}
		}
		/// <summary>
		/// Zeroes the sampled states of one mode, used by SetMode on the mode being left.
		/// </summary>
		public void Clear(Mode mode)
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				if (m_inputs[i].Mode == mode)
				{
					m_inputs[i].Clear();
				}
			}
		}
		/// <summary>
		/// Each mode list samples only while it is the current mode, so this loop updates just one
		/// of them.
		/// </summary>
		public void Update()
		{
			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].Update();
			}
		}
		/// <summary>
		/// Draws an IMGUI table: a first column of action names, buttons then axes, and one column
		/// per mode. The rows line up because each InputModeList walks the same valid arrays in the
		/// same order.
		/// </summary>
		public void Debug()
		{
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Label("Actions");
			for (int i = 0; i < InputManager.validButtonTypes.Length; i++)
			{
				GUILayout.Label(InputManager.validButtonTypes[i].ToString());
			}

			for (int i = 0; i < InputManager.validAxisTypes.Length; i++)
			{
				GUILayout.Label(InputManager.validAxisTypes[i].ToString());
			}
			GUILayout.EndVertical();

			for (int i = 0; i < m_inputs.Count; i++)
			{
				m_inputs[i].Debug();
			}

			GUILayout.EndHorizontal();
		}
	}
	/// <summary>
	/// Per-mode state for each active button and axis, with Rewired action ids read from
	/// DatabaseLoader.InputSettings when it is built. Actions flagged inactive get no entry, so
	/// queries for them fall through to false or 0.
	/// </summary>
	public class InputModeList
	{
		private	Mode					m_mode;
		private List<AxisInput>			m_axes		= new List<AxisInput>();
		private List<ButtonInput>		m_buttons	= new List<ButtonInput>();

		/// <summary>
		/// Settings changes to the active flags or ids take effect only when a new list is built,
		/// as InitDefaultMap does.
		/// </summary>
		public InputModeList(Mode mode)
		{
			m_mode		= mode;
			for (int i = 0; i < InputManager.validButtonTypes.Length; i++)
			{
				InputManager.InputAction inputInfo = InputManager.GetButtonActionInput(InputManager.validButtonTypes[i], mode);
				if (inputInfo.m_active)
				{
					m_buttons.Add(new ButtonInput(InputManager.validButtonTypes[i], inputInfo.m_id));
				}
			}
			for (int i = 0; i < InputManager.validAxisTypes.Length; i++)
			{
				InputManager.InputAction inputInfo = InputManager.GetAxisActionInput(InputManager.validAxisTypes[i], mode);
				if (inputInfo.m_active)
				{
					m_axes.Add(new AxisInput(InputManager.validAxisTypes[i], inputInfo.m_id));
				}
			}
		}

		public Mode Mode
		{
			get { return m_mode; }
		}

		/// <summary>
		/// Linear search; null means the axis is not active in this mode.
		/// </summary>
		private AxisInput this [AxisType type]
		{
			get {
				for (int i = 0; i < m_axes.Count; i++)
				{
					if (m_axes[i].Axis == type)
					{
						return m_axes[i];
					}
				}
				return null;
			}
		}
		private ButtonInput this [ButtonType type]
		{
			get {
				for (int i = 0; i < m_buttons.Count; i++)
				{
					if (m_buttons[i].Button == type)
					{
						return m_buttons[i];
					}
				}
				return null;
			}
		}

		public bool GetButton(AxisType type, Direction direction, ButtonState state = ButtonState.Down)
		{
			AxisInput axis = this[type];
			return ((axis != null) && axis.IsDirectionState(direction, state));
		}
		public bool GetButton(ButtonType type, ButtonState state = ButtonState.Down)
		{
			ButtonInput button = this[type];
			return ((button != null) && button.IsState(state));
		}
		public bool GetButtonClicked(ButtonType type, float time = 0.25f)
		{
			ButtonInput button = this[type];
			return ((button != null) && button.Clicked(time));
		}

		/// <summary>
		/// ValueUse returns 0 once consumed, so a missing axis and a consumed axis both read 0.
		/// </summary>
		public float GetAxis(AxisType type)
		{
			AxisInput axis = this[type];
			if (axis != null)
			{
				return axis.ValueUse;
			}
			return 0.0f;
		}

		public void Consume(ButtonType type)
		{
			ButtonInput button = this[type];
			if (button != null)
			{
				button.Consume();
			}
		}
		public void Consume(AxisType type)
		{
			AxisInput axis = this[type];
			if (axis != null)
			{
				axis.Consume();
			}
		}
		public void ConsumeAll()
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Consume();
			}
			for (int i = 0; i < m_axes.Count; i++)
			{
				m_axes[i].Consume();
			}
		}

		public void Reset()
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Reset();
			}
			for (int i = 0; i < m_axes.Count; i++)
			{
				m_axes[i].Reset();
			}
		}
		/// <summary>
		/// Only the list matching the manager's current mode polls Rewired. The others keep
		/// whatever state they had, which is why SetMode clears the old mode's list on a switch.
		/// </summary>
		public void Update()
		{
			if (m_mode == GameManager.InputManager.m_currentMode)
			{
				for (int i = 0; i < m_buttons.Count; i++)
				{
					m_buttons[i].Update(m_mode);
				}
				for (int i = 0; i < m_axes.Count; i++)
				{
					m_axes[i].Update(m_mode);
				}
			}
		}
		/// <summary>
		/// Unlike Reset, which only clears used flags, this also zeroes the sampled button states
		/// and axis values.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Clear();
			}
			for (int i = 0; i < m_axes.Count; i++)
			{
				m_axes[i].Clear();
			}
		}
		public void Debug()
		{
			GUILayout.BeginVertical();
			GUILayout.Label(this.Mode.ToString());
			DebugButtons();
			DebugAxes();
			GUILayout.EndVertical();
		}
		/// <summary>
		/// Prints the raw Value, which ignores consumption, one row per valid axis in enum order,
		/// or Inactive when the axis has no entry in this mode.
		/// </summary>
		private void DebugAxes()
		{
			for (int i = 0; i < InputManager.validAxisTypes.Length; i++)
			{
				AxisInput axis = this[InputManager.validAxisTypes[i]];
				if (axis != null)
				{
					GUILayout.Label(axis.Value.ToString());
				}
				else
				{
					GUILayout.Label("Inactive");
				}
			}
		}

		/// <summary>
		/// One row per valid button in enum order, with Inactive for buttons that have no entry in
		/// this mode.
		/// </summary>
		private void DebugButtons()
		{
			for (int i = 0; i < InputManager.validButtonTypes.Length; i++)
			{
				ButtonInput button = this[InputManager.validButtonTypes[i]];
				if (button != null)
				{
					GUILayout.Label(button.State.ToString());
				}
				else
				{
					GUILayout.Label("Inactive");
				}
			}
		}

	}
	/// <summary>
	/// Samples one Rewired axis and derives virtual button states for its positive and negative
	/// halves by comparing the previous and current values.
	/// </summary>
	private class AxisInput : BaseInput
	{
		/// <summary>
		/// Value from the previous sample, compared with the new one to detect crossings of the
		/// ±0.5 thresholds.
		/// </summary>
		private float m_prevValue;
		private float value;
		private	AxisType m_axis;
		private int m_id;

		private ButtonState m_positiveState = ButtonState.Non;
		private ButtonState m_negativeState = ButtonState.Non;

		public AxisInput(AxisType type, int id)
		{
			m_axis = type;
			m_id = id;
		}

		public AxisType Axis
		{
			get { return m_axis; }
		}
		public ButtonState PositiveState
		{
			get
			{
				if (IsValid)
				{
					return m_positiveState;
				}
				return ButtonState.Non;
			}
		}
		public ButtonState NegativeState
		{
			get
			{
				if (IsValid)
				{
					return m_negativeState;
				}
				return ButtonState.Non;
			}
		}
		/// <summary>
		/// Value for game logic, which is 0 once the axis is consumed; Value below ignores
		/// consumption and feeds the debug view.
		/// </summary>
		public float ValueUse
		{
			get
			{
				if (IsValid)
				{
					return value;
				}
				else
				{
					return 0.0f;
				}
			}
		}
		public float Value
		{
			get { return value; }
		}

		/// <summary>
		/// The old value must be saved before it is overwritten so that UpdateButtonStates sees
		/// both samples.
		/// </summary>
		public void Update(Mode mode)
		{
			m_prevValue = value;
			value		= GameManager.InputManager.GetAxisInput(mode, m_id);
			UpdateButtonStates();
		}
		/// <summary>
		/// Treats 0.5 and above as the positive half pressed and -0.5 and below as the negative
		/// half pressed. Example: samples 0.3 then 0.7 give positive Down, a following 0.8 gives
		/// Stay, then 0.2 gives Up, while the negative half stays Non throughout. A jump from 0.7
		/// straight to -0.7 yields positive Up and negative Down in the same frame.
		/// </summary>
		private void UpdateButtonStates()
		{
			if ((m_prevValue >= 0.5f) && (value < 0.5f))
			{
				m_positiveState = ButtonState.Up;
			}
			else if ((m_prevValue < 0.5f) && (value >= 0.5f))
			{
				m_positiveState = ButtonState.Down;
			}
			else if ((m_prevValue >= 0.5f) && (value >= 0.5f))
			{
				m_positiveState = ButtonState.Stay;
			}
			else
			{
				m_positiveState = ButtonState.Non;
			}

			if ((m_prevValue <= -0.5f) && (value > -0.5f))
			{
				m_negativeState = ButtonState.Up;
			}
			else if ((m_prevValue > -0.5f) && (value <= -0.5f))
			{
				m_negativeState = ButtonState.Down;
			}
			else if ((m_prevValue <= -0.5f) && (value <= -0.5f))
			{
				m_negativeState = ButtonState.Stay;
			}
			else
			{
				m_negativeState = ButtonState.Non;
			}
		}
		/// <summary>
		/// A consumed axis reports Non for both halves, so asking for Non on a consumed axis
		/// returns true.
		/// </summary>
		public bool IsDirectionState(Direction direction, ButtonState state)
		{
			switch(direction)
			{
				case Direction.Positive:
				{
					return (state == PositiveState);
				}
				case Direction.Negative:
				{
					return (state == NegativeState);
				}
			}
			return false;
		}
		/// <summary>
		/// Because Update copies value into m_prevValue first, zeroing value here means an axis
		/// still held past 0.5 when this mode becomes current again reports Down on its first
		/// sample.
		/// </summary>
		public override void Clear ()
		{
			base.Clear ();
			value = 0.0f;
			m_positiveState = ButtonState.Non;
			m_negativeState = ButtonState.Non;
		}

	}
	/// <summary>
	/// Polls one Rewired button action by id each frame and remembers when it last went down, for
	/// Clicked.
	/// </summary>
	public class ButtonInput : BaseInput
	{
		private ButtonState m_buttonState = ButtonState.Non;
		private float m_lastPressedTime;

		private ButtonType m_button;
		private int m_id;

		public ButtonInput(ButtonType type, int id)
		{
			m_button = type;
			m_id = id;
		}

		public ButtonType Button
		{
			get { return m_button; }
		}
		public ButtonState State
		{
			get
			{
				if (IsValid)
				{
					return m_buttonState;
				}
				return ButtonState.Invalid;
			}
		}

		/// <summary>
		/// Time.time is stored only on the Down frame, so m_lastPressedTime marks the start of the
		/// latest press.
		/// </summary>
		public void Update(Mode mode)
		{
			m_buttonState = GameManager.InputManager.GetButtonInput(mode, m_id);
			if (m_buttonState == ButtonState.Down)
			{
				m_lastPressedTime = Time.time;
			}
		}
		/// <summary>
		/// True while no more than maxTimeSinceDown seconds have passed since the last Down.
		/// Example: Down at 10.0 with a 0.25 window gives true up to 10.25 and false at 10.3, so
		/// one press answers true over several frames.
		/// </summary>
		public bool Clicked(float maxTimeSinceDown)
		{
			return ((Time.time - m_lastPressedTime) <= maxTimeSinceDown);
		}
		/// <summary>
		/// Same check, then marks the button used when consume is set; the result is taken first,
		/// so consuming does not change it.
		/// </summary>
		public bool Clicked(float maxTimeSinceDown, bool consume)
		{
			bool result = ((Time.time - m_lastPressedTime) <= maxTimeSinceDown);
			Consume(consume);
			return result;
		}
		/// <summary>
		/// Goes through State, so a consumed button only matches Invalid.
		/// </summary>
		public bool IsState(ButtonState state)
		{
			return (State == state);
		}
		public override void Clear()
		{
			base.Clear();
			m_buttonState = ButtonState.Non;
		}

		public enum Direction { Positive, Negative }
	}
	/// <summary>
	/// Holds the consumed flag shared by buttons and axes; IsValid is false from Consume until
	/// Reset or Clear.
	/// </summary>
	public class BaseInput
	{
		private bool m_used;

		public BaseInput()
		{}

		public void Consume()
		{
			m_used = true;
		}
		public void Consume(bool consume)
		{
			if(consume)
			{
				Consume();
			}
		}

		public void Reset()
		{
			m_used = false;
		}
		public virtual void Clear()
		{
			Reset();
		}

		public bool IsValid
		{
			get { return !m_used; }
		}
	}
	#endregion

	/// <summary>
	/// Serialized table from Mode to InputMode, holding each mode's name, id and action records.
	/// </summary>
	[Serializable]
	public class InputModes : EnumDictionary<Mode, InputMode>
	{
		//only care about reverse lookup of name based off id
		public LocalizationSelection GetModeName(int id)
		{
			// Returns the name of the first mode whose id matches, or null when none does.
			foreach (InputMode mode in this.Values)
			{
				if (mode.m_id == id)
				{
					return mode.m_name;
				}
			}
			return null;
		}

		//these are used with the input managers enum values
		public int GetID(Mode mode, ButtonType type)
		{
			return this[mode].GetID(type);
		}
		public int GetID(Mode mode, AxisType type)
		{
			return this[mode].GetID(type);
		}
		public LocalizationSelection GetName(ButtonType action, Mode mode)
		{
			return this[mode].m_buttonActions[action].m_name;
		}

		//These are not that efficient since the enum type to id is not known they have to be looped to find the right enum value to id
		public LocalizationSelection GetName(int modeID, int actionID, Rewired.AxisRange axisRange)
		{
			// The first mode with a matching id answers, even if it has no action with that id, in
			// which case the result is null.
			foreach (InputMode mode in Values)
			{
				if (mode.m_id == modeID)
				{
					return mode.GetName(actionID, axisRange);
				}
			}
			return null;
		}
		public LocalizationSelection GetName(int modeID, int actionID)
		{
			foreach (InputMode mode in Values)
			{
				if (mode.m_id == modeID)
				{
					return mode.GetName(actionID);
				}
			}
			return null;
		}
	}

	[Serializable]
	public class InputMode
	{
		public	LocalizationSelection	m_name;
		public	int						m_id;
		public	ButtonActions			m_buttonActions = new ButtonActions();
		public	AxisActions				m_axisActions	= new AxisActions();

		public int GetID(ButtonType type)
		{
			return m_buttonActions[type].m_id;
		}
		public int GetID(AxisType type)
		{
			return m_axisActions[type].m_id;
		}
		/// <summary>
		/// Axis names depend on the bound range and are resolved by AxisInputAction.GetName.
		/// </summary>
		public LocalizationSelection GetName(int action, Rewired.AxisRange axisRange)
		{
			return m_axisActions.GetName(action, axisRange);
		}
		public LocalizationSelection GetName(int action)
		{
			return m_buttonActions.GetName(action);
		}
	}

	[Serializable]
	public class ButtonActions : EnumDictionary<ButtonType, InputAction>
	{
		/// <summary>
		/// Reverse lookup by action id; null when no button in this mode uses it.
		/// </summary>
		public LocalizationSelection GetName(int actionID)
		{
			foreach (InputAction action in this.Values)
			{
				if (action.m_id == actionID)
				{
					return action.m_name;
				}
			}
			return null;
		}
	}
	[Serializable]
	public class AxisActions : EnumDictionary<AxisType, AxisInputAction>
	{
		public LocalizationSelection GetName(int actionID, Rewired.AxisRange axisRange)
		{
			foreach (AxisInputAction action in this.Values)
			{
				if (action.m_id == actionID)
				{
					return action.GetName(axisRange);
				}
			}
			return null;
		}
	}

	/// <summary>
	/// m_active decides whether InputModeList creates state for the action, and m_id is the id
	/// passed to the Rewired player's GetButton and GetAxis calls.
	/// </summary>
	[Serializable]
	public class InputAction
	{
		public bool					m_active;
		public int					m_id;
		public LocalizationSelection m_name;
	}

	[Serializable]
	public class AxisInputAction : InputAction
	{
		public LocalizationSelection m_positive;
		public LocalizationSelection m_negative;

		/// <summary>
		/// Full range uses the axis name and each half uses its own name; any other range falls
		/// back to the axis name. Example: a binding to the positive half of Horizontal shows
		/// m_positive.
		/// </summary>
		public LocalizationSelection GetName(Rewired.AxisRange axisRange)
		{
			switch (axisRange)
			{
				case Rewired.AxisRange.Full:
				{
					return m_name;
				}
				case Rewired.AxisRange.Positive:
				{
					return m_positive;
				}
				case Rewired.AxisRange.Negative:
				{
					return m_negative;
				}
			}
			return m_name;
		}
	}

	/// <summary>
	/// Created by InitDefaultMap and set to null by Reset; every Normal-state Update reads it.
	/// </summary>
	private InputList m_newInputList;

	/// <summary>
	/// Handlers run from inputHandlers in list order. Push and pop requests wait in the two pending
	/// lists until PushAndPopHandlers, so a handler can push or pop during UpdateHandlers without
	/// the list shifting under the loop.
	/// </summary>
	private List<BaseHandler> inputHandlers;
	private List<BaseHandler> handlersToPop;
	private List<BaseHandler> handlersToPush;

	public	InputState					inputState;
	/// <summary>
	/// Selects which mode list is sampled and which handlers run; changed through SetMode.
	/// </summary>
	public Mode							m_currentMode = Mode.Overworld;

	private List<BaseInputSystem>		m_inputSystems = new List<BaseInputSystem>();

	public static readonly ButtonType[] m_actionButtons = {ButtonType.Action, ButtonType.Cancel, ButtonType.AltAction, ButtonType.Menu};

	/// <summary>
	/// Filled by InitValidInput from the enums. InputList and InputModeList construction iterate
	/// them, so they must be set before either is built.
	/// </summary>
	public static		ButtonType[]	validButtonTypes;
	public static		AxisType[]		validAxisTypes;
	public static		Mode[]			validModes;

	/// <summary>
	/// Decides whether prompts show gamepad glyphs or keyboard names; changes go through
	/// SetActiveInputSystem so listeners hear about them.
	/// </summary>
	private				InputSystem		m_activeInputSystem;
	private static		GamePadInputSystem m_gamePad;
	private static		KeyboardInputSystem m_keyboard;

	/// <summary>
	/// -1 is not a declared Mode. ConsumerHandler uses it so it runs in every mode and is skipped
	/// when UpdateMode picks the current mode.
	/// </summary>
	public Mode AnyMode
	{
		get { return (Mode)(-1); }
	}

	public bool IsRemapping
	{
		get { return (inputState == InputState.Remapping); }
	}

	public 				InputSystem ActiveInputSystem
	{
		get { return m_activeInputSystem; }
	}

	public				GamePadInputSystem GamePad
	{
		get { return m_gamePad; }
	}

	/// <summary>
	/// m_canChangeMouseState is false when the platform disables the mouse; m_mouseActive is true
	/// while the mouse has been used within m_mouseTime seconds, as worked out in
	/// UpdateInputPlatform.
	/// </summary>
	private bool		m_canChangeMouseState = true;
	public static bool	m_mouseActive;
	private float		m_mouseTime = 5.0f;

	/// <summary>
	/// True only while UpdateHandlers is calling handlers; outside that window the public queries
	/// return false or 0 and ConsumeAll does nothing.
	/// </summary>
	private bool		m_inputIsValid;

	public delegate void OnControllerConnected();
	public event OnControllerConnected m_onControllerConnected;
	public delegate void RemappingEvent();
	/// <summary>
	/// Raised when a new input list is built and when the active input system changes, so listeners
	/// can refresh prompts.
	/// </summary>
	public event RemappingEvent m_onInputRemapped;

	/// <summary>
	/// These read the gamepad system created in CreateInputSystems, so they need StartManager to
	/// have run.
	/// </summary>
	public int GamePadIndex
	{
		get { return m_gamePad.CurrentGamePadIndex; }
	}
	public uint GamePadUIndex
	{
		get { return m_gamePad.CurrentGamePadUIndex; }
	}
	public ulong GamePadUID
	{
		get { return m_gamePad.CurrentGamePadUID; }
	}
	public int GamePadID
	{
		get { return m_gamePad.CurrentGamePadID; }
	}
	public int GamePadUserIndex
	{
		get { return m_gamePad.CurrentGamePadUserIndex; }
	}

	private Rewired.Player	m_player;
	public Rewired.Player Player
	{
		get { return m_player; }
	}

	/// <summary>
	/// m_player must be fetched first, since the event subscriptions, SetMap, InitInputPlatform and
	/// InitMouse all use it; the valid arrays are also filled here.
	/// </summary>
	public override void StartManager ()
	{
		m_player = Rewired.ReInput.players.GetPlayer(0);
		Rewired.ReInput.ControllerConnectedEvent += ControllerConnected;
		m_player.controllers.AddLastActiveControllerChangedDelegate(LastActiveControllerChanged);

		CreateInputSystems();
	
		InitValidInput();
		SetMap(m_currentMode);
		InitInputPlatform();
		InitMouse();
	}

	/// <summary>
	/// With the mouse disabled, the cursor is hidden and locked, and m_canChangeMouseState stays
	/// false so UpdateInputPlatform never turns the mouse back on.
	/// </summary>
	private void InitMouse()
	{
		if (GameManager.Instance.PlatformSettings.m_mouseEnabled)
		{
			m_player.controllers.hasMouse = true;
			m_canChangeMouseState = true;
		}
		else
		{
			m_player.controllers.hasMouse = false;
			m_mouseActive = false;
			m_canChangeMouseState = false;
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
	}

	private void ControllerConnected(ControllerStatusChangedEventArgs obj)
	{
		//Refresh the map for connected controller so glyphs will refresh
		SetMap(m_currentMode);
		if (m_onControllerConnected != null)
		{
			m_onControllerConnected();
		}
	}

	/// <summary>
	/// Creates the handler lists and the first input list; building that list reads the static
	/// valid arrays.
	/// </summary>
	public override void PreInit ()
	{
		base.PreInit ();
		InitHandlers();
		InitDefaultMap();
	}
	public void EstablishController(GamePadInputSystem.ControllerEstablishedEvent controllerEstablishedHandler)
	{
		m_gamePad.EstablishController(controllerEstablishedHandler);
	}
	
	/// <summary>
	/// Logs the id, system id and Unity id of each joystick Rewired knows, then makes the joystick
	/// found for the given number the player's only joystick. If none is found the assignment stays
	/// as it was, though the adding message is still logged.
	/// </summary>
	public void SetInputGamePad(int index)
	{
		foreach(Rewired.Joystick stick in ReInput.controllers.Joysticks){
			Debug.Log(stick.id + "   " +stick.systemId + "   " +stick.unityId);
		}

		Rewired.Joystick joy = ReInput.controllers.GetController<Rewired.Joystick>(index);
		if (joy != null){
			m_player.controllers.ClearControllersOfType(ControllerType.Joystick);
			m_player.controllers.AddController(joy, true);
		}
		Debug.Log("Adding Controller: " + index);
	}
	
	/// <summary>
	/// Replacing the list drops all sampled and consumed state; listeners of m_onInputRemapped are
	/// told afterwards.
	/// </summary>
	private void InitDefaultMap()
	{
		m_newInputList = new InputList();
		if (m_onInputRemapped != null)
		{
			m_onInputRemapped();
		}
	}

	/// <summary>
	/// Only when saved settings exist: rebuilds the list, then loads the saved input data into
	/// Rewired's user data store.
	/// </summary>
	public override void InitLoadSettings()
	{
		base.InitLoadSettings();
		if(GameManager.SaveGame.HasSettingsData)
		{
			InitDefaultMap();
			((Rewired.Data.FoMUserDataStore)ReInput.userDataStore).Load(GameManager.SaveGame.SettingsContent.InputSave);
		}
	}


	/// <summary>
	/// Adds four systems, the main keyboard, an alternate keyboard, the mouse and the gamepad
	/// system, and keeps the main keyboard and gamepad ones in static fields.
	/// </summary>
	private void CreateInputSystems()
	{
		m_keyboard = new KeyboardInputSystem(InputType.Keyboard);
		m_inputSystems.Add(m_keyboard);
		m_inputSystems.Add(new KeyboardInputSystem(InputType.AltKeyboard));

		m_inputSystems.Add(new MouseInputSystem());
		
		m_inputSystems.Add(CreateGamePadSystem());
	}


	private BaseInputSystem CreateGamePadSystem()
	{
		m_gamePad = new InputSystem_PC();
		return m_gamePad;
	}

	/// <summary>
	/// Enum.GetValues returns the members sorted by value, which here is the declared order; for
	/// example, validModes is Menu, Overworld, Battle.
	/// </summary>
	private void InitValidInput()
	{
		validAxisTypes		= (AxisType[])System.Enum.GetValues(typeof(AxisType));
		validButtonTypes	= (ButtonType[])System.Enum.GetValues(typeof(ButtonType));
		validModes			= (Mode[])System.Enum.GetValues(typeof(Mode));
	}

	private void InitHandlers()
	{
		inputHandlers 	= new List<BaseHandler>();
		handlersToPop	= new List<BaseHandler>();
		handlersToPush	= new List<BaseHandler>();
	}

	/// <summary>
	/// Within a Normal frame the order matters: handler changes come first so the mode is current,
	/// then sampling for that mode, then handlers reading the fresh samples.
	/// </summary>
	private void Update()
	{
		if (inputState == InputState.Normal)
		{
			PushAndPopHandlers();
			UpdateInput();
			UpdateHandlers();
		}

		UpdateInputPlatform();
	}

	/// <summary>
	/// Handlers run in descending priority, so a higher one can consume input before a lower one
	/// reads it, and handlers bound to another mode are skipped. After the pass, Reset clears every
	/// consumed flag for the next frame.
	/// </summary>
	private void UpdateHandlers()
	{
		m_inputIsValid = true;
		for (int i = 0; i < inputHandlers.Count; i++)
		{
			if ((inputHandlers[i].Mode == m_currentMode) || (inputHandlers[i].Mode == AnyMode))
			{
				inputHandlers[i].DoHandler();
			}
		}
		m_newInputList.Reset();
		m_inputIsValid = false;
	}

	public bool InputIsValid
	{
		get { return m_inputIsValid; }
	}

	/// <summary>
	/// Clears the outgoing mode's states so stale Stay or Down values are not read when that mode
	/// returns. Cursor visibility is touched only outside the editor and while the mouse is active:
	/// shown in Menu, hidden otherwise. SetMap then enables the new mode's map category.
	/// </summary>
	public void SetMode(Mode mode)
	{
		if (m_currentMode != mode)
		{
			m_newInputList.Clear(m_currentMode);
			m_currentMode = mode;
			if (m_mouseActive && !Application.isEditor)
			{
				if (m_currentMode != Mode.Menu)
				{
					Cursor.visible = false;
				}
				else
				{
					Cursor.visible = true;
				}
			}
			SetMap(mode);
		}
	}

	/// <summary>
	/// Queue entry with a priority and a mode; the source object identifies it for PopHandler.
	/// </summary>
	private abstract class BaseHandler
	{
		private int m_priority;
		protected object m_source;
		protected Mode m_mode;

		protected BaseHandler(object source, int priority)
		{
			m_source = source;
			m_priority = priority;
		}

		public int Priority
		{
			get { return m_priority; }
		}
		public Mode Mode
		{
			get { return m_mode; }
		}

		public abstract void DoHandler();

		/// <summary>
		/// For delegate sources, Equals compares target and method, so popping with a fresh
		/// delegate for the same method on the same object still matches.
		/// </summary>
		public bool ContainsHandler(object source)
		{
			return m_source.Equals(source);
		}
	}

	/// <summary>
	/// Has mode AnyMode, so it runs in every mode, after higher-priority handlers and before lower
	/// ones, and calls FoMInput.ConsumeAll.
	/// </summary>
	private class ConsumerHandler : BaseHandler
	{
		public ConsumerHandler(object source, int priority) : base(source, priority)
		{
			m_mode = (Mode)(-1);
		}

		public override void DoHandler()
		{
			FoMInput.ConsumeAll();
		}
		public override string ToString ()
		{
			return "Consumer: " + m_source + "  " + Priority;
		}
	}

	private class InputHandlerPriority : BaseHandler
	{
		private InputHandler m_handler;
		public InputHandlerPriority(InputHandler handler, int priority, Mode mode) : base(handler, priority)
		{
			m_handler = handler;
			m_mode = mode;
		}

		public override void DoHandler()
		{
			m_handler();
		}
		public override string ToString ()
		{
			return "Handler: " + m_handler.Target + "   " + Priority;
		}
	}

	public delegate void RemappingEventInfo(Mode mode, InputType inputType, ControlType controlType);

	/// <summary>
	/// Queued until the next Normal Update; source is what PopHandler later matches.
	/// </summary>
	public void PushConsumerHandler(object source, int priority = 50)
	{
		handlersToPush.Add(new ConsumerHandler(source, priority)); 
	}
	public delegate void InputHandler();
	/// <summary>
	/// Without a mode argument the handler is bound to Overworld, which also moves the game into
	/// Overworld if it becomes the top mode-bound handler.
	/// </summary>
	public void PushInputHandler(InputHandler handler, int priority = 50)
	{
		PushInputHandler(handler, priority, Mode.Overworld);
	}

	public void PushInputHandler(InputHandler handler, Mode mode)
	{
		PushInputHandler(handler, 50, mode);
	}
	public void PushInputHandler(InputHandler handler, int priority, Mode mode)
	{
		handlersToPush.Add(new InputHandlerPriority(handler, priority, mode)); 
	}

	public void PopHandler(InputHandler handler)
	{
		PopHandler((object)handler);
	}

	/// <summary>
	/// Removes the first matching pending push at once and queues the first matching active handler
	/// for removal, so each call takes out at most one pending and one active entry.
	/// </summary>
	public void PopHandler(object handler)
	{
		for(int i = 0; i < handlersToPush.Count; i++)
		{
			if (handlersToPush[i].ContainsHandler(handler))
			{
				handlersToPush.RemoveAt(i);
				break;
			}
		}
		for (int i = 0; i < inputHandlers.Count; i++)
		{
			if (inputHandlers[i].ContainsHandler(handler))
			{
				handlersToPop.Add(inputHandlers[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Pops are applied before pushes. A pushed handler is inserted before the first entry whose
	/// priority is not higher than its own, keeping the list in descending order with the newest
	/// first among equals. Example: with priorities [100, 50, 10], pushing 50 gives [100, 50 new,
	/// 50, 10], and pushing 5 appends at the end.
	/// </summary>
	private void PushAndPopHandlers()
	{
		if((handlersToPop.Count > 0) || (handlersToPush.Count > 0))
		{
			if(handlersToPop.Count > 0)
			{
				for(int i = 0; i < handlersToPop.Count; i++)
				{
					for (int x = 0; x < inputHandlers.Count; x++)
					{
						if(inputHandlers[x] == handlersToPop[i])
						{
							inputHandlers.RemoveAt(x);
							break;
						}
					}
				}
				handlersToPop.Clear();
			}

			if(handlersToPush.Count > 0)
			{
				for(int i = 0; i < handlersToPush.Count; i++)
				{
					bool added = false;
					for(int x = 0; x < inputHandlers.Count; x++)
					{
						if(handlersToPush[i].Priority >= inputHandlers[x].Priority)
						{
							inputHandlers.Insert(x, handlersToPush[i]);
							added = true;
							break;
						}
					}
					if (!added)
					{
						inputHandlers.Add(handlersToPush[i]);
					}
				}
				handlersToPush.Clear();
			}

			// The mode is recomputed only when the handler list changed.
			UpdateMode();
		}
	}

	/// <summary>
	/// The first handler with a concrete mode, which is the highest-priority one, decides the mode;
	/// if the list is empty or holds only AnyMode handlers, the mode stays.
	/// </summary>
	private void UpdateMode()
	{
		for (int i = 0; i < inputHandlers.Count; i++)
		{
			if (inputHandlers[i].Mode != AnyMode)
			{
				SetMode(inputHandlers[i].Mode);
				break;
			}
		}
	}

	private void UpdateInput()
	{
		m_newInputList.Update();
	}

	/// <summary>
	/// All four queries return false or 0 outside UpdateHandlers and always read the current mode's
	/// list.
	/// </summary>
	public float GetAxis(AxisType type)
	{
		if (InputIsValid)
		{
			return m_newInputList.GetAxis(m_currentMode, type);
		}
		return 0.0f;
	}
	public bool GetButtonClicked(ButtonType type, float time = 0.25f, bool consume = false)
	{
		return (InputIsValid && m_newInputList.GetButtonClicked(m_currentMode, type, time, consume));
	}
	public bool GetButton(ButtonType type, ButtonState state = ButtonState.Down, bool consume = false)
	{
		return (InputIsValid && m_newInputList.GetButton(m_currentMode, type, state, consume));
	}
	public bool GetButton(AxisType type, Direction direction, ButtonState state = ButtonState.Down, bool consume = false)
	{
		return (InputIsValid && m_newInputList.GetButton(m_currentMode, type, direction, state, consume));
	}

	/// <summary>
	/// Both lookups index the settings by mode, then by action type.
	/// </summary>
	public static InputAction GetAxisActionInput(AxisType type, Mode mode)
	{
		return DatabaseLoader.InputSettings.m_inputModes[mode].m_axisActions[type];
	}
	public static InputAction GetButtonActionInput(ButtonType type, Mode mode)
	{
		return DatabaseLoader.InputSettings.m_inputModes[mode].m_buttonActions[type];
	}

	/// <summary>
	/// Gamepad is picked only when it is the platform default and either a joystick is assigned to
	/// the player or the platform cannot switch input systems; otherwise keyboard and mouse is
	/// used.
	/// </summary>
	public void InitInputPlatform()
	{
		InputSystem defPlatform = GameManager.Instance.PlatformSettings.m_defaultInputPlatform;
		if (defPlatform == InputSystem.Gamepad)
		{
			if ((m_player.controllers.joystickCount > 0) || !GameManager.Instance.PlatformSettings.m_canChangeInputPlatform)
			{
				SetActiveInputSystem(InputSystem.Gamepad);
				return;
			}
		}
		SetActiveInputSystem(InputSystem.KeyboardMouse);
	}

	/// <summary>
	/// The text refresh runs only when the platform allows the input system to change, and only for
	/// joystick changes.
	/// </summary>
	private void LastActiveControllerChanged(Player player, Controller controller)
	{
		if (GameManager.Instance.PlatformSettings.m_canChangeInputPlatform)
		{
			//refresh all Text because the controller has changed and maybe the glyph ids have needed to refresh
			if (controller.type == ControllerType.Joystick)
			{
				GameManager.TextManager.UpdatePlatformStyle();
			}
		}
	}

	//Checks for input type change and updates GUI if input type has changed
	public void UpdateInputPlatform()
	{
		// Drops to keyboard if the gamepad is active with no joystick assigned, then follows the
		// last active controller; when that is the mouse or another type, the system stays as is.
		// The mouse counts as active if used within m_mouseTime seconds of unscaled time: a last
		// use at 100.0 keeps it active at 104.0 and drops it at 105.5.
		if (GameManager.Instance.PlatformSettings.m_canChangeInputPlatform)
		{
			ValidateGamepadPlatform();
			if (IsAnyActiveInput(ControllerType.Keyboard))
			{
				SetActiveInputSystem(InputSystem.KeyboardMouse);
			}
			else if (IsAnyActiveInput(ControllerType.Joystick))
			{
				SetActiveInputSystem(InputSystem.Gamepad);
			}
			if (m_canChangeMouseState)
			{
				if ((Rewired.ReInput.time.unscaledTime - m_player.controllers.Mouse.GetLastTimeActive()) < m_mouseTime)
				{
					SetMouse(true);
				}
				else
				{
					SetMouse(false);
				}
			}
		}

	}

	/// <summary>
	/// Acts only on a change. The cursor shows in Menu mode while the mouse is active and is hidden
	/// elsewhere; the editor cursor is never touched.
	/// </summary>
	private void SetMouse(bool active)
	{
		if (m_mouseActive != active)
		{
			m_mouseActive = active;
			if (!Application.isEditor)
			{
				if (m_currentMode == Mode.Menu)
				{
					Cursor.visible = m_mouseActive;
				}
				else
				{
					Cursor.visible = false;
				}
			}
		}
	}
	//check for valid joystick if joystick is currently active
	private void ValidateGamepadPlatform()
	{
		if ((m_activeInputSystem == InputSystem.Gamepad) && (m_player.controllers.joystickCount == 0))
		{
			SetActiveInputSystem(InputSystem.KeyboardMouse);
		}
	}

	//Is any type of input of the type provided currently active
	private bool IsAnyActiveInput(ControllerType type)
	{
		Controller controller	= m_player.controllers.GetLastActiveController();
		return (controller != null) && (controller.type == type);
	}
	//Returns the controller type that was last active on input, if no controller is active returns keyboard
	public ControllerType LastActiveController()
	{
		Controller controller = m_player.controllers.GetLastActiveController();
		if (controller != null)
		{
			return controller.type;
		}
		else
		{
			return ControllerType.Keyboard;
		}
	}

	/// <summary>
	/// Does nothing outside the handler pass.
	/// </summary>
	public void ConsumeAll()
	{
		if (InputIsValid)
		{
			m_newInputList.ConsumeAll();
		}
	}

	/// <summary>
	/// Checked in the order Down, Up, Stay, so the press frame reports Down even though the button
	/// is also held.
	/// </summary>
	private ButtonState GetButtonInput(Mode mode, int button)
	{
		if (m_player.GetButtonDown(button))
		{
			return ButtonState.Down;
		}
		else if (m_player.GetButtonUp(button))
		{
			return ButtonState.Up;
		}
		else if (m_player.GetButton(button))
		{
			return ButtonState.Stay;
		}
		return ButtonState.Non;
	}

	private float GetAxisInput(Mode mode, int axis)
	{
		return m_player.GetAxis(axis);
	}

	/// <summary>
	/// After disabling all maps, only the mode's category is enabled. Menu is category 0,
	/// Battle 1 and Overworld 2, matching ModeToID.
	/// </summary>
	private void SetMap(Mode mode)
	{
		// Disabling all maps first ensures only the one category enabled below is active after the
		// switch.
		m_player.controllers.maps.SetAllMapsEnabled(false);

		switch (mode)
		{
			case Mode.Menu:
			{
				m_player.controllers.maps.SetMapsEnabled(true, 0);
				break;
			}
			case Mode.Overworld:
			{
				m_player.controllers.maps.SetMapsEnabled(true, 2);
				break;
			}
			case Mode.Battle:
			{
				m_player.controllers.maps.SetMapsEnabled(true, 1);
				break;
			}
		}
	}

	/// <summary>
	/// Suspends Update's input processing until EndRemapping is called.
	/// </summary>
	public void BeginRemapping()
	{
		inputState = InputState.Remapping;
	}
	public void EndRemapping()
	{
		inputState = InputState.Normal;
	}

	/// <summary>
	/// Gamepad: prefers the glyph of the element bound in the player's joystick map for this mode,
	/// else the action's default glyph for the default joystick GUID. An axis bound to half its
	/// range adds the range, e.g. glyph 12 on the positive half gives
	/// &lt;sprite=Button_12_Positive&gt;. With no glyph (-1) the bracketed action name is shown.
	/// Keyboard: the long key name in brackets, or the action name when unbound.
	/// </summary>
	public string GetTextForAction(ButtonType action, Mode mode)
	{
		if (m_activeInputSystem == InputSystem.Gamepad)
		{
			int glyphID = -1;

			Rewired.ActionElementMap aMap = GetElementMapForActionMode(action, mode);
			if (aMap != null)
			{
				glyphID = GetGlyphID(aMap.elementIdentifierId);
			}
			else
			{
				glyphID = GetDefaultGlyphID(action, mode);
			}

			if(glyphID != -1)
			{
				if (aMap != null && aMap.elementType == ControllerElementType.Axis && aMap.axisRange != AxisRange.Full)
				{
					return string.Format("<sprite=Button_{0}_{1}>", glyphID, aMap.axisRange);
				}
				return string.Format("<sprite=Button_{0}>", glyphID);
			}
			else
			{
				return GetActionName(action, mode);
			}

		}
		else
		{
			return GetTextForKeyboardAction(action, mode, true, true);
		}
	}

	private int GetDefaultGlyphID(ButtonType action, Mode mode)
	{
		return DatabaseLoader.InputSettings.GetGlyphID(GameManager.Instance.PlatformSettings.m_defaultJoystickGUID, action);
	}

	/// <summary>
	/// Looks up the glyph by the joystick's hardware GUID, or by the default GUID from platform
	/// settings when no joystick is found; -1 when neither is available.
	/// </summary>
	public int GetGlyphID(int elementID, ButtonIconStyle style = ButtonIconStyle.Normal)
	{
		Rewired.Joystick joy = GetPlayerJoystick();
		if (joy != null)
		{
			return DatabaseLoader.InputSettings.GetGlyphID(joy.hardwareTypeGuid.ToString(), elementID);
		}
		else
		{
			string guid = GameManager.Instance.PlatformSettings.m_defaultJoystickGUID;
			if (!string.IsNullOrEmpty(guid))
			{
				return DatabaseLoader.InputSettings.GetGlyphID(guid, elementID);
			}
		}
		return -1;
	}

	/// <summary>
	/// A forced atlas in platform settings wins; otherwise the atlas is looked up by the joystick's
	/// GUID, passing null when there is no joystick.
	/// </summary>
	public TMPro.TMP_SpriteAsset GetGlyphAtlas()
	{
		TMPro.TMP_SpriteAsset retAtlas = GameManager.Instance.PlatformSettings.m_forceIconAtlas;
		if (retAtlas == null)
		{
			Rewired.Joystick joy = GetPlayerJoystick();
			if (joy != null)
			{
				retAtlas = DatabaseLoader.InputSettings.GetGlyphIconAtlas(joy.hardwareTypeGuid.ToString());
			}
			else
			{
				retAtlas = DatabaseLoader.InputSettings.GetGlyphIconAtlas(null);
			}
		}
		return retAtlas;
	}

	/// <summary>
	/// On a custom platform the default glyph is used whatever the input system. With a gamepad, a
	/// bound element gets a glyph keyed by the joystick's GUID, by the default GUID when the
	/// hardware GUID is empty, or a generic glyph when neither is set; no joystick or no binding
	/// gives the generic gamepad icon. Keyboard gets a generic key showing the short key name,
	/// empty when unbound.
	/// </summary>
	public GUIInputIcon GetIconInfoForAction(ButtonType action, ButtonIconStyle style, Mode mode)
	{
		if (GameManager.Instance.CustomPlatform)
		{
			//if switching platforms reverse a and b
			if (GameManager.Instance.CurrentPlatform == FoMPlatformSettings.Platforms.Switch && mode != InputManager.Mode.Overworld)
			{
				if (action == InputManager.ButtonType.Action)
				{
					action = InputManager.ButtonType.Cancel;
				}
				else if (action == InputManager.ButtonType.Cancel)
				{
					action = InputManager.ButtonType.Action;
				}
			}
			return new GUIInputIcon(DatabaseLoader.InputSettings.GetDefaultGlyph(action, style));
		}

		if (m_activeInputSystem == InputSystem.Gamepad)
		{
			Rewired.Joystick joy = GetPlayerJoystick();
			if (joy != null)
			{
				Rewired.ActionElementMap aMap = GetElementMapForActionMode(action, mode);

				if (aMap != null)
				{
					if (joy.hardwareTypeGuid != System.Guid.Empty && !GameManager.Instance.CustomPlatform)
					{
						return new GUIInputIcon(DatabaseLoader.InputSettings.GetGlyph(joy.hardwareTypeGuid.ToString(), aMap, style));
					}
					else
					{
						string guid = GameManager.Instance.PlatformSettings.m_defaultJoystickGUID;
						if (!string.IsNullOrEmpty(guid))
						{
							return new GUIInputIcon(DatabaseLoader.InputSettings.GetGlyph(guid, aMap, style));
						}
						else
						{
							return DatabaseLoader.InputSettings.GetGenericGlyph(aMap);
						}
					}
				}
			}

			//couldn't find anything to show default
			return new GUIInputIcon(DatabaseLoader.InputSettings.m_genericGamepadIcon, string.Empty);
		}
		else
		{
			GenericButton defIcon = DatabaseLoader.InputSettings.GetGenericButton(InputType.Keyboard, style);

			string text = GetTextForKeyboardAction(action, mode, false, false);
			return new GUIInputIcon(defIcon, text);
		}
	}

	/// <summary>
	/// Resolves the action id for the mode, then the first joystick map in the mode's category from
	/// ModeToID, then that map's first element bound to the id; null when there is no joystick, map
	/// or binding.
	/// </summary>
	private Rewired.ActionElementMap GetElementMapForActionMode(ButtonType action, Mode mode)
	{
		int id = DatabaseLoader.InputSettings.m_inputModes.GetID(mode, action);
		Rewired.Joystick joy = GetPlayerJoystick();
		Rewired.ControllerMap map = null;

		if (joy != null)
		{
			map = m_player.controllers.maps.GetFirstMapInCategory(ControllerType.Joystick, joy.id, ModeToID(mode));
		}

		if (map != null)
		{
			return map.GetFirstElementMapWithAction(id);
		}
		return null;
	}

	/// <summary>
	/// Falls back from the last active joystick to the one at the gamepad system's current index,
	/// then to the player's first joystick; null when no step finds one.
	/// </summary>
	public Rewired.Joystick GetPlayerJoystick()
	{
		Rewired.Joystick joy = m_player.controllers.GetLastActiveController(ControllerType.Joystick) as Rewired.Joystick;
		if (joy == null && m_player.controllers.joystickCount > 0)
		{
			joy = m_player.controllers.GetController<Joystick>(m_gamePad.CurrentGamePadIndex) as Joystick;
			if (joy == null)
			{
				joy = m_player.controllers.Joysticks[0] as Joystick;
			}
		}
		return joy;
	}

	/// <summary>
	/// A missing joystick or an empty hardware GUID falls back to the platform default GUID.
	/// </summary>
	public string GetJoystickGUID()
	{
		Rewired.Joystick joy = GetPlayerJoystick();
		if (joy != null)
		{
			System.Guid guid = joy.hardwareTypeGuid;
			if (guid != System.Guid.Empty)
			{
				return guid.ToString();
			}
		}
		return GameManager.Instance.PlatformSettings.m_defaultJoystickGUID;
	}

	/// <summary>
	/// useDefaultText both brackets the key name and falls back to the bracketed action name when
	/// unbound; without it, an unbound action gives an empty string. Example: Action bound to Space
	/// gives [Space] with long names and brackets, and Spc with short names and no brackets.
	/// </summary>
	public string GetTextForKeyboardAction(ButtonType action, Mode mode, bool longName = false, bool useDefaultText = false)
	{
		int id = DatabaseLoader.InputSettings.m_inputModes.GetID(mode, action);

		Rewired.ControllerMap cMap = m_player.controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, m_player.controllers.Keyboard.id, ModeToID(mode));

		if (cMap != null)
		{
			Rewired.ActionElementMap aMap = cMap.GetFirstElementMapWithAction(id);
			if (aMap != null)
			{
				if (useDefaultText)
				{
					return "[" + GetNameForKey(aMap.keyCode, longName) + "]";
				}
				else
				{
					return GetNameForKey(aMap.keyCode, longName);
				}
			}
		}

		if (useDefaultText)
		{
			return GetActionName(action, mode);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Must match the categories SetMap enables; -1 for a value outside the three modes.
	/// </summary>
	private int	ModeToID(Mode mode)
	{
		switch (mode)
		{
			case Mode.Menu:
			{
				return 0;
			}
			case Mode.Overworld:
			{
				return 2;
			}
			case Mode.Battle:
			{
				return 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Vibrates only when the gamepad is active and vibration is enabled in settings; the same
	/// duration is passed for both motors.
	/// </summary>
	public void Vibrate(float leftLevel, float rightLevel, float duration)
	{
		if ((m_activeInputSystem == InputSystem.Gamepad) && GameManager.SettingsManager.VibrationOn)
		{
			Rewired.Joystick joy = GetPlayerJoystick();
			if (joy != null)
			{
				joy.SetVibration(leftLevel, rightLevel, duration, duration);
			}
		}
	}

	/// <summary>
	/// Raising m_onInputRemapped only on a real change keeps listeners from refreshing every frame,
	/// since UpdateInputPlatform calls this each frame.
	/// </summary>
	public void SetActiveInputSystem(InputSystem inputSystem)
	{
		if (m_activeInputSystem != inputSystem)
		{
			m_activeInputSystem = inputSystem;
			if (m_onInputRemapped != null)
			{
				m_onInputRemapped();
			}
		}
	}

	/// <summary>
	/// Leaves m_newInputList null, so InitDefaultMap must rebuild it before the next Normal Update
	/// samples input.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		m_newInputList = null;
		inputHandlers.Clear();
		handlersToPop.Clear();
		handlersToPush.Clear();
	}

	/// <summary>
	/// Returns at most one action per call in fixed priority: Up, Down, Right, Left, then Action,
	/// Cancel, AltAction, Menu, then bumper release before bumper press. Example: pressing Up and
	/// Action on the same frame gives Previous.
	/// </summary>
	public MenuAction GetMenuAction()
	{
		bool up, down, left, right;
		up = FoMInput.GetButton(ButtonType.Up);
 		down = FoMInput.GetButton(ButtonType.Down);
		right = FoMInput.GetButton(ButtonType.Right);
		left = FoMInput.GetButton(ButtonType.Left);

		if (up)
		{
			return MenuAction.Previous;
		}
		else if (down)
		{
			return MenuAction.Next;
		}
		else
		if (right)
		{
			return MenuAction.Right;
		}
		else if (left)
		{
			return MenuAction.Left;
		}

		if (FoMInput.GetButton(ButtonType.Action))
		{
			return MenuAction.Submit;
		}
		if (FoMInput.GetButton(ButtonType.Cancel))
		{
			return MenuAction.Cancel;
		}
		if (FoMInput.GetButton(ButtonType.AltAction))
		{
			return MenuAction.AltAction;
		}
		if (FoMInput.GetButton(ButtonType.Menu))
		{
			return MenuAction.Exit;
		}

		if (FoMInput.GetButton(ButtonType.Bumper_Left, ButtonState.Up) || FoMInput.GetButton(ButtonType.Bumper_Right, ButtonState.Up))
		{
			//Release first because it can't happen at the same tiem
			return MenuAction.TriggerRelease;
		}
		else if (FoMInput.GetButton(ButtonType.Bumper_Left))
		{
			return MenuAction.TriggerLeft;
		}
		else if(FoMInput.GetButton(ButtonType.Bumper_Right))
		{
			return MenuAction.TriggerRight;
		}
		return MenuAction.None;
	}

	public void DebugInputList()
	{
		if (m_newInputList != null)
		{
			m_newInputList.Debug();
		}
	}

	public void DebugHandlers()
	{
		for (int i = 0; i < inputHandlers.Count; i++)
		{
			GUILayout.Label(inputHandlers[i].ToString());
		}
	}

	public static string GetNameForKey(KeyCode key, bool longName)
	{
		if (longName)
		{
			return GetLongNameForKey(key);
		}
		else
		{
			return GetShortNameForKey(key);
		}
	}
	/// <summary>
	/// Listed keys map to labels of at most three characters. Any other key, letters included,
	/// falls back to the KeyCode name, e.g. KeyCode.A gives A and KeyCode.Mouse0 gives Mouse0.
	/// </summary>
	public static string GetShortNameForKey(KeyCode key)
	{
		switch (key)
		{
			case KeyCode.Alpha0:				{ return "0"; }
			case KeyCode.Alpha1:				{ return "1"; }
			case KeyCode.Alpha2:				{ return "2"; }
			case KeyCode.Alpha3:				{ return "3"; }
			case KeyCode.Alpha4:				{ return "4"; }
			case KeyCode.Alpha5:				{ return "5"; }
			case KeyCode.Alpha6:				{ return "6"; }
			case KeyCode.Alpha7:				{ return "7"; }
			case KeyCode.Alpha8:				{ return "8"; }
			case KeyCode.Alpha9:				{ return "9"; }
			case KeyCode.AltGr:					{ return "AGr"; }
			case KeyCode.Ampersand:				{ return "&"; }
			case KeyCode.Asterisk:				{ return "*"; }
			case KeyCode.At:					{ return "@"; }
			case KeyCode.BackQuote:				{ return "`"; }
			case KeyCode.Backslash:				{ return "/"; }
			case KeyCode.Break:					{ return "Brk"; }
			case KeyCode.CapsLock:				{ return "Clk"; }
			case KeyCode.Caret:					{ return "^"; }
			case KeyCode.Colon:					{ return ":"; }
			case KeyCode.Comma:					{ return ","; }
			case KeyCode.Delete:				{ return "Del"; }
			case KeyCode.Dollar:				{ return "$"; }
			case KeyCode.DoubleQuote:			{ return "\""; }
			case KeyCode.DownArrow:				{ return "Dwn"; }
			case KeyCode.End:					{ return "End"; }
			case KeyCode.Equals:				{ return "="; }
			case KeyCode.Exclaim:				{ return "!"; }
			case KeyCode.F1:					{ return "F1"; }
			case KeyCode.F10:					{ return "F10"; }
			case KeyCode.F11:					{ return "F11"; }
			case KeyCode.F12:					{ return "F12"; }
			case KeyCode.F13:					{ return "F13"; }
			case KeyCode.F14:					{ return "F14"; }
			case KeyCode.F15:					{ return "F15"; }
			case KeyCode.F2:					{ return "F2"; }
			case KeyCode.F3:					{ return "F3"; }
			case KeyCode.F4:					{ return "F4"; }
			case KeyCode.F5:					{ return "F5"; }
			case KeyCode.F6:					{ return "F6"; }
			case KeyCode.F7:					{ return "F7"; }
			case KeyCode.F8:					{ return "F8"; }
			case KeyCode.F9:					{ return "F9"; }
			case KeyCode.Greater:				{ return ">"; }
			case KeyCode.Hash:					{ return "#"; }
			case KeyCode.Help:					{ return "Hlp"; }
			case KeyCode.Home:					{ return "Hme"; }
			case KeyCode.Insert:				{ return "Ins"; }
			case KeyCode.Keypad0:				{ return "Nm0"; }
			case KeyCode.Keypad1:				{ return "Nm1"; }
			case KeyCode.Keypad2:				{ return "Nm2"; }
			case KeyCode.Keypad3:				{ return "Nm3"; }
			case KeyCode.Keypad4:				{ return "Nm4"; }
			case KeyCode.Keypad5:				{ return "Nm5"; }
			case KeyCode.Keypad6:				{ return "Nm6"; }
			case KeyCode.Keypad7:				{ return "Nm7"; }
			case KeyCode.Keypad8:				{ return "Nm8"; }
			case KeyCode.Keypad9:				{ return "Nm9"; }
			case KeyCode.KeypadDivide:			{ return "Nm/"; }
			case KeyCode.KeypadEnter:			{ return "NmE"; }
			case KeyCode.KeypadEquals:			{ return "Nm="; }
			case KeyCode.KeypadMinus:			{ return "Nm-"; }
			case KeyCode.KeypadMultiply:		{ return "Nm*"; }
			case KeyCode.KeypadPeriod:			{ return "Nm."; }
			case KeyCode.KeypadPlus:			{ return "Nm+"; }
			case KeyCode.LeftAlt:				{ return "LAl"; }
			case KeyCode.LeftArrow:				{ return "Lft"; }
			case KeyCode.LeftBracket:			{ return "["; }
			case KeyCode.LeftCommand:			{ return "LCm"; }
			case KeyCode.LeftControl:			{ return "LCl"; }
			case KeyCode.LeftParen:				{ return "("; }
			case KeyCode.LeftShift:				{ return "LSh"; }
			case KeyCode.LeftWindows:			{ return "LWn"; }
			case KeyCode.Less:					{ return "<"; }
			case KeyCode.Menu:					{ return "Mnu"; }
			case KeyCode.Minus:					{ return "-"; }
			case KeyCode.Numlock:				{ return "Nlk"; }
			case KeyCode.PageDown:				{ return "PDn"; }
			case KeyCode.PageUp:				{ return "PUp"; }
			case KeyCode.Period:				{ return "."; }
			case KeyCode.Plus:					{ return "+"; }
			case KeyCode.Print:					{ return "Prt"; }
			case KeyCode.Question:				{ return "?"; }
			case KeyCode.Quote:					{ return "'"; }
			case KeyCode.RightAlt:				{ return "RAl"; }
			case KeyCode.RightArrow:			{ return "Rgt"; }
			case KeyCode.RightBracket:			{ return "]"; }
			case KeyCode.RightCommand:			{ return "RCm"; }
			case KeyCode.RightControl:			{ return "RCl"; }
			case KeyCode.RightParen:			{ return ")"; }
			case KeyCode.RightShift:			{ return "RSh"; }
			case KeyCode.RightWindows:			{ return "RWn"; }
			case KeyCode.ScrollLock:			{ return "Slk"; }
			case KeyCode.Semicolon:				{ return ";"; }
			case KeyCode.Slash:					{ return "\\"; }
			case KeyCode.Space:					{ return "Spc"; }
			case KeyCode.SysReq:				{ return "SRq"; }
			case KeyCode.Underscore:			{ return "_"; }
			case KeyCode.UpArrow:				{ return "Up"; }
		}
		// A second switch covers the remaining named keys; anything matched by neither switch
		// falls through to the enum name.
		switch(key)
		{
			case KeyCode.Backspace:				{ return "Bck"; }
			case KeyCode.Clear:					{ return "Clr"; }
			case KeyCode.Escape:				{ return "Esc"; }
			case KeyCode.None:					{ return "Nne"; }
			case KeyCode.Pause:					{ return "Pau"; }
			case KeyCode.Return:				{ return "Rtn"; }
			case KeyCode.Tab:					{ return "Tab"; }
		}
		return key.ToString();
	}
	/// <summary>
	/// Spelled-out names for the same keys plus A to Z; unlisted keys such as Mouse0 fall back to
	/// the KeyCode name.
	/// </summary>
	public static string GetLongNameForKey(KeyCode key)
	{
		switch (key)
		{
			case KeyCode.Alpha0:				{ return "0"; }
			case KeyCode.Alpha1:				{ return "1"; }
			case KeyCode.Alpha2:				{ return "2"; }
			case KeyCode.Alpha3:				{ return "3"; }
			case KeyCode.Alpha4:				{ return "4"; }
			case KeyCode.Alpha5:				{ return "5"; }
			case KeyCode.Alpha6:				{ return "6"; }
			case KeyCode.Alpha7:				{ return "7"; }
			case KeyCode.Alpha8:				{ return "8"; }
			case KeyCode.Alpha9:				{ return "9"; }
			case KeyCode.AltGr:					{ return "AGr"; }
			case KeyCode.Ampersand:				{ return "&"; }
			case KeyCode.Asterisk:				{ return "*"; }
			case KeyCode.At:					{ return "@"; }
			case KeyCode.BackQuote:				{ return "`"; }
			case KeyCode.Backslash:				{ return "/"; }
			case KeyCode.Break:					{ return "Break"; }
			case KeyCode.CapsLock:				{ return "CapsLock"; }
			case KeyCode.Caret:					{ return "^"; }
			case KeyCode.Colon:					{ return ":"; }
			case KeyCode.Comma:					{ return ","; }
			case KeyCode.Delete:				{ return "Delete"; }
			case KeyCode.Dollar:				{ return "$"; }
			case KeyCode.DoubleQuote:			{ return "\""; }
			case KeyCode.DownArrow:				{ return "Down"; }
			case KeyCode.End:					{ return "End"; }
			case KeyCode.Equals:				{ return "="; }
			case KeyCode.Exclaim:				{ return "!"; }
			case KeyCode.F1:					{ return "F1"; }
			case KeyCode.F10:					{ return "F10"; }
			case KeyCode.F11:					{ return "F11"; }
			case KeyCode.F12:					{ return "F12"; }
			case KeyCode.F13:					{ return "F13"; }
			case KeyCode.F14:					{ return "F14"; }
			case KeyCode.F15:					{ return "F15"; }
			case KeyCode.F2:					{ return "F2"; }
			case KeyCode.F3:					{ return "F3"; }
			case KeyCode.F4:					{ return "F4"; }
			case KeyCode.F5:					{ return "F5"; }
			case KeyCode.F6:					{ return "F6"; }
			case KeyCode.F7:					{ return "F7"; }
			case KeyCode.F8:					{ return "F8"; }
			case KeyCode.F9:					{ return "F9"; }
			case KeyCode.Greater:				{ return ">"; }
			case KeyCode.Hash:					{ return "#"; }
			case KeyCode.Help:					{ return "Help"; }
			case KeyCode.Home:					{ return "Home"; }
			case KeyCode.Insert:				{ return "Insert"; }
			case KeyCode.Keypad0:				{ return "Num 0"; }
			case KeyCode.Keypad1:				{ return "Num 1"; }
			case KeyCode.Keypad2:				{ return "Num 2"; }
			case KeyCode.Keypad3:				{ return "Num 3"; }
			case KeyCode.Keypad4:				{ return "Num 4"; }
			case KeyCode.Keypad5:				{ return "Num 5"; }
			case KeyCode.Keypad6:				{ return "Num 6"; }
			case KeyCode.Keypad7:				{ return "Num 7"; }
			case KeyCode.Keypad8:				{ return "Num 8"; }
			case KeyCode.Keypad9:				{ return "Num 9"; }
			case KeyCode.KeypadDivide:			{ return "Num /"; }
			case KeyCode.KeypadEnter:			{ return "Num Enter"; }
			case KeyCode.KeypadEquals:			{ return "Num ="; }
			case KeyCode.KeypadMinus:			{ return "Num -"; }
			case KeyCode.KeypadMultiply:		{ return "Num *"; }
			case KeyCode.KeypadPeriod:			{ return "Num ."; }
			case KeyCode.KeypadPlus:			{ return "Num +"; }
			case KeyCode.LeftAlt:				{ return "Left Alt"; }
			case KeyCode.LeftArrow:				{ return "Left"; }
			case KeyCode.LeftBracket:			{ return "["; }
			case KeyCode.LeftCommand:			{ return "Left Com"; }
			case KeyCode.LeftControl:			{ return "Left Ctrl"; }
			case KeyCode.LeftParen:				{ return "("; }
			case KeyCode.LeftShift:				{ return "Left Shif"; }
			case KeyCode.LeftWindows:			{ return "Left Win"; }
			case KeyCode.Less:					{ return "<"; }
			case KeyCode.Menu:					{ return "Menu"; }
			case KeyCode.Minus:					{ return "-"; }
			case KeyCode.Numlock:				{ return "Num Lock"; }
			case KeyCode.PageDown:				{ return "Page Down"; }
			case KeyCode.PageUp:				{ return "Page Up"; }
			case KeyCode.Period:				{ return "."; }
			case KeyCode.Plus:					{ return "+"; }
			case KeyCode.Print:					{ return "Print"; }
			case KeyCode.Question:				{ return "?"; }
			case KeyCode.Quote:					{ return "'"; }
			case KeyCode.RightAlt:				{ return "Right Alt"; }
			case KeyCode.RightArrow:			{ return "Right"; }
			case KeyCode.RightBracket:			{ return "]"; }
			case KeyCode.RightCommand:			{ return "Right Com"; }
			case KeyCode.RightControl:			{ return "Right Ctrl"; }
			case KeyCode.RightParen:			{ return ")"; }
			case KeyCode.RightShift:			{ return "Right Shift"; }
			case KeyCode.RightWindows:			{ return "Right Win"; }
			case KeyCode.ScrollLock:			{ return "Scroll Lock"; }
			case KeyCode.Semicolon:				{ return ";"; }
			case KeyCode.Slash:					{ return "\\"; }
			case KeyCode.Space:					{ return "Space"; }
			case KeyCode.SysReq:				{ return "Sys Req"; }
			case KeyCode.Underscore:			{ return "_"; }
			case KeyCode.UpArrow:				{ return "Up"; }
			case KeyCode.A:						{ return "A"; }
			case KeyCode.B:						{ return "B"; }
			case KeyCode.C:						{ return "C"; }
			case KeyCode.D:						{ return "D"; }
			case KeyCode.E:						{ return "E"; }
			case KeyCode.F:						{ return "F"; }
			case KeyCode.G:						{ return "G"; }
			case KeyCode.H:						{ return "H"; }
			case KeyCode.I:						{ return "I"; }
			case KeyCode.J:						{ return "J"; }
			case KeyCode.K:						{ return "K"; }
			case KeyCode.L:						{ return "L"; }
			case KeyCode.M:						{ return "M"; }
			case KeyCode.N:						{ return "N"; }
			case KeyCode.O:						{ return "O"; }
			case KeyCode.P:						{ return "P"; }
			case KeyCode.Q:						{ return "Q"; }
			case KeyCode.R:						{ return "R"; }
			case KeyCode.S:						{ return "S"; }
			case KeyCode.T:						{ return "T"; }
			case KeyCode.U:						{ return "U"; }
			case KeyCode.V:						{ return "V"; }
			case KeyCode.W:						{ return "W"; }
			case KeyCode.X:						{ return "X"; }
			case KeyCode.Y:						{ return "Y"; }
			case KeyCode.Z:						{ return "Z"; }
		}
		switch (key)
		{
			case KeyCode.Backspace:				{ return "Back"; }
			case KeyCode.Clear:					{ return "Clear"; }
			case KeyCode.Escape:				{ return "Esc"; }
			case KeyCode.None:					{ return "None"; }
			case KeyCode.Pause:					{ return "Pause"; }
			case KeyCode.Return:				{ return "Return"; }
			case KeyCode.Tab:					{ return "Tab"; }
		}
		return key.ToString();
	}

	/// <summary>
	/// Builds a LocalizationInfo from the mode's name for the action and returns its text in square
	/// brackets.
	/// </summary>
	private string GetActionName(ButtonType action, Mode mode)
	{
		LocalizationInfo info = new LocalizationInfo(DatabaseLoader.InputSettings.m_inputModes.GetName(action, mode));
		if (info != null)
		{
			return string.Format("[{0}]", info.GetText());
		}
		return "[Unknown]";
	}

	/// <summary>
	/// Exposes the Rewired user data store's save data so it can be written with the settings.
	/// </summary>
	public UserDataStoreSave SaveRewired()
	{
		return ((Rewired.Data.FoMUserDataStore)ReInput.userDataStore).UserSave;
	}

	/// <summary>
	/// Debug menu keys come from platform settings; an action without a case gives KeyCode.None.
	/// </summary>
	public KeyCode GetHardwareDebugInput(DebugActions action)
	{
		switch (action)
		{
			case DebugActions.Activate: { return GameManager.Instance.PlatformSettings.m_activateDebugMenu; }
			case DebugActions.Up: { return GameManager.Instance.PlatformSettings.m_debugUp; }
			case DebugActions.Down: { return GameManager.Instance.PlatformSettings.m_debugDown; }
			case DebugActions.Select: { return GameManager.Instance.PlatformSettings.m_debugSelect; }
			case DebugActions.Next: { return GameManager.Instance.PlatformSettings.m_debugNextMenu; }
			case DebugActions.ScrollUp: { return GameManager.Instance.PlatformSettings.m_debugScrollHorizontalPositive; }
			case DebugActions.ScrollDown: { return GameManager.Instance.PlatformSettings.m_debugScrollHorizontalNegative; }
		}
		return KeyCode.None;
	}
	
	public enum DebugActions { Activate, Up, Down, Select, Next, ScrollUp, ScrollDown }

	/// <summary>
	/// Serialized per-mode table of button-to-int entries with an enabled flag that is set only
	/// through serialization.
	/// </summary>
	[Serializable]
	public class DefaultPlatformInput : EnumDictionary<Mode, DefaultButtonInput>
	{
		[SerializeField]
		private bool m_enabled;
		public bool Enabled
		{
			get { return m_enabled; }
		}
	}
	[Serializable]
	public class DefaultButtonInput : EnumDictionary<InputManager.ButtonType, int>
	{
		[SerializeField]
		private bool m_enabled;
		public bool Enabled
		{
			get { return m_enabled; }
		}
	}

	/// <summary>
	/// Describes one remap request: a button id, an axis id with a direction, or a clear request.
	/// Fields that do not apply are set to -1 casts, which are not declared enum members, so
	/// readers can tell them apart from real values.
	/// </summary>
	public struct RemapInfo
	{
		public int			m_inputID;
		public ControlType	m_controlType;
		public Direction	m_axisDirection;
		public bool			m_clear;

		/// <summary>
		/// The clear form leaves m_inputID at 0 and the control type and direction at -1.
		/// </summary>
		public RemapInfo(bool clear)
		{
			m_controlType	= (ControlType)(-1);
			m_inputID		= 0;
			m_axisDirection = (Direction)(-1);
			m_clear			= clear;
		}
		public RemapInfo(int inputID, Direction direction)
		{
			m_controlType	= ControlType.Axis;
			m_inputID		= inputID;
			m_axisDirection	= direction;
			m_clear			= false;
		}
		public RemapInfo(int inputID)
		{
			m_controlType	= ControlType.Button;
			m_inputID		= inputID;
			m_axisDirection	= (Direction)(-1);
			m_clear			= false;
		}
	}

}
