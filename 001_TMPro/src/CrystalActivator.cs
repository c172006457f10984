/*
 * Models a crystal that carries one colour charge and shows it by swapping its renderer's
 * material. Init resets it to Neutral and hides it, and Init(int) then applies a charge from Save,
 * which is the enum's integer value. DrainChargeToDevice plays the current charge's indicator
 * effects toward a target and returns the crystal to Neutral. AttachTo seats it in a socket, and
 * Deactivate stows it unparented and inactive so it survives scene loads.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class CrystalActivator : MonoBehaviour {
    /// <summary>
    /// Non is never stored: SetCharge treats it as "leave the charge unchanged".
    /// </summary>
    public enum ChargeType { Neutral, Red, Blue, Green, Non }
    [System.Serializable]
    private class ColorChargeSetting {
        [SerializeField]
        private ChargeType m_chargeType;
        public ChargeType Charge { get { return m_chargeType; } }
        [SerializeField]
        private Material m_material;
        public Material Material { get { return m_material; } }
        [SerializeField]
        private ParticleToCrystalIndicator[] m_indicators;

        /// <summary>
        /// Plays every indicator of this setting toward the target.
        /// </summary>
        public void DrainChargeToDevice(Transform target) {
            for (int i = 0; i < m_indicators.Length; i++) {
                m_indicators[i].Activate(target);
            }
        }
    }

    private ChargeType           m_crystalCharge;
    public ChargeType CrystalCharge { get { return m_crystalCharge; } }

    [SerializeField]
    private Renderer             crystal;
    [SerializeField]
    private Transform            m_chargeTarget;
    public Transform ChargeTarget { get { return m_chargeTarget; } }

    [SerializeField]
    private ColorChargeSetting[] m_chargeSettings;
	
    private bool m_active;
	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
	public bool IsActive { get { return m_active; } }
    #region Init
    public void Init() {
        SetCharge(ChargeType.Neutral);
        Deactivate();
    }
    public void Init(int charge) {
        Init();
        Load(charge);
    }
    #endregion
    #region Drain Logic
    /// <summary>
    /// When several settings share the charge, the last match's material wins. With no match, the
    /// material stays as it was.
    /// </summary>
    public void SetCharge(ChargeType chargeType) {
        if (chargeType != ChargeType.Non) {
            m_crystalCharge = chargeType;

            for (int i = 0; i < m_chargeSettings.Length; i++) {
                if (m_crystalCharge == m_chargeSettings[i].Charge) {
                    crystal.sharedMaterial = m_chargeSettings[i].Material;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing and returns false while the object is inactive. Otherwise only the first
    /// matching setting plays, and the result is true even if none matched.
    /// </summary>
    public bool DrainChargeToDevice(Transform target) {
        if (gameObject.activeSelf) {

            for (int i = 0; i < m_chargeSettings.Length; i++) {
                if (m_crystalCharge == m_chargeSettings[i].Charge) {
                    m_chargeSettings[i].DrainChargeToDevice(target);
                    break;
                }
            }
            SetCharge(ChargeType.Neutral);
            return true;
        }
        return false;
    }
    #endregion
    #region Save / Load
    /// <summary>
    /// Gives the enum's integer value, which Load casts back.
    /// </summary>
    public int Save() {
        return (int)m_crystalCharge;
    }
    public void Load(int charge) {
        SetCharge((ChargeType)charge);
    }
    #endregion
    public void Deactivate() {
        m_active = false;
        // Unity's DontDestroyOnLoad only works on root objects, so the crystal is unparented
        // before that call.
        transform.parent = null;
        gameObject.SetActive(false);
        DontDestroyOnLoad(gameObject);
    }
    public void AttachTo(Transform socket) {
        Transform go = transform;
        m_active = true;
        // Zeroing the local position, rotation and scale seats the crystal exactly on the socket.
        go.parent = socket;
        go.localPosition = Vector3.zero;
        go.localRotation = Quaternion.identity;
        go.localScale = Vector3.one;

        gameObject.SetActive(true);
    }
}
