/*
 * Decodes a Base64 string into a Guid, whose constructor needs exactly 16 bytes, and returns
 * Guid.Empty when decoding or construction throws. The file also tests a Guid for emptiness.
 */
namespace Elnerex;

public static class GuidUtilities
{
    public static Guid GuidFromBase64(string base64Guid)
    {
        var guid = Guid.Empty;
        try
        {
            byte[] bytes = Convert.FromBase64String(base64Guid);
            guid = new Guid(bytes);
        }
        catch
        {}
        return guid;
    }

    public static bool IsEmpty(this Guid guid)
    {        
        return guid == Guid.Empty;
    }
}
