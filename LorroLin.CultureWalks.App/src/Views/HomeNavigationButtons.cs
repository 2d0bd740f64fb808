/*
 * Builds a translucent, fully rounded horizontal toolbar with one icon-and-text button per Data
 * entry, of which one button at a time is shown as selected. The constructor injects dependencies,
 * styles each button, places the buttons in an equal-width native LinearLayout and then marks the
 * second button selected, so at least two entries are required. When any button is actioned, every
 * button is rebound so that only the sender looks selected, and Actioned is raised with the
 * sender's index and label.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Widget;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Xplat.Services;
using WelbeBex.Xplat.UI.Droid;
using WelbeBex.Xplat.UI;
namespace LorroLin.CultureWalks.App.Views;
internal class HomeNavigationButtons : TranslucentView
{
    [Inject] ITheme Theme { get; set; }
    public record Data(string Label, Image Icon);
    public const int ButtonHeight = 74;
    const int InnerMargin = 15;
    XIconTextButton[] Buttons { get; }
    public event EventHandler<ButtonActionedEventArgs> Actioned;
    void Configure()
    {
        // 37 is half of ButtonHeight (74), so the ends of the toolbar become semicircles.
        CornerRadius = 37f; // fully rounded
    }
    void AddButtonsNative()
    {
        var margin = InnerMargin.dp();

        // This distributes the buttons with equal width across the toolbar, and also enables inner padding which is important to ensure the highlight when touched looks good
        var container = new LinearLayout(Context)
        {
            Orientation = Orientation.Horizontal,
        };
        // The left padding is 0 because each button adds its own left margin, so every gap is one
        // margin wide; with three buttons that gives four 15dp gaps, including both ends.
        container.SetPadding(0, margin, margin, margin);
        AddView(container);
        // Each button gets a weight of 1/Buttons.Length, so with three buttons each takes a third
        // of the width left after margins.
        foreach (var button in Buttons)
            // this equal width
            container.AddView(button, 0, -1, 1f / Buttons.Length, config =>
            {
                config.LeftMargin = margin;
            });
    }   
    public HomeNavigationButtons(params Data[] data) : base(EffectMode.LiveDark)
    {
        this.BindDependencies();
        Configure();

        Buttons = data.Select(i => this.CreateView<XIconTextButton>(button =>
        {
            button.BorderWidth = 0;
            button.CornerRadius = 22;

            button.BackgroundColour = Colour.Transparent;
            button.HighlightedBackgroundColour = Colour.Black.WithAlpha(0.5);
            button.TextColour = button.HighlightedTextColour = Theme.TextLightColour;

            button.IconHorizontalPositionAdjustment = -4;
            button.TextHorizontalPositionAdjustment = -1;

            button.Font = Theme.BoldFont(16);
            button.Text = i.Label;
            button.Icon = button.HighlightedIcon = i.Icon.TintedImage(Theme.TextLightColour);
            // Pushes the button's inner label down 2.5dp by finding the XLabel whose text equals
            // the label; First throws if no such label exists.
            button.FindDescendants<XLabel>().First(l => l.Text == i.Label).SetPadding(0, 2.5f.dp(), 0, 0);

            button.Actioned += ButtonActioned;
        })).ToArray();

        AddButtonsNative();
        
        // Initialise button state (select the second button)
        BindButton(Buttons[1], true);
    }
    
    /// <summary>
    /// Selected buttons get a white background with dark text and icon, and the others get a
    /// transparent background with light text and icon; the icon is retinted from its current image
    /// rather than the original Data icon.
    /// </summary>
    void BindButton(XIconTextButton button, bool selected)
    {
        button.BackgroundColour = selected ? Colour.White : Colour.Transparent;
        button.TextColour = selected ? Theme.TextDarkColour : Theme.TextLightColour;
        button.Icon = button.Icon.TintedImage(selected ? Theme.TextDarkColour : Theme.TextLightColour);
        
        if (selected)
            AccessibilityService.AddAccessibility(button, "Selected. " + button.Text);
        else
            AccessibilityService.AddAccessibility(button, button.Text);
    }

    /// <summary>
    /// The sender is matched by reference, and Actioned is raised inside the loop, so handlers run
    /// before the buttons after the sender have been rebound.
    /// </summary>
    void ButtonActioned(object sender, EventArgs e)
    {
        for (var i = 0; i < Buttons.Length; i++)
        {
            var button = Buttons[i];
            BindButton(button, button == sender);
            if (button == sender)
                Actioned?.Invoke(this, new ButtonActionedEventArgs(i, button.Text));
        }        
    }
    
    /// <summary>
    /// Carries the zero-based position of the actioned button in the Data order, together with its
    /// label text.
    /// </summary>
    public class ButtonActionedEventArgs : EventArgs
    {
        public ButtonActionedEventArgs(int selectedIndex, string label)
        {
            SelectedIndex = selectedIndex;
            Label = label;
        }
        
        public int SelectedIndex { get; }
        public string Label { get; }
    }
}
