/*
 * Base for gameplay mechanics run by ActiveMechanicsManager. Activate switches the state to On and
 * passes the activation arguments to the subclass. The manager then calls UpdateMechanic every
 * frame, which forwards to UpdateMechanicChild only while the state is On. Done unregisters from
 * the manager before turning the mechanic off, and Load restores a state the manager kept under
 * this id. Subclasses hook in through the protected virtual methods.
 */
using UnityEngine;
using Fabric;

public abstract class ActiveMechanic : MonoBehaviour {

	public int id;
	public ActiveMechanicsManager.ActiveMechanicType type;
	ActiveMechanicsManager.EndType endType;
	protected State state = State.Off;
	public ActiveMechanicsManager.EndType EndType {
		get { return endType; }
	}
	
	public void Init() {
		InitChildMechanic();
	}
	
	protected virtual void InitChildMechanic() {
	}
	
	public void Load() {
		// The manager returns -1 when no state is stored for this id; otherwise the int is a State
		// value, so 0 is On, 1 is Off and 2 is Paused.
		int requestedState = GameManager.ActiveMechanicsManager.RequestActiveMechanicState(id);
		if (requestedState != -1) {
			SetState((State) requestedState);
		} else {
			SetState(State.Off);
		}
	}
		
	private void SaveState() {
		MechanicInfo mi = new MechanicInfo();
		mi.id = id;
		mi.state = GetState();
		GameManager.ActiveMechanicsManager.RegisterStateChange(mi);
	}
	
	private int GetState() {
		return (int) state;
	}
	
	public void UpdateMechanic() {
		if (state == State.On) {
			UpdateMechanicChild();
		}
	}

	public virtual void UpdateMechanicChild() {
	}
	

	public void Activate(ActiveMechanicsManager.EndType _endType, params object[] objs) {
		// An Activate while On or Paused is ignored, so the end type from the first activation
		// stays.
		if (state == State.Off) {
			SetState(State.On);
			endType = _endType;
			ActivateChild(objs);
		}
	}
	protected virtual void ActivateChild(params object[] objs) {
	}

	public void Done() {
		GameManager.ActiveMechanicsManager.EndMechanic(this);
		SetState(State.Off);
	}
	
	private void SetState(State state) {
		this.state = state;
		// Any state other than On, including Paused restored by Load, runs the off hook.
		if (state == State.On) {
			SetStateOn();
		} else {
			SetStateOff();
		}
	}

	private void SetStateOn() {
		StateOnChild();
	}

	protected virtual void StateOnChild() {
	}
	
	private void SetStateOff() {
		SetStateOffChild();
	}

	protected virtual void SetStateOffChild() {
	}

	/// <summary>
	/// Only the state changes here; a non-On state keeps UpdateMechanic from calling the child
	/// until UnPauseMechanic sets On again.
	/// </summary>
	public virtual void PauseMechanic() {
		state = State.Paused;
	}

	public virtual void UnPauseMechanic() {
		state = State.On;
	}

	public class MechanicInfo {
		public int id;
		public int state;
	}

	public enum State {
		On,
		Off,
		Paused
	}
}
