// Stand-in for Google Play licensing and expansion-file storage behind the OBB download: it always refuses.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlay.Licensing
{
    public enum LicenseResponse
    {
        Licensed,
        NotLicensed,
        Retry
    }

    public static class ExpansionFiles
    {
        public static string StorageRoot { get; set; }

        public static int VersionCode { get; set; } = 1;

        public static string MainFilePath()
        {
            string root = StorageRoot ?? Application.persistentDataPath;
            string folder = Path.Combine(root, "Android", "obb", Application.identifier);
            return Path.Combine(folder, "main." + VersionCode + "." + Application.identifier + ".obb");
        }
    }

    public class LicenseChecker
    {
        public void CheckAccess(string publicKey, Action<LicenseResponse> callback)
        {
            callback(LicenseResponse.NotLicensed);
        }
    }
}
