namespace Elnerex;

/// <summary>
/// This static class contains a set of extension methods addint to the <see cref="DateTime"/>
/// </summary>
public static class DateTimeExtension
{

	/// <summary>
	/// Returns string representation of the <see cref="DateTime"/> in ISO 8601 format <see cref="DateTimeUtilities.c_ISO8601Formats"/>.
	/// </summary>
	/// <returns>
	/// Date in ISO 8601 format
	/// </returns>
	public static string ToISO8601String(this DateTime dateTime)
    {
		dateTime = dateTime.LocalToUtcTime();
		var format = DateTimeUtilities.c_ISO8601Formats[0];
		return dateTime.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Convert date that's in the local time to GMT. Return date <see cref="DateTime" /> object.
    /// </summary>
    /// <returns>
    /// Returns date in GMT
    /// </returns>
    public static DateTime LocalToUtcTime(this DateTime dateTime)
    {
        if (dateTime.Kind != DateTimeKind.Local)
            return dateTime;

        return dateTime.ToUniversalTime();
    }

    /// <summary>
    /// Convert date that's in UTC to local. Returns date <see cref="DateTime" /> object.
    /// </summary>
    /// <returns>
    /// Returns date in local time
    /// </returns>
    public static DateTime UtcToLocalTime(this DateTime dateTime)
    {
        if (dateTime.Kind != DateTimeKind.Utc)
            return dateTime;

        return dateTime.ToLocalTime();
    }

    /// <summary>
    /// Returns the beginning of the day from the specified date, time set to 00:00:00
    /// </summary>
    /// <returns>
    /// Beginning of the day
    /// </returns>
    public static DateTime BeginOfDayDate(this DateTime dateTime)
    {
        return dateTime.Date;
    }

    /// <summary>
    /// Returns the end of the day from the specified date, time set to 23:59:59
    /// </summary>
    /// <returns>
    /// End of the day
    /// </returns>
    public static DateTime EndOfDayDate(this DateTime dateTime)
    {
        return new DateTime(
            dateTime.Year,
            dateTime.Month,
            dateTime.Day,
            23, 59, 59, 999,
            dateTime.Kind);
    }
}
