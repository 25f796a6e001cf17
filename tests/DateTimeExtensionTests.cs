/*
 * Checks the DateTime extensions. ISO 8601 output is converted to UTC with milliseconds and a Z
 * suffix. The day bounds keep the input's kind, and UTC-to-local conversion leaves Unspecified
 * values alone.
 */
using System.Globalization;
using Elnerex;

public class DateTimeExtensionTests
{
    [Fact]
    public void ToISO8601StringWritesUtc()
    {
        var local = new DateTime(2021, 3, 4, 5, 6, 7, 89, DateTimeKind.Local);
        var s = local.ToISO8601String();
        Assert.EndsWith(".089Z", s);
        // The first pattern in c_ISO8601Formats must parse the written string back to the same UTC
        // instant.
        Assert.Equal(local.ToUniversalTime(), DateTime.ParseExact(s, DateTimeUtilities.c_ISO8601Formats[0], CultureInfo.InvariantCulture));
    }

    [Fact]
    public void DayBoundsAndLocalTime()
    {
        var d = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        // DateTime equality ignores Kind, so the Utc kind of the end-of-day value is checked on
        // its own below.
        Assert.Equal(new DateTime(2021, 3, 4), d.BeginOfDayDate());
        var end = d.EndOfDayDate();
        Assert.Equal(new DateTime(2021, 3, 4, 23, 59, 59, 999), end);
        Assert.Equal(DateTimeKind.Utc, end.Kind);
        // A value with Unspecified kind keeps that kind; only a Utc value becomes Local.
        Assert.Equal(DateTimeKind.Unspecified, DateTime.SpecifyKind(d, DateTimeKind.Unspecified).UtcToLocalTime().Kind);
        Assert.Equal(DateTimeKind.Local, d.UtcToLocalTime().Kind);
    }
}
