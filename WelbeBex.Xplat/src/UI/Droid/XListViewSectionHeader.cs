using Android.Content;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// Android implementation of the <see cref="IListViewSectionHeader" /> interface.
	/// </summary>
	/// <seealso cref="XContainerView" />
	/// <seealso cref="IListViewSectionHeader" />
	public class XListViewSectionHeader : XContainerView, IListViewSectionHeader
	{
		private XLabel textLabel;
		
		/// <summary>
		/// Initializer
		/// </summary>
		/// <param name="context">Context.</param>
		public XListViewSectionHeader (Context context) :
			base (context)
		{
			// The label fills the header, so the padding is what keeps the text 16 dp from each
			// edge.
			this.textLabel = new XLabel(context); // The default font should be OK for section headers
			this.textLabel.SetPadding(DroidExtensions.dp(16), 0, DroidExtensions.dp(16), 0);
			this.AddView(textLabel, -1, -1);

			// Light grey, the same shade used as the pre-ripple row highlight.
			this.BackgroundColour = Colour.FromRGB(230, 230, 230);
		}

		#region IListViewSectionHeader Implementation

		/// <summary>
		/// Gets the text label of the header.
		/// </summary>
		/// <value>The header label.</value>
		public ILabel TextLabel => this.textLabel;

		#endregion
	}
}
