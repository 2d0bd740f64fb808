namespace WelbeBex.Xplat.HTTP
{
	/// <summary>
	/// No explicit values are given, so GET is 0 and is the default HTTPMethod; reordering the
	/// members changes any stored or cast values.
	/// </summary>
	public enum HTTPMethod
	{
		GET,
		POST,
		PUT,
		PATCH,
		DELETE
	}

	/// <summary>
	/// Defines a supported HTTPS protocol, for specifying an acceptable list of protocols for an HTTPS server connection.
	/// </summary>
	public enum HTTPSProtocol
	{
		/// <summary>
		/// (Deprecated) SSL Version 3
		/// </summary>
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'HTTPSProtocol.SSLv3' is unsupported on: 'windows'
		[System.Obsolete]
		SSLv3 = 48,
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'HTTPSProtocol.SSLv3' is unsupported on: 'windows'

		/// <summary>
		/// TLS Version 1.0
		/// </summary>
		TLSv1_0 = 192,

		/// <summary>
		/// TLS Version 1.1
		/// </summary>
		TLSv1_1 = 768,

		/// <summary>
		/// TLS Version 1.2
		/// </summary>
		TLSv1_2 = 3072
	}
}
