namespace WelbeBex.Xplat.HTTP
{
	/// <summary>
	/// Defines an instance that can be used to decode data received from an HTTP request. Note all classes implementing this interface must also have a parameterless constructor.
	/// </summary>
	public interface IHTTPResponseBodyType
	{
		/// <summary>
		/// Called to decode raw data from an HTTP response.
		/// </summary>
		/// <param name="bytes">The raw response body received from an HTTP request.</param>
		void Deserialize(byte[] bytes);
	}
}
