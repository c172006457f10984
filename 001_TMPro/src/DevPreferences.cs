/*
 * Global static developer settings: the keys for the debug, legend and console buttons, and two
 * material-import flags.
 */
using UnityEngine;

public class DevPreferences
{
	public static KeyCode m_debugButtonKey = KeyCode.F3;

	public static KeyCode m_legendButtonKey = KeyCode.Tab;

	public static KeyCode m_consoleButtonKey = KeyCode.F1;

	public static bool m_doImportMaterials;

	public static bool m_overrideImportMaterials;
}
