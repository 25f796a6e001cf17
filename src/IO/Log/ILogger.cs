namespace Elnerex.IO.Log;

/// <summary>
/// Writes log entries; a null level leaves the choice to the logger.
/// </summary>
public interface ILogger
{
    void Log(string message, LogLevel? level);

    void LogException(Exception exception, LogLevel? level);
}
