namespace WelbeBex.Xplat
{
	/// <summary>
	/// Defines a key value store that lets you persist data between app sessions.
	/// </summary>
	public interface ISettingsStore
	{
		#region Instance members

		/// <summary>
		/// Retrieves a string that was previously stored with SetString.
		/// </summary>
		/// <returns>Returns a string that was previously stored with SetString. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		string GetString(string key, string defaultValue = null);

		/// <summary>
		/// Stores a string in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetString(string key, string value, bool synchronously = false);

		/// <summary>
		/// Retrieves a string that was previously stored with SetSecureString.
		/// </summary>
		/// <returns>Returns a string that was previously stored with SetSecureString. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		string GetSecureString(string key, string defaultValue = null);

		/// <summary>
		/// Stores a string in the settings store, but with additional work done to ensure that the value is stored securely, such as in the keyring.
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		void SetSecureString(string key, string value);

		/// <summary>
		/// Retrieves a bool that was previously stored with SetBool.
		/// </summary>
		/// <returns>Returns a bool that was previously stored with SetBool. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		bool? GetBool(string key, bool? defaultValue = null);

		/// <summary>
		/// Stores a bool in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetBool(string key, bool? value, bool synchronously = false);

		/// <summary>
		/// Retrieves an int that was previously stored with SetInt.
		/// </summary>
		/// <returns>Returns an int that was previously stored with SetInt. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		int? GetInt(string key, int? defaultValue = null);

		/// <summary>
		/// Stores an int in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetInt(string key, int? value, bool synchronously = false);

		/// <summary>
		/// Retrieves a long that was previously stored with SetLong.
		/// </summary>
		/// <returns>Returns a long that was previously stored with SetLong. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		long? GetLong(string key, long? defaultValue = null);

		/// <summary>
		/// Stores a long in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetLong(string key, long? value, bool synchronously = false);

		/// <summary>
		/// Retrieves a float that was previously stored with SetFloat.
		/// </summary>
		/// <returns>Returns a float that was previously stored with SetFloat. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		float? GetFloat(string key, float? defaultValue = null);

		/// <summary>
		/// Stores a float in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetFloat(string key, float? value, bool synchronously = false);

		/// <summary>
		/// Retrieves a double that was previously stored with SetDouble.
		/// </summary>
		/// <returns>Returns a double that was previously stored with SetDouble. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		double? GetDouble(string key, double? defaultValue = null);

		/// <summary>
		/// Stores a double in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetDouble(string key, double? value, bool synchronously = false);

		/// <summary>
		/// Retrieves a string array that was previously stored with SetStringArray.
		/// </summary>
		/// <returns>Returns a string array that was previously stored with SetStringArray. Returns null if there's no previous value.</returns>
		/// <param name="key">The key that the settings was stored with.</param>
		/// <param name="defaultValue">This value will be returned in the event that no previous setting was found.</param>
		string[] GetStringArray(string key, string[] defaultValue = null);

		/// <summary>
		/// Stores a string array in the settings store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="value">The value to store. If this value is null, it will be equivalent to removing the key's value in the store.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void SetStringArray(string key, string[] value, bool synchronously = false);

		/// <summary>
		/// Checks whether a value exists in the keystore.
		/// </summary>
		bool Contains(string key);

		/// <summary>
		/// Removes a setting from the store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void Remove(string key, bool synchronously = false);

		/// <summary>
		/// Removes a setting from the secure string store (typically the system keyring).
		/// </summary>
		/// <param name="key">The key to store the value at.</param>
		void RemoveSecureString(string key);

		/// <summary>
		/// Clears all settings from the store. May be synchronous (if lock = true).
		/// </summary>
		/// <param name="synchronously">If set to true, the value will be stored synchronously (may be slow).</param>
		void Clear(bool synchronously = false);

		/// <summary>
		/// Clears all secure strings from the secure string store (often the system keyring).
		/// </summary>
		void ClearSecureStrings();
		#endregion
	}
}
