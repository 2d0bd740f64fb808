/*
 * App metadata base for Darwin: Name, DisplayName and Version throw PlatformNotSupportedException
 * unless a subclass overrides them, while UserAgent comes from DefaultUserAgent on this instance.
 */
namespace WelbeBex.Xplat.Darwin
{
    using System;

	public abstract class DarwinAppInfo : IAppInfo
    {
		#region Class members

		#region Abstract members
		public virtual string Name => throw new PlatformNotSupportedException();

        public virtual string DisplayName => throw new PlatformNotSupportedException();

		public virtual Version Version => throw new PlatformNotSupportedException();
        #endregion

        public virtual string UserAgent => this.DefaultUserAgent();
        #endregion
    }
}
