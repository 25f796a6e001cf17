using System.Diagnostics;

namespace Elnerex.IO.Log;

/// <summary>
/// Holds the library's logger; every failure that the library logs reaches <see cref="LogWriter"/>.
/// </summary>
public static class ClientLogManager
{
    /// <summary>
    /// The logger in use; it writes through <see cref="Trace"/> unless a caller sets another.
    /// </summary>
    public static ILogger LogWriter { get; set; } = new TraceLogger();

    public static void LogExceptionAsError(Exception exception, string category, string context)
    {
        LogWriter?.Log($"{category} in {context}: {exception}", LogLevel.LogError);
    }

    private class TraceLogger : ILogger
    {
        public void Log(string message, LogLevel? level)
        {
            if (level == LogLevel.LogError)
                Trace.TraceError(message);
            else
                Trace.TraceInformation(message);
        }

        public void LogException(Exception exception, LogLevel? level) => Log(exception.ToString(), level);
    }
}
