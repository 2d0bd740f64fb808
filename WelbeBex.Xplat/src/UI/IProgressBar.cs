namespace WelbeBex.Xplat.UI
{
    ///<summary>A view that represents the progress of some task as it proceeds (from 0% to 100%). This is usually represented as a continuous bar that changes from zero to full width as a background colour is changed over it.</summary>
    public interface IProgressBar : IView
    {
		#region Instance members

		/// <summary>The progress of the ProgressBar, from 0.0 (0 percent) to 1.0 (100 percent).</summary>
		float Progress { get; set; }

		/// <summary>Sets the Progress and supports animation.</summary>
		void SetProgress(float progress, bool animated);
		#endregion
    }
}
