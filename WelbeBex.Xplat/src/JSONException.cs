using System;

namespace WelbeBex.Xplat
{
    /// <summary>
    /// This exception is able to be thrown in reaction to parsing or reading text data as JSON.
    /// </summary>
    public class JSONException : FormatException
    {
        /// <inheritdoc cref="JSONException(string)"/>
        public JSONException(string message, string? propertyName, Exception? innerException) : base(message + (propertyName != null ? " Property name: " + propertyName : ""), innerException)
        {
        }

        /// <inheritdoc cref="JSONException(string)"/>
        public JSONException(string message, string? propertyName) : this(message, propertyName, null)
        {
        }

        /// <summary>
        /// Constructs the exception based on an inner exception.
        /// </summary>
        public JSONException(Exception innerException) : this(innerException.Message, null, innerException)
        {
        }

        /// <inheritdoc cref="JSONException(Exception)"/>
        /// <param name="propertyName">A property name for additional data</param>
        public JSONException(string propertyName, Exception innerException) : this(innerException.Message, propertyName, innerException)
        {
        }

        /// <summary>
        /// Constructs the exception based on the message.
        /// </summary>
        public JSONException(string message) : this(message, null, null)
        {
        }
    }
}
