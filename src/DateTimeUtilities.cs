namespace Elnerex;

[ComVisible(false)]
public static class DateTimeUtilities
{
    /// <summary>
    /// ISO 8601 formats of a UTC date and time; the first is the one written.
    /// </summary>
    public static readonly string[] c_ISO8601Formats =
    {
        "yyyy-MM-dd'T'HH:mm:ss.fff'Z'",
        "yyyy-MM-dd'T'HH:mm:ss'Z'",
        "yyyy-MM-dd'T'HH:mm'Z'"
    };
}
