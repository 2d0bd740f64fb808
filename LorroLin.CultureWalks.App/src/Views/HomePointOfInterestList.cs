/*
 * Extends XListView with a theme injected at construction. It also declares an IndexActioned event
 * whose arguments carry a single title string.
 */
#nullable disable
namespace LorroLin.CultureWalks.App.Views
{
    using System;
    using Android.Content;
    using Services;
    using WelbeBex.Xplat.UI.Droid;

    internal class HomePointOfInterestList : XListView
    {
        public HomePointOfInterestList(Context context) : base(context)
        {
            this.BindDependencies();
        }

        [Inject] private ITheme Theme { get; set; }
        public event EventHandler<IndexActionedEventArgs> IndexActioned;

        /// <summary>
        /// Event payload whose Title is fixed when the args are created and cannot change
        /// afterwards.
        /// </summary>
        internal class IndexActionedEventArgs : EventArgs
        {
            public IndexActionedEventArgs(string title)
            {
                this.Title = title;
            }

            public string Title { get; }
        }
    }
}
