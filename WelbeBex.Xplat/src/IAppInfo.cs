namespace WelbeBex.Xplat
{
    using System;

	/// <summary>
	/// Provides metadata for the app.
	/// </summary>
	public interface IAppInfo
    {
		#region Instance members

		/// <summary>
		/// The name of the app, which is recommended to be formatted for consumption internally, such as in code.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The name of the app, formatted for display to an end user.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// The semantic version number of the app. Specifically, the major, minor and micro values of this version number.
		/// </summary>
		Version Version { get; }

        /// <summary>
        /// Computes the default user agent string that can be used with this app.
        /// </summary>
        string UserAgent { get; }

		#endregion
    }
}
