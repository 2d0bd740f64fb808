/*
 * Shows a content view controller inside a Material bottom sheet dialog fragment. Present adds a
 * close button to the root controller's navigation item and shows the fragment. OnCreateView
 * returns the controller's view and forwards the appearing and appeared events to it, shared then
 * native. OnDestroyView forwards the disappearing, disappeared and unloaded events before the base
 * teardown. OnCreateDialog opens the sheet fully expanded, 30 dp below the top safe-area inset.
 */
using System;
using System.Linq;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using static Google.Android.Material.BottomSheet.BottomSheetBehavior;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class ModalController : Google.Android.Material.BottomSheet.BottomSheetDialogFragment
    {
        /// <summary>
        /// These [Inject] properties are filled by BindDependencies in the constructor.
        /// </summary>
        [Inject]
        private IEnvironment Environment { get; set; } = null!;

        [Inject]
        private ITheme Theme { get; set; } = null!;

        [Inject]
        private IImageService Images { get; set; } = null!;

        private IViewController ContentController { get; }

        public ModalController(IViewController contentController)
        {
            // Dependencies are bound before anything else, so the injected properties are set by
            // the time the dialog is created.
            ExtensionsAndUtilities.BindDependencies(this);

            ContentController = contentController;
        }

        // MARK: - Creation

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The content controller must be an XViewController, because its view becomes the
            // sheet's content.
            var view = ((XViewController)ContentController).View;

            // Respect view load events
            ContentController.OnViewAppearingShared(animated: false);
            ContentController.OnViewAppearingNative(animated: false);
            ContentController.OnViewAppearedShared(animated: false);
            ContentController.OnViewAppearedNative(animated: false);

            return view;
        }

        public override void OnDestroyView()
        {
            // Respect view load events
            ContentController.OnViewDisappearingShared(animated: false);
            ContentController.OnViewDisappearingNative(animated: false);
            ContentController.OnViewDisappearedShared(animated: false);
            ContentController.OnViewDisappearedNative(animated: false);
            // Unloaded is forwarded last, after the disappear events.
            ContentController.OnViewUnloadedShared();

            base.OnDestroyView();
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            var dialog = (Google.Android.Material.BottomSheet.BottomSheetDialog)base.OnCreateDialog(savedInstanceState);

            // With FitToContents off, the expanded sheet stops at ExpandedOffset from the top. The
            // tiny HalfExpandedRatio puts the half-expanded stop near the bottom of the screen.
            dialog.Behavior.FitToContents = false;
            dialog.Behavior.ExpandedOffset = (this.Environment.WindowSafeAreaInsets.Top + 30f).dp();
            dialog.Behavior.State = StateExpanded;
            dialog.Behavior.HalfExpandedRatio = 0.0001f;

            return dialog;
        }

        // MARK: - Presentation

        private void PresentNative(IViewController fromController)
        {
            // Shows through the presenting controller's activity, which must be an
            // XAppCompatActivity, under the tag "ModalSheet".
            this.Show(((XAppCompatActivity)((XViewController)fromController).Activity).SupportFragmentManager, "ModalSheet");
        }

        public void Present(IViewController fromController)
        {
            // When the content is a navigation controller, its first controller gets the close
            // button and the navigation bar theme.
            IViewController modalRootController = ContentController;

            if (modalRootController is NavigationController navigationController)
            {
                modalRootController = navigationController.Controllers.First();
                navigationController.SetNavigationBarTheme((ViewController)modalRootController, false);
            }

            var navigationItem = modalRootController.NavigationItem;

            navigationItem.RightBarButtonItem = new XBarButtonItem
            {
                Image = this.Images.GetIcon<FontAwesomeProRegular>("xmark", new Size(30, 30), 22, this.Theme.IconTintColour),
                AccessibilityLabel = "Close"
            };

            // The close button calls Dismiss below.
            modalRootController.NavigationItem.RightBarButtonItem.Actioned += Dismiss;

            PresentNative(fromController);
        }

        private void Dismiss(object sender, EventArgs e)
        {
            // Dismissing the fragment destroys its view, which runs OnDestroyView and forwards the
            // disappear events.
            base.Dismiss();
        }
    }
}
