// Stand-in for Easy Save 2's static ES2 API (raw byte files under Application.persistentDataPath).
using System.IO;
using UnityEngine;

public static class ES2
{
    public static string DefaultFolder
    {
        get { return Application.persistentDataPath; }
    }

    public static void SaveRaw(byte[] bytes, string path)
    {
        string fullPath = FullPath(path);
        string folder = Path.GetDirectoryName(fullPath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllBytes(fullPath, bytes);
    }

    public static byte[] LoadRaw(string path)
    {
        return File.ReadAllBytes(FullPath(path));
    }

    public static bool Exists(string path)
    {
        return File.Exists(FullPath(path));
    }

    public static void Delete(string path)
    {
        string fullPath = FullPath(path);
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
    }

    public static void DeleteDefaultFolder()
    {
        string folder = DefaultFolder;
        if (!Directory.Exists(folder))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(folder))
        {
            if (file != PlayerPrefs.FilePath)
            {
                File.Delete(file);
            }
        }
        foreach (string directory in Directory.GetDirectories(folder))
        {
            Directory.Delete(directory, true);
        }
    }

    private static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(DefaultFolder, path);
    }
}
