/*
 * Checks EnumUtilities. It covers listing values in declaration order, case-insensitive parsing
 * with a default, nullable parsing, mapping between enum types by member name, and EnumMember
 * names.
 */
using System.Runtime.Serialization;
using Elnerex;

public class EnumUtilitiesTests
{
    enum Color { Red, [EnumMember(Value = "verde")] Green }
    enum Shade { Green, Blue }

    [Fact]
    public void EnumerateAndParse()
    {
        Assert.Equal(new[] { Color.Red, Color.Green }, EnumUtilities.Enumerate<Color>());
        // "gREEN" still matches Green; an unknown name like "nope" returns the given default.
        Assert.Equal(Color.Green, EnumUtilities.Parse("gREEN", Color.Red));
        Assert.Equal(Color.Green, EnumUtilities.Parse("nope", Color.Green));
    }

    [Fact]
    public void NullableAndMemberName()
    {
        Assert.Null(EnumUtilities.ParseNullable<Color>(null));
        Assert.Equal(Color.Red, EnumUtilities.ParseNullable<Color>(null, Color.Red));
        // Mapping goes by name, not by number. Color.Green (1) maps to Shade.Green (0). Color.Red
        // has no Shade member of that name, so it falls back to Blue even though Shade value 0
        // exists.
        Assert.Equal(Shade.Green, EnumUtilities.MapNullable<Shade, Color>(Color.Green));
        Assert.Equal(Shade.Blue, EnumUtilities.MapNullable<Shade, Color>(Color.Red, Shade.Blue));
        // An EnumMember Value takes the place of the field name; members without the attribute
        // keep their own name.
        Assert.Equal("verde", EnumUtilities.GetMemberName(Color.Green));
        Assert.Equal("Red", EnumUtilities.GetMemberName(Color.Red));
    }
}
