/// <summary>
/// A serializable list of stance entries for a character. Each entry names a stance and a weapon by
/// ID and resolves them through database lookups every time the property is read; nothing is
/// cached. A new instance starts with one default entry whose IDs are 0.
/// </summary>
[System.Serializable]
public class CharacterStanceSettings
{
    [System.Serializable]
    public class StanceSettings
    {
        public int stanceID;

        public int weaponID;

        public bool m_isHidden;

        public int m_weight = 100;

        /// <summary>
        /// Each read looks the stance up again by stanceID, so changing the ID takes effect on the
        /// next access.
        /// </summary>
        public DatabaseCharacterStance Stance
        {
            get
            {
                return DatabaseLoader.Stances.GetAsset(stanceID);
            }
        }

        public BaseWeapon Weapon
        {
            get
            {
                return DatabaseItems.ItemList<BaseWeapon>().GetAsset(weaponID);
            }
        }
    }

    [System.NonSerialized]
    public bool open = true;

    public int m_specialStanceIndex = -1;

    public System.Collections.Generic.List<StanceSettings> stances = new System.Collections.Generic.List<StanceSettings>();

    public CharacterStanceSettings()
    {
        stances.Add(new StanceSettings());
    }
}
