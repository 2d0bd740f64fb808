namespace WelbeBex.Xplat.UI
{
	using System;
	using System.Runtime.CompilerServices;
	using WelbeBex.Xplat.Services;

	/// <summary>Provides a way to display an <see cref="Image"/>, and optionally scale it, in a view. All platforms implement this.</summary>
	public interface IImageView : IView
    {
        #region Instance members

        /// <summary>The image to display on this view.</summary>
        Image Image { get; set; }

		/// <summary>Controls how the image should be scaled to fit, if at all, in this view.</summary>
		ImageScaleMode ScaleMode { get; set; }

		///<summary>Sets the image for the view from a resource on the web.</summary>
		void SetImageFromURL(Uri url, ImageViewLoadOptions options);

		///<summary>Instructs the view to cancel loading the current image (if any), if a load is in progress.</summary>
		void CancelCurrentImageLoad();

		#endregion
	}
}
