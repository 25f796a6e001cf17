namespace Elnerex.IO.Log;

/// <summary>
/// A log entry built in parts, then written to <see cref="ClientLogManager.LogWriter"/>.
/// </summary>
public class LogRecord
{
    public LogRecord Initialize(string text)
    {
        m_text.Clear().Append(text);
        return this;
    }

    /// <param name="endLine">True to end the line after the text.</param>
    public LogRecord Append(string text, bool endLine)
    {
        m_text.Append(text);
        if (endLine)
            m_text.AppendLine();
        return this;
    }

    public void LogError() => ClientLogManager.LogWriter?.Log(m_text.ToString(), LogLevel.LogError);

    private readonly StringBuilder m_text = new();
}
