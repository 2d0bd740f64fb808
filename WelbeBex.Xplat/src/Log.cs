/*
 * Wraps Microsoft.Extensions.Logging so the app can log with short calls named after each level.
 * The ILogger extensions add an optional scope tag and replace a null message with placeholder
 * text, then forward to the matching Log* method. The static Log class sends every call through
 * Bootstrapper.Logger without a scope.
 */
using System;
using Microsoft.Extensions.Logging;

namespace WelbeBex.Xplat
{
	internal static class ILoggerExtensions
	{
		public static void Trace(this ILogger logger, object message, Exception exception = null, string scope = null)
		{
			// Because of the null-conditional call, a null logger (for example, before
			// Bootstrapper.Logger is assigned) drops the message without throwing.
			logger?.LogTrace(exception, EnsureMessage(message, scope));
		}

		public static void Debug(this ILogger logger, object message, Exception exception = null, string scope = null)
		{
			logger?.LogDebug(exception, EnsureMessage(message, scope));
		}

		public static void Info(this ILogger logger, object message, Exception exception = null, string scope = null)
		{
			logger?.LogInformation(exception, EnsureMessage(message, scope));
		}

		public static void Warning(this ILogger logger, object message, Exception exception = null, string scope = null)
		{
			logger?.LogWarning(exception, EnsureMessage(message, scope));
		}

		public static void Error(this ILogger logger, object message, Exception exception = null, string scope = null)
		{
			logger?.LogError(exception, EnsureMessage(message, scope));
		}

		/// <summary>
		/// Builds the final text. Scope "Net" with message 42 gives "[Net] 42". A blank or
		/// whitespace scope adds no prefix, and a null message, or one whose ToString returns null,
		/// becomes "(no message)".
		/// </summary>
		private static string EnsureMessage(object message, string scope)
		{
			string messageScope = string.IsNullOrWhiteSpace(scope) ? "" : $"[{scope}] ";

			string messageString = message?.ToString();
			if (messageString == null)
			{
				messageString = "(no message)";
			}

			return messageScope + messageString;
		}
	}

	/// <summary>
	/// Handy logging utilities
	/// </summary>
	internal static class Log
	{
		public static void Trace(object message, Exception exception = null)
		{
			Bootstrapper.Logger.Trace(message, exception);
		}

		public static void Debug(object message, Exception exception = null)
		{
			Bootstrapper.Logger.Debug(message, exception);
		}

		public static void Info(object message, Exception exception = null)
		{
			Bootstrapper.Logger.Info(message, exception);
		}

		public static void Warning(object message, Exception exception = null)
		{
			Bootstrapper.Logger.Warning(message, exception);
		}

		public static void Error(object message, Exception exception = null)
		{
			Bootstrapper.Logger.Error(message, exception);
		}
	}
}
