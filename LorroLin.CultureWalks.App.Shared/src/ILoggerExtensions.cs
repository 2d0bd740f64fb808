using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace LorroLin.CultureWalks.App
{
    /// <summary>
    /// Short-named wrappers over the Microsoft.Extensions.Logging level methods that take any
    /// object as the message.
    /// </summary>
    public static class ILoggerExtensions
    {
        #region Static methods

        #region ILogger

        /// <summary>
        /// The message is passed as the format string, so braces in its text are read as template
        /// placeholders.
        /// </summary>
        public static void Trace(this ILogger logger, object message, Exception? exception = null) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogTrace(logger, exception, EnsureMessage(message));

        public static void Debug(this ILogger logger, object message, Exception? exception = null) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, exception, EnsureMessage(message));

        public static void Info(this ILogger logger, object message, Exception? exception = null) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, exception, EnsureMessage(message));

        public static void Warning(this ILogger logger, object message, Exception? exception = null) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, exception, EnsureMessage(message));

        public static void Error(this ILogger logger, object message, Exception? exception = null) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, exception, EnsureMessage(message));

        /// <summary>Begins a logical operation scope.</summary>
        /// <param name="logger">The logger to begin the scope on.</param>
        /// <param name="key">The key of the object to add to the scope.</param>
        /// <param name="value">The value to add to the scope.</param>
        /// <returns>An IDisposable that ends the logical operation scope on dispose.</returns>
        public static IDisposable BeginScope(this ILogger logger, string key, object value) =>
            logger.BeginScope<KeyValuePair<string, object>[]>(
                new KeyValuePair<string, object>[] { new KeyValuePair<string, object>(key, value) });

        #endregion

        #region Invalid arguments

        /// <summary>
        /// A null message logs as an empty string rather than failing.
        /// </summary>
        private static string EnsureMessage(object? message) => message?.ToString() ?? string.Empty;

        #endregion

        #endregion
    }
}
