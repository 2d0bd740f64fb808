namespace WelbeBex.Xplat.UI
{
	using System;

	/// <summary>A view controller that displays tabs you can press to navigation between different view controllers. This is similar to iOS 7 style.</summary>
	public interface ITabBarController : IViewController
    {
		///<summary>The configuration for the tab bar at the bottom of the controller.</summary>
		TabBarConfiguration TabBarConfiguration { get; }

		///<summary>The array of view controllers that are described by the tabs. The array can be set to add or remove view controllers.</summary>
		IViewController[] Controllers { get; set; }

        ///<summary>The selected tab index (or -1 if no index is selected).</summary>
        int SelectedIndex { get; set; }

        ///<summary>Either the controller specified in the Controllers array that is selected, or null if no tab is currently selected.</summary>
        IViewController SelectedController { get; set; }

		///<summary>Specify configuration for the tab bar. Typically you only call this once, but you may invoke it multiple times to adjust the way the tab bar appears and behaves.</summary>
		void ConfigureTabBar(TabBarConfiguration configuration);

		///<summary>Fires when a tab bar item is pressed by the user (see also the <see cref="SelectedIndex"/> and <see cref="SelectedController"/> properties). You can usually use this to pop the existing navigation stack when the tab changes.</summary>
		event EventHandler<TabBarItemActionedEventArgs> TabBarItemActioned;
    }
}
