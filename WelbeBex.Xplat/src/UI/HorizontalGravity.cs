namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Defines horizontal alignment for text.
	/// </summary>
	public enum HorizontalGravity
	{
		/// <summary>
		/// Left aligns text.
		/// </summary>
		Left,
		/// <summary>
		/// Center aligns text.
		/// </summary>
		Centre,
		/// <summary>
		/// Right aligns text.
		/// </summary>
		Right
	}
}
