using QuavoMex.MinibufferConsole;
using UnityEngine;

// The debug console's prefab in the game's content, which the debug manager loads when the
// build config's debug info has the console on: the Minibuffer with the game's console commands
// and their (empty) listing of console extensions.
public static partial class GameScene
{
    static void DebugConsole()
    {
        var console = Prefab<Minibuffer>("MinibufferConsole");
        console.gameObject.AddComponent<CustomConsoleCommands>().miniBufferExtensions = ScriptableObject.CreateInstance<MinibufferListing>();
        Resources.Add("GameContent/Debug/MinibufferConsole", console.gameObject);
    }
}
