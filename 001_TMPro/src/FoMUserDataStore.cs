using UnityEngine;

namespace Rewired.Data
{
    /// <summary>
    /// The game's Rewired user data store: instead of the player prefs, the players' input settings
    /// live in the settings file as string values (UserDataStoreSave). Load takes the values from a
    /// loaded settings file, and UserSave hands back the values to write into the next one.
    /// </summary>
    public class FoMUserDataStore : UserDataStore
    {
        private UserDataStoreSave m_userSave = new UserDataStoreSave(true);

        /// <summary>
        /// The values to store in the settings file; saved from the players first.
        /// </summary>
        public UserDataStoreSave UserSave
        {
            get
            {
                Save();
                return m_userSave;
            }
        }

        /// <summary>
        /// An empty or missing save starts a fresh set of values; the players are then loaded from
        /// them.
        /// </summary>
        public void Load(UserDataStoreSave save)
        {
            if (save != null && save.HasContent)
            {
                m_userSave = save;
            }
            else
            {
                m_userSave = new UserDataStoreSave(true);
            }

            Load();
        }
    }
}
