using System.Reflection;

namespace WelbeBex.Xplat.Generic
{
	/// <summary>
	/// Implementation of IAppInfo for apps using .NET Core or legacy .NET (i.e., on Windows, macOS, and Linux)
	/// </summary>
	public class GenericAppInfo : IAppInfo
	{
		/// <see cref="IAppInfo.Name"/>
		public string Name => Assembly.GetEntryAssembly().GetName().Name;

		/// <see cref="IAppInfo.DisplayName"/>
		public string DisplayName => Assembly.GetEntryAssembly().GetName().Name;

		/// <see cref="IAppInfo.Version"/>
		public System.Version Version => Assembly.GetEntryAssembly().GetName().Version;

		/// <see cref="IAppInfo.UserAgent"/>
		public string UserAgent => this.DefaultUserAgent();
	}
}
