namespace WelbeBex.Xplat.UI
{
    ///<summary>A view controller that can be used to provide a navigation stack for drilling down into the hierarchical data of your app.</summary>
    public interface INavigationController : IViewController
    {
		/// <summary>
		/// This property has no setter, so ConfigureNavigationBar is the only member of this
		/// interface that supplies a new configuration.
		/// </summary>
		NavigationBarConfiguration NavigationBarConfiguration { get; }

		///<summary>An ordered array of view controllers that are part of the navigation stack.</summary>
		IViewController[] Controllers { get; set; }

		///<summary>The current top controller in the navigation stack (the most recently added, and the one that is currently visible).</summary>
		IViewController TopController { get; }

		///<summary>Sets the contents of the controller array and optionally animates (currently does not animate, but may do in the future if the underlying system supports it).</summary>
		void SetControllers(IViewController[] controllers, bool animated);

		///<summary>Pushes a view controller onto the navigation stack, with optional animation.</summary>
		void PushController(IViewController controller, bool animated);

		///<summary>Pops the top controller off the navigation stack, with optional animation. Returns the controller that was popped off the stack.</summary>
		IViewController PopController(bool animated);

		///<summary>Pops all controllers off the navigation stack, so that only the root controller remains. Returns the controllers that were popped off the stack.</summary>
		IViewController[] PopToRootController(bool animated);

		///<summary>Pops controllers from the stack until the given controller is the top controller, and returns all the controllers that were popped off the stack.</summary>
		IViewController[] PopToController(IViewController controller, bool animated);

		///<summary>Sets the configuration for the navigation bar.</summary>
		void ConfigureNavigationBar(NavigationBarConfiguration configuration);
    }
}
