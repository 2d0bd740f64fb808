namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A view that spins when active.
	/// </summary>
	public interface ISpinner : IView
	{
		#region Instance members

		/// <summary>
		/// Specifies the colour to use for the spinner.
		/// </summary>
		Colour Colour { get; set; }

		/// <summary>
		/// Begins spinning behaviour immediately. If already spinning, this method will do nothing.
		/// </summary>
		void Start();

		/// <summary>
		/// Stops spinning behaviour. If not already spinning, this method will do nothing.
		/// </summary>
		void Stop();

		#endregion
	}
}
