namespace WelbeBex.Xplat.UI
{
    ///<summary>Provides a view that can display an image that may also function as a button, and can be styled as such on platforms that support this. This class implements <see cref="IButtonView"/>.</summary>
    public interface IImageButton : IButtonView
    {
        #region Instance members

        ///<summary>The image to display on this view.</summary>
        Image Image { get; set; }

		///<summary>The image to display when sufficiently highlighted/pressed (typically only required when there is a state change in UI).</summary>
		Image HighlightedImage { get; set; }

		///<summary>Controls how the image should be scaled to fit, if at all, in this view.</summary>
		ImageScaleMode ScaleMode { get; set; }
        #endregion
    }
}
