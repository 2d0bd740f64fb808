/*
 * Displays a point of interest as a list row, with a rounded thumbnail on the left and a name
 * label stacked above a tour-type label to its right. The constructor injects the theme and image
 * service, creates and styles the three views, and attaches them to the row's native FrameLayout.
 * SetPointOfInterest then starts the image load, fills both labels, and rebuilds the accessibility
 * label from the new texts.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Graphics;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using XRect = WelbeBex.Graphics.XRectangle;

namespace LorroLin.CultureWalks.App.Views;

class HomePointOfInterestRow : XListViewRow
{
    [Inject] ITheme Theme { get; set; }
    [Inject] IImageService Images { get; set; }

    const int labelLeftMargin = 16;
    const int labelRightMargin = 32;

    /// <summary>
    /// The frame is given in dp: the image sits 12dp from the left and 6dp from the top, and is 71
    /// by 53dp in size.
    /// </summary>
    static readonly XRect imageViewFrame = new XRect(12, 6, 71, 53);
    IImageView ImageView { get; }
    ILabel NameLabel { get; }
    ILabel DetailLabel { get; }

    PointOfInterest pointOfInterest;

    void AddViewsNative()
    {
        var contentView = (FrameLayout)CustomContentView.AsNative();
        ImageView.AsNative(v =>
        {
            contentView.AddView(v, imageViewFrame.Width.dp(), imageViewFrame.Height.dp(), config =>
            {
                config.LeftMargin = imageViewFrame.X.dp();
                config.TopMargin = imageViewFrame.Y.dp();
            });
        });
        
        var labelContainer = new LinearLayout(Context)
        {
            Orientation = Orientation.Vertical,
        };
        // The label stack spans the row's width minus its margins and is centred vertically
        // against the row.
        contentView.AddView(labelContainer, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
        {
            config.Gravity = GravityFlags.CenterVertical;
            // Left margin = 12 + 71 + 16 = 99dp, which places the labels 16dp to the right of the
            // image's right edge.
            config.LeftMargin = (imageViewFrame.X + imageViewFrame.Width + labelLeftMargin).dp();
            config.RightMargin = labelRightMargin.dp();
        });

        labelContainer.AddView(NameLabel.AsNative(), ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        labelContainer.AddView(DetailLabel.AsNative(), ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
    }
    
    void PrepareAccessibilityNative()
    {
    }

    public HomePointOfInterestRow(Context context) : base(context)
    {
        this.BindDependencies();

        // The highlight colour matches the image placeholder colour set below.
        HighlightedBackgroundColour = Theme.SkeletonBackgroundColour;
        
        ImageView = this.CreateView<IImageView>(v =>
        {
            v.BackgroundColour = Theme.SkeletonBackgroundColour;
            v.SetCornerRadius(4);
        });

        NameLabel = this.CreateView<ILabel>(v =>
        {
            v.Font = Theme.RegularFont(16);
            v.TextColour = Theme.TextDarkColour;
            // Long names wrap onto at most two lines.
            v.MaximumLines = 2;
        });

        DetailLabel = this.CreateView<ILabel>(v =>
        {
            v.Font = Theme.RegularFont(12);
        });
        
        AddViewsNative();
    }

    public void SetPointOfInterest(PointOfInterest pointOfInterest, TourType tourType)
    {
        this.pointOfInterest = pointOfInterest;        
        // The image load is started without awaiting it, so the labels are filled straight away.
        Images.LoadPointOfInterestImageAsync(ImageView, pointOfInterest);
        
        NameLabel.Text = this.pointOfInterest.Name;
        DetailLabel.Text = tourType.ShortName;
        // The detail text is coloured with the tour type's colour string, parsed by
        // Colour.FromString.
        DetailLabel.TextColour = Colour.FromString(tourType.Colour);
        
        // This must run after both labels are set, because the accessibility label is built from
        // their current texts.
        PrepareAccessibility();
    }
    
    void PrepareAccessibility()
    {
        ((View)this).SetAccessibilityLabel(NameLabel.Text + ". " + DetailLabel.Text + ". ");
        PrepareAccessibilityNative();
    }
}
