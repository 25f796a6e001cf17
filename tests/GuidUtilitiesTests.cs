/*
 * Checks that a Base64 string of Guid bytes reads back as the same Guid and that input that is not
 * Base64 gives Guid.Empty.
 */
using Elnerex;

public class GuidUtilitiesTests
{
    [Fact]
    public void GuidFromBase64()
    {
        var g = Guid.NewGuid();
        Assert.Equal(g, GuidUtilities.GuidFromBase64(Convert.ToBase64String(g.ToByteArray())));
        Assert.True(GuidUtilities.GuidFromBase64("not base64!").IsEmpty());
        Assert.False(g.IsEmpty());
    }
}
