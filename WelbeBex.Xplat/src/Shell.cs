using System;
using System.Diagnostics;

namespace WelbeBex.Xplat
{
    public static class Shell
    {
        /// <summary>
        /// Runs a program and returns what it wrote to standard output, or null when it can't be
        /// started, fails, or runs past the timeout (10 seconds unless given). createNoWindow
        /// keeps a console program from opening a window where the host would show one.
        /// </summary>
        public static string Execute(string command, string args, TimeSpan? timeout = null, bool createNoWindow = false)
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo(command, args)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = createNoWindow,
                });
                var output = process.StandardOutput.ReadToEndAsync();
                _ = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit((int)(timeout ?? TimeSpan.FromSeconds(10)).TotalMilliseconds))
                {
                    process.Kill(true);
                    return null;
                }
                if (process.ExitCode != 0)
                {
                    return null;
                }
                return output.Result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
