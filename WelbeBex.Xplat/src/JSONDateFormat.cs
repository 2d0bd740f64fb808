namespace WelbeBex.Xplat
{
	/// <summary>
	/// Defines what format JSON dates should be serialized or deserialized in.
	/// </summary>
	public enum JSONDateFormat
	{
		/// <summary>
		/// Serialize JSON dates as a number of seconds since the unix epoch (January 1st, 1970).
		/// </summary>
		UnixEpochSeconds,

		/// <summary>
		/// Serialize JSON dates as a number of milliseconds since the unix epoch (January 1st, 1970).
		/// </summary>
		UnixEpochMilliseconds,

		/// <summary>
		/// Serialize JSON dates as an ISO8601 date time value.
		/// </summary>
		ISO8601DateTime,

		/// <summary>
		/// Serialize JSON dates as a Microsoft WCF date time value.
		/// </summary>
		MicrosoftWCF
	}
}
