/*
 * Converts KeyChord values to and from a single string for the serializer: serializing writes the
 * chord's ToString text, and deserializing parses that text back with KeyChord.FromString and
 * fails on any data that is not a string.
 */
namespace QuavoMex.MinibufferConsole {
	public class KeyChordConverter : QuavoMex.FullSerializer.fsDirectConverter {
		public override System.Type ModelType {
			get {
				return typeof(KeyChord);
			}
		}

		/// <summary>
		/// The data is ignored here, since TryDeserialize replaces this blank chord with the parsed
		/// one.
		/// </summary>
		public override object CreateInstance(QuavoMex.FullSerializer.fsData data, System.Type storageType) {
			return new KeyChord ();
		}

		public override QuavoMex.FullSerializer.fsResult TrySerialize(object instance, out QuavoMex.FullSerializer.fsData serialized, System.Type storageType) {
			serialized = new QuavoMex.FullSerializer.fsData (((KeyChord)instance).ToString ());
			return QuavoMex.FullSerializer.fsResult.Success;
		}
        
		public override QuavoMex.FullSerializer.fsResult TryDeserialize(QuavoMex.FullSerializer.fsData data, ref object instance, System.Type storageType) {
			if (!data.IsString) {
				return QuavoMex.FullSerializer.fsResult.Fail ("Expected string in " + data);
			} else if (data.IsNull) {
				return QuavoMex.FullSerializer.fsResult.Fail ("Expected non-null in " + data);
			} else {
				// The parsed chord overwrites the passed-in instance.
				instance = KeyChord.FromString (data.AsString, null);
				return QuavoMex.FullSerializer.fsResult.Success;
			}
		}
	}
}
