using System;

namespace WelbeBex.Xplat.UI
{
	/// <summary>A conceptual mechanism that can abstract platform specific view and associated controller behaviours that take place in each platform you develop for.</summary>
	public interface IViewController
	{
		#region

		///<summary>The UI view for the controller to display.</summary>
		IContainerView View { get; }

		///<summary>The title for the view controller.</summary>
		string Title { get; set; }

		///<summary>The navigation bar item for the controller.</summary>
		INavigationItem NavigationItem { get; }

		///<summary>The tab bar item for the controller.</summary>
		ITabBarItem TabBarItem { get; }

		///<summary>Whether the bottom bar will be hidden when the controller is pushed.</summary>
		bool HidesBottomBarWhenPushed { get; set; }
		#endregion

		#region Methods

		///<summary>Used by the Xplat infrastructure code and you shouldn't have to call this manually.</summary>
		void OnConstructing();

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewLoadedShared();

		///<summary>Used by Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnViewLoadedNative();

		///<summary>Used by Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnAfterViewLoadedShared();

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnAfterViewLoadedNative();

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewAppearingShared(bool animated);

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnViewAppearingNative(bool animated);

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewAppearedShared(bool animated);

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnViewAppearedNative(bool animated);

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewDisappearingShared(bool animated);

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnViewDisappearingNative(bool animated);

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewDisappearedShared(bool animated);

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary>
		void OnViewDisappearedNative(bool animated);

		///<summary>Used by the Xplat. infrastructure code and you shouldn't have to call this manually.</summary>
		void OnViewUnloadedShared();

		///<summary>Used by the Xplat. infrastructure platform specific code and you shouldn't have to call this manually.</summary> 
		void OnViewUnloadedNative();
		#endregion

		/// <summary>
		/// The presented view controller, if another view controller has been presented on top of this one, otherwise null.
		/// </summary>
		IViewController PresentedController { get; }

		/// <summary>
		/// The presenting controller, if this controller is part of another controller's stack, otherwise null.
		/// </summary>
		IViewController PresentingController { get; }

		/// <summary>
		/// If this view controller is part of a navigation stack, its parent navigation controller.
		/// </summary>
		INavigationController NavigationController { get; }

		/// <summary>
		/// If this view controller is part of a tab bar, its parent tab bar controller.
		/// </summary>
		ITabBarController TabBarController { get; }

		/// <summary>
		/// If this view controller is part of a controller stack of some description, its parent view controller.
		/// </summary>
		IViewController ParentController { get; }

		///<summary>Presents the given controller on top of this controller's view.</summary>
		void PresentController(IViewController controllerToPresent, bool animated, Action completion = null);

		///<summary>Dismisses the currently presented controller.</summary>
		void DismissController(bool animated, Action completion = null);

		///<summary>Adds a child controller.</summary>
		void AddChildController(IViewController childController);

		///<summary>Tells the controller it has been added to a container controller.</summary>
		void DidMoveToParentController(IViewController parentController);
	}
}
