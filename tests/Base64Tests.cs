/*
 * Checks URL-safe Base64 output. The bytes FB FF give the 6-bit indices 62, 63 and 60, which are
 * written as '-', '_' and '8', followed by one '=' pad.
 */
using Elnerex.IO.Utilities.Converters;

public class Base64Tests
{
    [Fact]
    public void ToRFC4648Section5() => Assert.Equal("-_8=", Base64.ToRFC4648Section5(new byte[] { 0xFB, 0xFF }));
}
