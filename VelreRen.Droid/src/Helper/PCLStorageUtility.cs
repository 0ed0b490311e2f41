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
        /// <summary>
        /// Returns the last non-empty path segment, for example "a/b/img.jpg/" gives "img.jpg";
        /// gives null when there are no segments and empty when url is null.
        /// </summary>
        public static string GetNameFromUrl(string url)
        {
            try
            {
                string[] array = url.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                return array.LastOrDefault();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A last segment that contains "mq" is typed "Medium" and any other is "High"; a null
        /// segment throws, and the catch turns that into an empty string.
        /// </summary>
        public static string GetTypeFromUrl(string url)
        {
            try
            {
                string[] array = url.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                var servicetype = array.LastOrDefault();
                if (servicetype.Contains("mq"))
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
        /// <summary>
        /// If the download fails, data is null and is still passed on to PCLCreateFile.
        /// </summary>
        public static async Task<string> CreateFileAndSaved(string url)
        {
            string name = GetNameFromUrl(url);
            byte[] data;
            byte[] array = await DownloadByteArray(url);
            data = array;
            return PCLCreateFile(url, data);
        }

        private static string GetImagePath(string path)
        {
            var fileStore = MvvmCross.Mvx.IoCProvider.Resolve<IMvxFileStore>();
            var directoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string str = Path.Combine(directoryPath, "VelreRen");
            //Create new Directory 
            if (!fileStore.FolderExists(str))
            {
                Directory.CreateDirectory(str);
            }
            // A subfolder is created per type, but the path below is built from the root folder,
            // so files land beside the type folders.
            var fileType = GetTypeFromUrl(path);
            string str2 = Path.Combine(str, fileType);
            //Create New Directory
            if (!fileStore.FolderExists(str2))
            {
                Directory.CreateDirectory(str2);
            }
            var fileName = GetNameFromUrl(path);
            var filePath = fileStore.PathCombine(str, fileName);
            return filePath;
        }

        /// <summary>
        /// Gives null when the file cannot be read or any error is thrown.
        /// </summary>
        public static byte[] GetByteDataFromFile(string path)
        {
            var fileStore = MvvmCross.Mvx.IoCProvider.Resolve<IMvxFileStore>();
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
        /// <summary>
        /// Reads the whole file only to test whether it exists.
        /// </summary>
        public static bool IsFileExists(string path)
        {
            // if image not exist means load from web service
            if (GetByteDataFromFile(path) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the written path, or null when the write throws.
        /// </summary>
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
        /// <summary>
        /// Gives null on any failure, such as a network error, an HTTP error status or a bad URL.
        /// </summary>
        public static async Task<byte[]> DownloadByteArray(string url)
        {
            byte[] array;
            try
            {
                HttpClient httpClient = new HttpClient();
                Task<byte[]> byteArrayAsync = httpClient.GetByteArrayAsync(url);
                byte[] array2 = await byteArrayAsync;
                array = array2;
            }
            catch (Exception)
            {
                return null;
            }
            return array;
        }
    }
}
