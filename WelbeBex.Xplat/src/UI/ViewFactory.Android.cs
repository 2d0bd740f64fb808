/*
 * Creates cross-platform views for an Android context. Known interfaces map to their concrete X
 * classes, and any other class type is built by reflection with the context as its single
 * constructor argument. Interfaces not listed throw InvalidOperationException. Every created view
 * gets ConfigureDefaults before the caller's delegate runs, so the delegate's settings win.
 */
using System;
using System.Reflection;
using Android.Content;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	public static class ViewFactory
	{
		internal static TView CreateView<TView> (Context context, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			var view = default (TView);

			var viewType = typeof (TView);
			// Matching is by exact type, so a base or derived interface of a listed one is not
			// recognised.
			if (viewType == typeof (IIconTextButton)) {
				view = new XIconTextButton (context) as TView;
			} else if (viewType == typeof (IImageButton)) {
				view = new XImageButton (context) as TView;
			} else if (viewType == typeof (IImageView)) {
				view = new XImageView (context) as TView;
			} else if (viewType == typeof (ILabel)) {
				view = new XLabel (context) as TView;
			} else if (viewType == typeof (IListView)) {
				view = new XListView (context) as TView;
			} else if (viewType == typeof (IListViewRow)) {
				view = new XListViewRow (context) as TView;
			} else if (viewType == typeof (IListViewSectionHeader)) {
				view = new XListViewSectionHeader (context) as TView;
			} else if (viewType == typeof (IProgressBar)) {
				view = new XProgressBar (context) as TView;
			} else if (viewType == typeof (IContainerView)) {
				view = new XContainerView (context) as TView;
			} else if (viewType == typeof (ISlider)) {
				view = new XSlider (context) as TView;
			} else if (viewType == typeof (ISpinner)) {
				view = new XSpinner (context) as TView;
			} else if (viewType == typeof (ITextButton)) {
				view = new XTextButton (context) as TView;
			} else if (viewType == typeof (ITextField)) {
				view = new XTextField (context) as TView;
			} else if (viewType == typeof (IToggleSwitch)) {
				view = new XToggleSwitch (context) as TView;
			} else if (!viewType.IsInterface) {
				object[] constructorArgs = null;
				constructorArgs = new object[] { context };
				
				try {
					view = (TView) Activator.CreateInstance (viewType, constructorArgs);
				} catch (TargetInvocationException e) {
					// Rethrows the constructor's own exception instead of the reflection wrapper.
					// A class without a matching public constructor fails earlier in Activator,
					// with an exception that is not caught here.
					throw e.InnerException ?? e;
				}
			}

			if (view != null) {
				view.ConfigureDefaults ();

				if (configurationDelegate != null)
					configurationDelegate (view);
					
				return view;
			}

			throw new InvalidOperationException ("Creation of '" + typeof (TView).FullName + "' instances has not been implemented.");
		}
	}
}
