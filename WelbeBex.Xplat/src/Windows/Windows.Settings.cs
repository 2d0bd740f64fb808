/*
 * Implements the settings-store contract for Windows without any storage. Every read, write,
 * existence check, removal and clear throws PlatformNotSupportedException. Callers therefore get
 * an exception at their first settings call on this host, not defaults or a silent no-op.
 */
using System;

namespace WelbeBex.Xplat.Windows
{
    public class WindowsSettingsStore : ISettingsStore
    {
		private const string SecurePrefix = "~!~!~!~";

		// Standard value types
		public string GetString(string key, string defaultValue = null)
		{
			// The defaultValue is not returned; the call throws even when a default is supplied.
			throw new PlatformNotSupportedException();
		}

		public void SetString(string key, string value, bool synchronously = false)
		{
			// The synchronously flag has no effect, since nothing is written.
			throw new PlatformNotSupportedException();
		}

		public string GetSecureString(string key, string defaultValue = null) 
		{
			// Secure strings fail the same way as plain values.
			throw new PlatformNotSupportedException();
		}

		public void SetSecureString(string key, string value) 
		{
			throw new PlatformNotSupportedException();
		}

		public bool? GetBool(string key, bool? defaultValue = null)
		{
			throw new PlatformNotSupportedException();
		}

		public void SetBool(string key, bool? value, bool synchronously = false)
		{
			throw new PlatformNotSupportedException();
		}

		public int? GetInt(string key, int? defaultValue = null)
		{
			throw new PlatformNotSupportedException();
		}

		public void SetInt(string key, int? value, bool synchronously = false)
		{
			throw new PlatformNotSupportedException();
		}

		public long? GetLong(string key, long? defaultValue = null)
		{
			throw new PlatformNotSupportedException();
		}

		public void SetLong(string key, long? value, bool synchronously = false)
		{
			throw new PlatformNotSupportedException();
		}

		public float? GetFloat(string key, float? defaultValue = null) 
		{
			throw new PlatformNotSupportedException();
		}

		public void SetFloat(string key, float? value, bool synchronously = false) 
		{
			throw new PlatformNotSupportedException();
		}

		public double? GetDouble(string key, double? defaultValue = null) 
		{
			throw new PlatformNotSupportedException();
		}

		public void SetDouble(string key, double? value, bool synchronously = false) 
		{
			throw new PlatformNotSupportedException();
		}

		// Special case for string array
		public string[] GetStringArray(string key, string[] defaultValue = null)
		{
			// Arrays get no special handling; the call throws before any key or default is
			// examined.
			throw new PlatformNotSupportedException();
		}

		public void SetStringArray(string key, string[] value, bool synchronously = false)
		{
			throw new PlatformNotSupportedException();
		}

		// Operations
		public bool Contains(string key)
		{
			// Contains throws instead of returning false, so code that checks for a key first must
			// also handle the exception.
			throw new PlatformNotSupportedException();
		}

		public void Remove(string key, bool synchronously = false)
		{
			throw new PlatformNotSupportedException();
		}

		public void RemoveSecureString(string key) 
		{
			throw new PlatformNotSupportedException();
		}

		public void Clear(bool synchronously = false)
		{
			// Clearing fails too, so a reset routine that calls Clear and ClearSecureStrings stops
			// at its first call.
			throw new PlatformNotSupportedException();
		}

		public void ClearSecureStrings() 
		{
			throw new PlatformNotSupportedException();
		}
	}
}
