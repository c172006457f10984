/*
 * Keeps every base default: no DLC is ever reported installed.
 */
using UnityEngine;

public class DLCSystem_Default : BaseDLCSystem
{
}
