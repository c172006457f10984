using UnityEngine;

/// <summary>
/// Reads switches given as "-Name" on the process command line. Names match without regard to case,
/// and index 0, the executable, is skipped.
/// </summary>
public class CommandLineParser {
	public const string steamCommand = "Steam";
	
	/// <summary>
	/// Returns the plain arguments that follow "-command" and come before the next dash-prefixed
	/// switch, or that run to the end of the line. Returns null when the command is absent or has no
	/// values.
	/// </summary>
	public static string[] GetArgumentsForCommand(string command) {
		string[] args = System.Environment.GetCommandLineArgs();
		if (args.Length > 1) {
			int startIndex = 0;
			int endIndex = -1;
			// Find the passed command
			for (int i = 1; i < args.Length; i++) {
				if (args[i].Equals("-" + command, System.StringComparison.OrdinalIgnoreCase)) {
					endIndex = i;
					break;
				}
			}
			
			if (endIndex >= 1 && endIndex < args.Length - 1) {
				// Scans to the last argument; with no later switch, the group runs to the end of the line.
				startIndex = args.Length - endIndex - 1;
				for (int i = endIndex + 1; i < args.Length; i++) {
					if (args[i].StartsWith("-")) {	// This is the next command, but never hurts to check!
						// Counts the values between the command and the next switch. For "-a x y
						// -b" this gives 2.
						startIndex = (i - endIndex) - 1;
						break;
					}
				}
			}
			
			if (startIndex > 0) {
				string[] argsForCommand = new string[startIndex];
				for (int i = 0; i < startIndex; i++) {
					argsForCommand[i] = args[endIndex + 1 + i];
				}
				return argsForCommand;
			}
		}
		return null;
	}
	
	public static bool GetCommand(string command) {
		string[] args = System.Environment.GetCommandLineArgs();
		if (args.Length > 1) {
			for (int i = 1; i < args.Length; i++) {
				// Logs every argument it checks until a match is found.
				Log.Info(args[i]);
				if (args[i].Equals("-" + command, System.StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
		}
		return false;
	}
}
