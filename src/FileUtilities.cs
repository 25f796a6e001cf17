/*
 * Helpers for temporary and collision-free directory and file names, empty-directory checks and
 * removal, path validation, comparison and resolution, and extension and character cleanup.
 * Several of them catch exceptions and turn them into false or a no-op rather than throwing.
 */
namespace Elnerex;

public static class FileUtilities
{
    /// <summary>
    /// The extension delimeter
    /// </summary>
    private const string c_extensionDelimeter = ".";

    public static string GetTemporaryDirectory()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(path);
        return path;
    }

    public static string GetUniqueDirectory(string path, string suggestedName)
    {
        string invalidChars = new(Path.GetInvalidPathChars());
        Regex r = new (string.Format("[{0}]", Regex.Escape(invalidChars)));
        path = r.Replace(path, "");
        suggestedName = r.Replace(suggestedName, "");

        var newPath = Path.Combine(path, suggestedName);
        // Tries the plain name first, then "name (2)", "name (3)" and so on, since unique is
        // pre-incremented from 1. The chosen directory is created before returning.
        var unique = 1;
        while (Directory.Exists(newPath))
            newPath = Path.Combine(path, string.Format("{0} ({1})", suggestedName, ++unique));
        
        Directory.CreateDirectory(newPath);
        return newPath;
    }
    
    public static string MakeUniqueFilename(string path, string suggestedName)
    {
        string invalidChars = new (Path.GetInvalidFileNameChars());
        Regex r = new (string.Format("[{0}]", Regex.Escape(invalidChars)));
        // The name loses characters invalid in file names, while the folder part only loses
        // characters invalid in paths.
        suggestedName = r.Replace(suggestedName, "");

        invalidChars = new (Path.GetInvalidPathChars());
        r = new (string.Format("[{0}]", Regex.Escape(invalidChars)));
        path = r.Replace(path, "");
        
        var newFilename = Path.Combine(path, suggestedName);
        var unique = 1;
        // Only the path is returned, and no file is created. The counter goes before the
        // extension, so "report.txt" becomes "report (2).txt".
        while (File.Exists(newFilename))
            newFilename = Path.Combine(path, string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(suggestedName), ++unique, Path.GetExtension(suggestedName)));
        
        return newFilename;
    }

    public static void DeleteEmptyDirectory(string directoryPath)
    {
        // Deletes recursively, which removes a tree of empty subdirectories. Errors are ignored.
        if (IsEmptyDirectory(directoryPath))
            try { Directory.Delete(directoryPath, true); } 
            catch (Exception) {}
    }

    public static bool IsEmptyDirectory(string directoryPath)
    {
        var result = false;
        try
        {
            // A directory counts as empty when it has no files and every subdirectory is empty in
            // turn. Any error while enumerating makes it non-empty.
            if (!Directory.EnumerateFiles(directoryPath).Any() &&
                Directory.EnumerateDirectories(directoryPath).All(IsEmptyDirectory))
                result = true;
        }
        catch (Exception) {}
        return result;
    }

    public static bool IsValidPath(string path, bool allowRelativePaths = false)
    {
        bool isValid = true;

        try
        {
            string fullPath = Path.GetFullPath(path);
            // Path.GetFullPath throws on malformed or null input, which yields false. When
            // relative paths are not allowed, the root must still hold something after slashes are
            // trimmed, so "C:\x" passes but "\x" and "x" fail.
            if (!allowRelativePaths)
                isValid = !string.IsNullOrEmpty(Path.GetPathRoot(path).Trim(new char[] { '\\', '/' }));
        }
        catch (Exception ex)
        {
            isValid = false;
        }

        return isValid;
    }

    public static bool IsPathEquals(string path1, string path2)
    {
        bool path1Empty = string.IsNullOrEmpty(path1);
        bool path2Empty = string.IsNullOrEmpty(path2);

        // Two null or empty paths are equal, but one alone is not. Otherwise both are resolved to
        // full paths, relative ones against the current directory, and compared
        // case-insensitively.
        bool isTheSame = path1Empty == path2Empty;
        if (isTheSame && !path1Empty)
        {
            try
            {
                isTheSame = Path.GetFullPath(path1).Equals(Path.GetFullPath(path2), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                isTheSame = false;
            }
        }

        return isTheSame;
    }

    public static bool TryMakeFullPath(string basePath, string relativePath, out string fullPath)
    {
        bool result = true;
        fullPath = relativePath; // Provide safe default value in case of failure

        var oldPath = Environment.CurrentDirectory;
        try
        {
            // Changes the process-wide current directory for the duration of the call and restores
            // it in finally, so other threads see basePath meanwhile. On failure, fullPath keeps
            // relativePath and the method returns false.
            Environment.CurrentDirectory = basePath;
            fullPath = Path.GetFullPath(relativePath);
        }
        catch (Exception) { result = false; }
        finally
        {
            Environment.CurrentDirectory = oldPath;
        }

        return result;
    }

    public static bool IsAbsolutePath(string path)
    {
        bool result = false;
        try { result = Path.IsPathRooted(path); }
        catch {}
        return result;
    }

    public static string AddExtension(string filename, string extension)
    {
        StringBuilder stringBuilder = new StringBuilder(filename);
        if (!string.IsNullOrEmpty(extension))
        {
            // "file" with "txt" or with ".txt" both give "file.txt". A null or empty extension
            // returns filename unchanged.
            if (!extension.StartsWith(c_extensionDelimeter))
            {
                stringBuilder.Append(c_extensionDelimeter);
            }

            stringBuilder.Append(extension);
        }

        return stringBuilder.ToString();
    }

    public static string RemoveInvalidPathSymbols(string path)
    {
        return RemoveSymbols(path, Path.GetInvalidPathChars());
    }

    private static string RemoveSymbols(string src, IEnumerable<char> symbols)
    {
        var result = new StringBuilder();
        foreach (var c in src)
        {
            // Characters are kept in their original order unless they appear in symbols.
            if (!symbols.Contains(c))
                result.Append(c);
        }
        return result.ToString();
    }
}
