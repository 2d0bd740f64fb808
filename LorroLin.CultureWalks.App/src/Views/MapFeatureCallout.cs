/*
 * Shows a tappable card for a map feature, built from either a tour or a point of interest. Each
 * constructor sets exactly one of Tour or PointOfInterest and then calls Configure, which injects
 * services and creates the image and labels, each filling itself from whichever object is set.
 * ConfigureNative then places these views inside a rounded inner container. Tapping the card
 * raises Actioned with the same object. Only tours get a distance text.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Color = Android.Graphics.Color;

namespace LorroLin.CultureWalks.App.Views;

internal class MapFeatureCallout : XContainerView, Android.Views.View.IOnClickListener
{
    const int ImageWidth = 98;
    const int LabelSideMargin = 20;
    
    [Inject] IEnvironment Environment { get; set; }
    [Inject] ITheme Theme { get; set; }
    [Inject] IImageService Images { get; set; }
    [Inject] DataProvider Data { get; set; }

    /// <summary>
    /// Each constructor fills one property, so handlers must check which of Tour or PointOfInterest
    /// is non-null.
    /// </summary>
    public class ActionedEventArgs : EventArgs
    {
        public ActionedEventArgs(Tour tour)
        {
            Tour = tour;
        }
        public ActionedEventArgs(PointOfInterest pointOfInterest)
        {
            PointOfInterest = pointOfInterest;
        }
        
        public Tour Tour { get; }
        public PointOfInterest PointOfInterest { get; }
    }
    
    /// <summary>
    /// Exactly one of these two is set, depending on which constructor ran; every Configure lambda
    /// branches on Tour != null.
    /// </summary>
    public Tour Tour { get; }
    public PointOfInterest PointOfInterest { get; }
    public event EventHandler<ActionedEventArgs> Actioned;

    IContainerView InnerContainer { get; set; }
    IImageView ImageView { get; set; }
    ILabel NameLabel { get; set; }
    ILabel TaglineLabel { get; set; }
    ILabel TypeLabel { get; set; }
    ILabel DistanceLabel { get; set; }

    void ConfigureNative()
    {
        // The whole card acts as its own click listener, so a tap anywhere on it reaches OnClick.
        SetOnClickListener(this);
        Elevation = 8.dp(); // match superview layer elevation/shadow
        // Reading the inner container's native view requires it to exist already, which is why
        // ConfigureNative runs at the end of Configure.
        OutlineProvider = InnerContainer.AsNative().OutlineProvider; // Ensure shadow is rounded
        
        // The inner container fills the card in both directions and holds every other view.
        InnerContainer.AsNative(v => AddView(v, -1, -1));
        // The image is a fixed 98dp-wide strip on the card's left side.
        ImageView.AsNative(v => InnerContainer.AsNative<XContainerView>().AddView(v, ImageWidth.dp(), -1));
        
        // 118 = ImageWidth 98 + LabelSideMargin 20, so all the left-aligned labels start 20dp to
        // the right of the image.
        var labelLeftMargin = 118.dp();
        var mainLabelLayout = new LinearLayout(Context)
        {
            Orientation = Orientation.Vertical,
        };
        // Name and tagline form one vertically centred stack, nudged 5dp down, with a 20dp gap
        // kept on the right.
        InnerContainer.AsNative<XContainerView>().AddView(mainLabelLayout, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
        {
            config.Gravity = GravityFlags.CenterVertical;
            config.LeftMargin = labelLeftMargin;
            config.RightMargin = LabelSideMargin.dp();
            config.TopMargin = 5.dp();
        });
        NameLabel.AsNative<XLabel>(v =>
        {
            // Must position labels explicitly like this due to lineSpacingMultiplier causing font ascent/descent issues (even when having negative lineSpacingExtra)
            v.SetLineSpacing(0, 0.9f);
            mainLabelLayout.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        });
        TaglineLabel.AsNative(v => mainLabelLayout.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
        // The type label is pinned near the top-left of the text area, 14dp from the top.
        TypeLabel.AsNative(v => InnerContainer.AsNative<XContainerView>().AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
        {
            config.LeftMargin = labelLeftMargin;
            config.TopMargin = 14.dp();
        }));
        // The distance label uses the same 14dp top margin but is aligned right, so it shares a
        // line with the type label.
        DistanceLabel.AsNative(v => InnerContainer.AsNative<XContainerView>().AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
        {
            config.RightMargin = LabelSideMargin.dp();
            config.TopMargin = 14.dp();
            config.Gravity = GravityFlags.Right;
        }));
    }

    /// <summary>
    /// Tour takes precedence; if no tour is set, the arguments carry PointOfInterest instead.
    /// </summary>
    public void OnClick(View v)
    {
        if (Tour != null)
            Actioned?.Invoke(this, new ActionedEventArgs(Tour));
        else 
            Actioned?.Invoke(this, new ActionedEventArgs(PointOfInterest));
    }

    /// <summary>
    /// Both constructors pass the application context, so the card does not depend on any activity.
    /// </summary>
    public MapFeatureCallout(Tour tour) : base(global::Android.App.Application.Context)
    {
        Tour = tour;
        Configure();
    }
    
    public MapFeatureCallout(PointOfInterest pointOfInterest) : base(global::Android.App.Application.Context)
    {
        PointOfInterest = pointOfInterest;
        Configure();
    }
    
    void Configure()
    {
        // Dependencies must be bound before any CreateView lambda below reads Theme, Images, Data
        // or Environment.
        this.BindDependencies();
        
        InnerContainer = this.CreateView<IContainerView>(v =>
        {
            v.SetCornerRadius(20);
            v.BackgroundColour = Theme.MainBackgroundColour;
        });

        ImageView = this.CreateView<IImageView>(v => // ImageView is subview of inner container
        {
            v.BackgroundColour = Theme.SkeletonBackgroundColour;
            // The image loads asynchronously; for tours the gradient overlay is turned off.
            if (Tour != null)
                Images.LoadTourImageAsync(v, Tour, addGradientOverlay: false);
            else
                Images.LoadPointOfInterestImageAsync(v, PointOfInterest);
        });

        NameLabel = this.CreateView<ILabel>(v =>
        {
            // Names wrap onto at most three lines.
            v.MaximumLines = 3;
            v.Font = Theme.BoldFont(20);
            v.TextColour = Theme.TextDarkColour;
            if (Tour != null)
                v.Text = Tour.Name;
            else
                v.Text = PointOfInterest.Name;
        });

        TaglineLabel = this.CreateView<ILabel>(v =>
        {
            v.Font = Theme.RegularFont(12);
            v.TextColour = Theme.TextDarkColour.WithAlpha(0.5);
            // For a point of interest, the description fills the tagline slot.
            if (Tour != null)
                v.Text = Tour.Tagline;
            else
                v.Text = PointOfInterest.Description;
        });

        TypeLabel = this.CreateView<ILabel>(v =>
        {
            v.Font = Theme.RegularFont(12);
            
            // The tour type comes from the tour's TypeId, or from the point of interest's
            // DefaultTourTypeId, and supplies both the label's colour and its short name.
            TourType type;
            if (Tour != null)
            {
                type = Data.GetTourType(Tour.TypeId);
            }
            else
            {
                type = Data.GetTourType(PointOfInterest.DefaultTourTypeId);
            }
            
            v.TextColour = Colour.FromString(type.Colour);
            v.Text = type.ShortName;
        });

        DistanceLabel = this.CreateView<ILabel>(v =>
        {
            v.Font = Theme.RegularFont(12);
            v.TextColour = Theme.TextDarkColour.WithAlpha(0.5);
            
            // The label keeps no text for a point of interest; for a tour, the distance is
            // formatted using the environment's unit system and decimal separator.
            if (Tour != null)
                v.Text = Tour.DisplayDistance(Environment.UsesMetricUnits, Environment.DecimalSeparator);
        });
        
        // Native layout comes last because it attaches every view created above.
        ConfigureNative();
    }
}
