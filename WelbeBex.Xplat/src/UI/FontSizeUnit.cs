namespace WelbeBex.Xplat.UI
{
	public enum FontSizeUnit
	{
		DeviceIndependentPixels,
		/// <summary>
		/// This is an alias of ScaleIndependentPixels (1), so ActualPixels becomes 2.
		/// </summary>
		PlatformDefault = ScaleIndependentPixels, // Android default is SP
		ScaleIndependentPixels = 1,
		ActualPixels
	}
}
