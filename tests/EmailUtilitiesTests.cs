/*
 * Checks address validation and mailto URI building. A bare address is valid, while a trailing
 * dot, a display-name form and the empty string are not. An address or an existing mailto URI
 * gives a mailto URI, and any other scheme gives the empty string.
 */
using Elnerex;

public class EmailUtilitiesTests
{
    [Theory]
    [InlineData("john@example.com", true)]
    [InlineData("john@example.com.", false)]
    [InlineData("John <john@example.com>", false)]
    [InlineData("", false)]
    public void IsValidEmailAddress(string email, bool valid) => Assert.Equal(valid, EmailUtilities.IsValidEmailAddress(email));

    [Theory]
    [InlineData("john@example.com", "mailto:john@example.com")]
    [InlineData("mailto:john@example.com", "mailto:john@example.com")]
    [InlineData("http://example.com", "")]
    public void BuildEmailUri(string email, string uri) => Assert.Equal(uri, EmailUtilities.BuildEmailUri(email));
}
