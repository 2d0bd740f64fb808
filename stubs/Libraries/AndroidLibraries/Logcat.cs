// Stand-in for WelbeBex.Logging.Logcat: a logger provider writing each message to Android's log
// (Android.Util.Log), tagged with its category less the configured prefixes.
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace WelbeBex.Logging.Logcat
{
    public class LogcatLoggerOptions
    {
        public string[] RemoveTagPrefixes { get; set; } = Array.Empty<string>();
    }

    public static class LogcatLoggerExtensions
    {
        public static ILoggingBuilder AddLogcat(this ILoggingBuilder builder, Action<LogcatLoggerOptions> configure)
        {
            builder.Services.Configure(configure);
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, LogcatLoggerProvider>());
            return builder;
        }
    }

    public sealed class LogcatLoggerProvider : ILoggerProvider
    {
        readonly LogcatLoggerOptions options;

        public LogcatLoggerProvider(IOptions<LogcatLoggerOptions> options)
        {
            this.options = options.Value;
        }

        public ILogger CreateLogger(string categoryName)
        {
            var prefix = options.RemoveTagPrefixes?.FirstOrDefault(p => categoryName.StartsWith(p, StringComparison.Ordinal));
            return new LogcatLogger(prefix == null ? categoryName : categoryName.Substring(prefix.Length));
        }

        public void Dispose()
        {
        }

        sealed class LogcatLogger : ILogger
        {
            readonly string tag;

            public LogcatLogger(string tag)
            {
                this.tag = tag;
            }

            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

            public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                var message = formatter(state, exception) + (exception == null ? "" : Environment.NewLine + exception);
                switch (logLevel)
                {
                    case LogLevel.Trace: Android.Util.Log.Verbose(tag, message); break;
                    case LogLevel.Debug: Android.Util.Log.Debug(tag, message); break;
                    case LogLevel.Information: Android.Util.Log.Info(tag, message); break;
                    case LogLevel.Warning: Android.Util.Log.Warn(tag, message); break;
                    default: Android.Util.Log.Error(tag, message); break;
                }
            }
        }
    }
}
