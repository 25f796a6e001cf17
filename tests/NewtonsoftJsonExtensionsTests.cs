/*
 * Checks the Json.NET helpers. They cover safe token conversion, JArray building, JSON HTTP
 * content, epoch milliseconds to DateTime, replacing instead of appending to preset collections,
 * and enum parsing with fallback values.
 */
using Elnerex.IO.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class NewtonsoftJsonExtensionsTests
{
    /// <summary>
    /// The list starts as {1}, so appending during deserialization would show up in the result.
    /// </summary>
    public class Holder { public List<int> L { get; set; } = new List<int> { 1 }; }

    [Fact]
    public void TryConvert()
    {
        Assert.True(JToken.Parse("5").TryToObject(out int? a) && a == 5);
        // A failed conversion returns false and leaves the out value null.
        Assert.False(JToken.Parse("\"x\"").TryToObject(out int? b) || b != null);
        Assert.True(new JValue("s").TryToObject(out string s) && s == "s");
        Assert.False(new JObject().TryToObject(out int c));
        // TryValue narrows a long token to int; a text token fails.
        Assert.True(new JValue(2L).TryValue(out int? d) && d == 2);
        Assert.False(new JValue("x").TryValue(out int e));
    }

    [Fact]
    public void ArraysAndContent()
    {
        var arr = new[] { 1, 2 }.ToJArray();
        arr.AddRange(new[] { "a" });
        Assert.Equal("[1,2,\"a\"]", arr.ToString(Formatting.None));
        Assert.Equal("application/json", new JObject().ToHttpContent().Headers.ContentType.MediaType);
    }

    [Fact]
    public void ToDateTime()
    {
        // The number is milliseconds since the Unix epoch: 1500 ms is 00:00:01.500 on 1970-01-01.
        Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, 500), new JValue(1500L).ToDateTime());
        // A value beyond the DateTime range is clamped to MaxValue.
        Assert.Equal(DateTime.MaxValue, new JValue(253370764800000L).ToDateTime());
        var dt = new DateTime(2020, 5, 6, 7, 8, 9);
        Assert.Equal(dt, new JValue(dt).ToDateTime());
        // A date token is returned as is, while a string token throws InvalidDataException.
        Assert.Throws<InvalidDataException>(() => new JValue("2020").ToDateTime());
    }

    [Fact]
    public void CollectionClearingContractResolver()
    {
        var s = new JsonSerializerSettings { ContractResolver = new CollectionClearingContractResolver() };
        // Json.NET by default reuses an existing list and would give [1, 2]; with this resolver
        // the list is cleared first, so only [2] remains.
        Assert.Equal(new[] { 2 }, JsonConvert.DeserializeObject<Holder>("{\"L\":[2]}", s).L);
    }

    [Fact]
    public void StringEnumConverterWithDefault()
    {
        // ValueDefault covers unknown names and null for the plain enum. NullableValueDefault is
        // used for null when the target is nullable. Names match regardless of case.
        var c = new StringEnumConverterWithDefault<DayOfWeek> { ValueDefault = DayOfWeek.Friday, NullableValueDefault = DayOfWeek.Monday };
        Assert.Equal(DayOfWeek.Tuesday, JsonConvert.DeserializeObject<DayOfWeek>("\"tuesday\"", c));
        Assert.Equal(DayOfWeek.Friday, JsonConvert.DeserializeObject<DayOfWeek>("\"bogus\"", c));
        Assert.Equal(DayOfWeek.Friday, JsonConvert.DeserializeObject<DayOfWeek>("null", c));
        Assert.Equal(DayOfWeek.Monday, JsonConvert.DeserializeObject<DayOfWeek?>("null", c));
    }
}
