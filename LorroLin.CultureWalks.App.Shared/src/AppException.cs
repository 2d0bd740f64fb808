/*
 * Application-specific exception that carries a message and an optional underlying cause.
 */
using System;

namespace LorroLin.CultureWalks.App
{
    public class AppException : Exception
    {
        public AppException(string message, Exception? innerException = null) : base(message, innerException)
        {
        }
    }
}
