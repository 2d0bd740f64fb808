namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Defines alignment for an IIconTextButton instance.
	/// </summary>
	public enum IconTextButtonAlignment
	{
		/// <summary>
		/// The icon and the text are aligned next to each other and centred jointly within the container view.
		/// </summary>
		CentredIconAndText,

		/// <summary>
		/// The icon will be aligned on the left side of the view, and the text will be centre aligned with the left side of the icon.
		/// </summary>
		LeftIconCentredText,

		/// <summary>
		/// The icon will be aligned on the right side of the view, and the text will be centre aligned with the right side of the icon.
		/// </summary>
		RightIconCentredText
	}
}
