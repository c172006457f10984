/*
 * Owns the desert heat mechanic, the list of running mechanics and the saved state of each
 * mechanic by id. InitLoad copies states from the current save into savedStates and then has the
 * mechanic load from them; RegisterStateChange and Save write them back. ActivateMechanic adds a
 * mechanic to the running list, Update ticks every listed mechanic each frame, and pause and
 * unpause are forwarded to them. A mechanic's Done removes it from the list through
 * EndMechanic(ActiveMechanic).
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveMechanicsManager :  BaseGameManager {
	public enum ActiveMechanicType {
		DesertHeat
	}
	public enum EndType {
		Scene,
		Trigger,
		Both
	}
	List<ActiveMechanic> activeMechanics = new List<ActiveMechanic>();
	List<ActiveMechanic.MechanicInfo> savedStates = new List<ActiveMechanic.MechanicInfo>();

	[SerializeField]
	public DesertHeatMechanic desertHeat;

	#region INITIALIZING
	public override void PreInit () {
		base.PreInit ();
		m_pauseLevel = PauseManager.PauseLevel.Soft;
	}

	public override void InitLoad() {
		base.InitLoad();
		Init(GameManager.SaveGame.CurrentSave.MechanicsSave);
	}
	
	void Init(MechanicsSave save) {
		// With no save or an empty save, savedStates and the mechanic's state are left untouched.
		if (save != null && save.HasContent) {
			savedStates = new List<ActiveMechanic.MechanicInfo>();
			for (int i = 0; i < save.MechanicSaves.Length; i++) {
				ActiveMechanic.MechanicInfo mi = new ActiveMechanic.MechanicInfo();
				mi.id = save.MechanicSaves[i].ID;
				mi.state = save.MechanicSaves[i].State;
				savedStates.Add(mi);
			}
			desertHeat.Load();
		}
	}
	#endregion INITIALIZING

	#region ADVANCED MECHANICS
	/// <summary>
	/// Updates by id: an existing entry is changed in place, otherwise the passed object itself is
	/// stored.
	/// </summary>
	public void RegisterStateChange(ActiveMechanic.MechanicInfo newState) {
		ActiveMechanic.MechanicInfo mi = savedStates.Find( x => x.id == newState.id );
		if (mi != null) {
			mi.state = newState.state;
		} else {
			savedStates.Add(newState);
		}
	}

	public int RequestActiveMechanicState(int id) {
		ActiveMechanic.MechanicInfo mi = savedStates.Find( x => x.id == id );
		if (mi != null) {
			return mi.state;
		}
		return -1;
	}
	#endregion

	#region SAVE / LOAD
	public MechanicsSave Save() {
		MechanicSave[] m = new MechanicSave[savedStates.Count];
		for (int i = 0; i < m.Length; i++) {
			m[i] = new MechanicSave(savedStates[i]);
		}
		return new MechanicsSave(m);
	}
	#endregion
	
	#region ACTIVATE/END MECHANIC
	public void ActivateMechanic(ActiveMechanicType type, EndType endType, params object[] objs) {
		switch (type) {
			case ActiveMechanicType.DesertHeat:
				desertHeat.Activate(endType, objs);
				activeMechanics.Add(desertHeat);
				break;
		}
	}

	public void EndMechanic(ActiveMechanicType type) {
		switch (type) {
			case ActiveMechanicType.DesertHeat: desertHeat.Done(); break;
		}
	}

	public void	EndMechanic(ActiveMechanic activeMechanic) {
		activeMechanics.Remove(activeMechanic);
	}

	/// <summary>
	/// Mechanics that end only on Trigger stay active here.
	/// </summary>
	public void LevelEnded() {
		for (int i = 0; i < activeMechanics.Count; i++ ) {
			if (activeMechanics[i].EndType == EndType.Scene || activeMechanics[i].EndType == EndType.Both ) {
				activeMechanics[i].Done();
				// Done calls back into EndMechanic(ActiveMechanic), which removes the entry at i,
				// so i steps back to read the element that shifted into its place.
				i--;
			}
		}
	}
	#endregion

	#region UPDATE
	void Update() {
		activeMechanics.ForEach( x => x.UpdateMechanic());
	}
	#endregion

	protected override void Pause () {
		base.Pause ();
		activeMechanics.ForEach( x => x.PauseMechanic());
	}
	protected override void UnPause () {
		base.UnPause ();
		activeMechanics.ForEach( x => x.UnPauseMechanic());
	}

	public override void Reset(){
		base.Reset ();
		// There is no increment: each Done removes the first entry through EndMechanic, and the
		// loop ends when the list is empty.
		for (int i = 0; i < activeMechanics.Count; ) {
			activeMechanics[i].Done();
		}
		activeMechanics.Clear();
		savedStates.Clear();
	}
}
