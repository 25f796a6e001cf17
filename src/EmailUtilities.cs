/*
 * Checks whether a string is a plain email address by parsing it with MailAddress, and turns an
 * address or a mailto URI into an absolute mailto URI string.
 */
using System.Net.Mail;

namespace Elnerex;

public static class EmailUtilities
{
    public static bool IsValidEmailAddress(string email)
    {
        var emailAddress = email.Trim();
        
        // Disallow email address, ending with .
        if (emailAddress.EndsWith("."))
            return false;

        try
        {
            var address = new MailAddress(email);
            return address.Address == emailAddress;
        }
        catch
        {
            return false;
        }
    }

    public static string BuildEmailUri(string email)
    {
        Uri uri = null;
        if (Uri.TryCreate(email, UriKind.Absolute, out uri))
        {
            if (uri.Scheme != Uri.UriSchemeMailto)
                uri = null;
        }
        else if (IsValidEmailAddress(email))
        {
            var address = new MailAddress(email).Address;
            Uri.TryCreate(Uri.UriSchemeMailto + ":" + address, UriKind.Absolute, out uri);
        }

        // An empty string comes back for a non-mailto URI or an invalid address.
        return uri?.AbsoluteUri ?? string.Empty;
    }
}
