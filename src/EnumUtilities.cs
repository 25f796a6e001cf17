/*
 * Lists, parses and maps enum values by name, case-insensitively, returning a caller-supplied
 * default when parsing fails, and reads a member's EnumMemberAttribute name.
 */
using System.Runtime.Serialization;

namespace Elnerex;

[ComVisible(false)]
public static class EnumUtilities
{
    public static IEnumerable<T> Enumerate<T>() where T : struct => Enum.GetValues(typeof(T)).Cast<T>();

    public static T Parse<T>(string value, T defaultValue) where T : struct
    {
        var result = defaultValue;
        if (!Enum.TryParse(value, true, out result)) result = defaultValue;
        return result;
    }

    public static T? ParseNullable<T>(string value, T? defaultValue = null) where T : struct
    {
        T? result = defaultValue;
        if (value is not null &&
            Enum.TryParse(value, true, out T parsed))
            result = parsed;
        return result;
    }

    public static TOut? MapNullable<TOut, TIn>(TIn? value, TOut? defaultValue = null)
        where TOut : struct
        where TIn : struct
    {
        // Maps between enum types by member name: Color.Red becomes "Red", which is parsed into
        // TOut. A null input, or a name that TOut lacks, yields defaultValue.
        return value.HasValue ? ParseNullable(value.Value.ToString(), defaultValue) : defaultValue;
    }
    
    public static string GetMemberName<T>(T value) where T : struct
    {
        string name = null;
        var memberInfo = value.GetType().GetMember(value.ToString());
        if (memberInfo.Any())
        {
            var attribute = memberInfo?.First().GetCustomAttribute<EnumMemberAttribute>();
            if (attribute is not null)
                name = attribute.Value;
        }
        // Falls back to ToString when the member has no EnumMemberAttribute or GetMember finds no
        // member for that text.
        return name ?? value.ToString();
    }
}
