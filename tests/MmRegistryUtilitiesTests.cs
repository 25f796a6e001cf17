/*
 * Checks the registry helpers. They cover protected values that do not survive tampering, typed
 * settings read with defaults and an optional global fallback, and the cloud URL, which reads as
 * empty when it is not set.
 */
using Microsoft.Win32;
using M = Elnerex.IO.Utilities.MmRegistryUtilities;

/// <summary>
/// Records, when each test instance is built, whether the key already existed under each root.
/// Dispose deletes the key tree only where a test created it, and the false argument avoids
/// throwing when the key is absent.
/// </summary>
public abstract class RegistryTest : IDisposable
{
    const string Key = @"SOFTWARE\Elnerex";
    static readonly RegistryKey[] Roots = { Registry.CurrentUser, Registry.LocalMachine };
    readonly bool[] had = Roots.Select(r => r.OpenSubKey(Key) != null).ToArray();

    public void Dispose()
    {
        for (int i = 0; i < Roots.Length; i++)
            if (!had[i]) Roots[i].DeleteSubKeyTree(Key, false);
    }
}

[Collection("Global")]
public class MmRegistryUtilitiesTests : RegistryTest
{
    [Fact]
    public void ProtectedValues()
    {
        var e = M.EncodeSecureMmRegistryValue("secret", "salt");
        Assert.Equal("secret", M.DecodeSecureMmRegistryValue(e, "salt"));
        // Changes one character in the middle of the encoded text; the tampered value must decode
        // to the empty string.
        var i = e.Length / 2;
        Assert.Equal("", M.DecodeSecureMmRegistryValue(e.Substring(0, i) + (e[i] == '0' ? '1' : '0') + e.Substring(i + 1), "salt"));
        M.WriteSecureMmRegistrySetting("S", "salt", "pw");
        Assert.Equal("pw", M.ReadSecureMmRegistrySetting("S", "salt"));
    }

    [Fact]
    public void ReadSettings()
    {
        Registry.SetValue(M.MmRegistrySettingsLocation, "N", 5);
        Registry.SetValue(M.MmRegistrySettingsLocation, "B", "bad");
        Registry.SetValue(M.MmGlobalRegistrySettingsLocation, "G", "7");
        // An integer value can also be read as long. The string "bad" falls back to the default.
        // "G" is found only when the global location is allowed, and its string "7" is parsed.
        Assert.Equal(5, M.ReadMmRegistrySetting("N", 0));
        Assert.Equal(5L, M.ReadMmRegistrySetting("N", 0L));
        Assert.Equal(3, M.ReadMmRegistrySetting("B", 3));
        Assert.Equal(3, M.ReadMmRegistrySetting("G", 3));
        Assert.Equal(7, M.ReadMmRegistrySetting("G", 3, true));
        Assert.Equal(7L, M.ReadMmRegistrySetting("G", (long?)null, true));
    }

    [Fact]
    public void ReadCloudUrl()
    {
        Assert.Equal("", M.ReadCloudUrl());
        Registry.SetValue(M.MmGlobalRegistrySettingsLocation, "ElnerexCloudUrl", "https://c/");
        Assert.Equal("https://c/", M.ReadCloudUrl());
    }
}
