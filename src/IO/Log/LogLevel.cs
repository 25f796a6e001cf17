/*
 * Levels of a log entry; LogError is the only one defined.
 */
namespace Elnerex.IO.Log;

public enum LogLevel
{
    LogError
}
