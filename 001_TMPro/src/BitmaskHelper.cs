/*
 * Tests and changes enum flag values by casting them to int, and lists which declared enum members
 * are set in a value. The object and generic overloads box, unbox to int and pass on to the int
 * versions. GetAll walks System.Enum.GetValues of the value's type. An enum that declares a zero
 * member therefore always lists it, since (x & 0) == 0.
 */
using System.Collections.Generic;

/// <summary>
/// Please note you must pass in the same types for checkFlags and targetFlags, otherwise it will not work.
/// 
/// Builds up a list of current enum flags on call. Use it infrequently, if at all.
/// </summary>
public static class BitmaskHelper {
	#region Is
	/// <summary>
	/// Zero members are skipped because IsSet against 0 always succeeds. Example: checkFlags 1|4
	/// against targetFlags 4 gives 1 and 4, and 4 is set, so the result is true.
	/// </summary>
	public static bool IsAnySet(object targetFlags, object checkFlags) {
		if ((int)targetFlags == 0) {
			return true;
		} else if ((int)checkFlags == 0) {
			return false;
		}

		List<int> flags = GetAllSet(checkFlags);
		for (int i = 0; i < flags.Count; i++) {
			if (flags[i] != 0 && IsSet((int)targetFlags, flags[i])) {
				return true;
			}
		}
		
		return false;
	}
	
	public static bool IsAllSet(object targetFlags, object checkFlags) {
		List<int> flags = GetAllSet(checkFlags);
		for (int i = 0; i < flags.Count; i++) {
			if (!IsSet(targetFlags, flags[i])) {
				return false;
			}
		}
		
		return true;
	}
	
	public static bool IsSet(object flags, object flag) {
		return IsSet((int)flags, (int)flag);
	}
	
	/// <summary>
	/// True only when every bit of flag is in flags: IsSet(5, 4) is true, IsSet(5, 6) is false.
	/// </summary>
	public static bool IsSet(int flags, int flag) {
		return (flags & flag) == flag;
	}
	#endregion
	
	#region Set
	public static T Set<T>(T flags, T flag) {
		return (T)(object)Set((int)(object)flags, (int)(object)flag);
	}
	
	public static int Set(int flags, int flag) {
		return flags |= flag;
	}
	#endregion
	
	#region Unset
	public static T Unset<T>(T flags, T flag) {
		return (T)(object)Unset((int)(object)flags, (int)(object)flag);
	}
	
	public static int Unset(int flags, int flag) {
		return flags &= ~flag;
	}
	#endregion
	
	#region Toggle
	public static T Toggle<T>(T flags, T flag) {
		return (T)(object)Toggle((int)(object)flags, (int)(object)flag);
	}
	
	public static int Toggle(int flags, int flag) {
		return flags ^= flag;
	}
	#endregion
	
	#region Get All
	public static List<int> GetAllSet(object flags) {
		return GetAll(flags);
	}
	
	public static T[] GetAllSet<T>(T flags) {
		return GetAll(flags);	
	}
	
	private static T[] GetAll<T>(T flags) {
		List<T> results = new List<T>();
		T[] validFlags = (T[])System.Enum.GetValues(flags.GetType());
		for (int i = 0; i < validFlags.Length; i++) {
			if (IsSet(flags, validFlags[i])) {
				results.Add(validFlags[i]);
			}
		}

		return results.ToArray();
	}
	
	private static List<int> GetAll(object flags) {
		List<int> results = new List<int>();
		int[] validFlags = (int[])System.Enum.GetValues(flags.GetType());
		for (int i = 0; i < validFlags.Length; i++) {
			if (IsSet(flags, validFlags[i])) {
				results.Add(validFlags[i]);
			}
		}

		return results;
	}
	#endregion
}
