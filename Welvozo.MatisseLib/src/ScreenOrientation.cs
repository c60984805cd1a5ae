namespace Welvozo.MatisseLib {
	/// <summary>
	/// The orientations the picker can be held in, as the int that restrictOrientation takes
	/// (Android's ActivityInfo values).
	/// </summary>
	public enum ScreenOrientation {
		Portrait = 1,
	}

	public static class ScreenOrientationExtensions {
		/// <summary>
		/// RestrictOrientation with this library's enum: the int overload gets its value.
		/// </summary>
		public static SelectionCreator RestrictOrientation (this SelectionCreator creator, ScreenOrientation orientation)
		{
			return creator.RestrictOrientation ((int) orientation);
		}
	}
}
