/*
 * Downloads images over HTTP and writes and reads them through the MvvmCross file store. Paths
 * come from GetImagePath, so a URL that was written can be read back by the same URL. Failures
 * never throw to callers: downloads, reads and writes return null instead.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.File;

namespace VelreRen.Droid.Helper
{
    /// <summary>
    /// Caches downloaded images under the Personal folder in "VelreRen", named after the last
    /// segment of the URL.
    /// </summary>
    public class PCLStorageUtility
    {
        public static string GetNameFromUrl(string url)
        {
            try
            {
                // Empty entries are dropped, so a trailing slash is ignored; "img/a_mq.jpg/" gives
                // "a_mq.jpg". A null url is caught and gives an empty string, while an empty url
                // gives null.
                string[] segments = url.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                return segments.LastOrDefault();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetTypeFromUrl(string url)
        {
            try
            {
                string[] segments = url.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                var lastSegment = segments.LastOrDefault();
                // Any "mq" in the last segment selects "Medium", as in "a_mq.jpg"; otherwise the
                // result is "High". For a null or empty url the Contains call or the split throws,
                // and the catch returns an empty string.
                if (lastSegment.Contains("mq"))
                {
                    return "Medium";
                }
                else
                {
                    return "High";
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        public static async Task<string> CreateFileAndSaved(string url)
        {
            string name = GetNameFromUrl(url);
            byte[] data = await DownloadByteArray(url);
            // PCLCreateFile derives the path from the URL itself. The result is the written file
            // path, or null when the write throws.
            return PCLCreateFile(url, data);
        }

        /// <summary>
        /// Resolves the file store and creates the "VelreRen" folder under Personal, plus a
        /// subfolder named by GetTypeFromUrl, when either is missing. Even a read therefore creates
        /// folders.
        /// </summary>
        private static string GetImagePath(string path)
        {
            var fileStore = MvvmCross.Mvx.IoCProvider.Resolve<IMvxFileStore>();
            var directoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string rootFolder = Path.Combine(directoryPath, "VelreRen");
            //Create new Directory 
            if (!fileStore.FolderExists(rootFolder))
            {
                Directory.CreateDirectory(rootFolder);
            }
            var fileType = GetTypeFromUrl(path);
            string typeFolder = Path.Combine(rootFolder, fileType);
            //Create New Directory
            if (!fileStore.FolderExists(typeFolder))
            {
                Directory.CreateDirectory(typeFolder);
            }
            var fileName = GetNameFromUrl(path);
            var filePath = fileStore.PathCombine(rootFolder, fileName);
            return filePath;
        }

        public static byte[] GetByteDataFromFile(string path)
        {
            var fileStore = MvvmCross.Mvx.IoCProvider.Resolve<IMvxFileStore>();
            // fileContent stays null if the read throws; otherwise the out value from
            // TryReadBinaryFile alone decides the result.
            var filePath = GetImagePath(path);
            byte[] fileContent = null;
            try
            {
                fileStore.TryReadBinaryFile(filePath, out fileContent);
                return fileContent;
            }
            catch { }
            return fileContent;
        }
        public static bool IsFileExists(string path)
        {
            // if image not exist means load from web service
            if (GetByteDataFromFile(path) == null)
            {
                return false;
            }
            return true;
        }
        public static string PCLCreateFile(string url, byte[] data)
        {
            var fileStore = MvvmCross.Mvx.IoCProvider.Resolve<IMvxFileStore>();
            var filePath = GetImagePath(url);
            try
            {
                fileStore.WriteFile(filePath, data);
            }
            catch (Exception)
            {
                return null;
            }
            return filePath;
        }
        public static async Task<byte[]> DownloadByteArray(string url)
        {
            byte[] data;
            try
            {
                // A new HttpClient is created for each download. Any failure, including a
                // non-success HTTP status, returns null.
                HttpClient httpClient = new HttpClient();
                data = await httpClient.GetByteArrayAsync(url);
            }
            catch (Exception)
            {
                return null;
            }
            return data;
        }
    }
}
