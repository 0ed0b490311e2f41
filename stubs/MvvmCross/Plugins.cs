// Stand-in for the MvvmCross 6 plugins File (a real System.IO file store) and PictureChooser
// (its interface; the Android half implements it).
using System;
using System.IO;

namespace MvvmCross.Plugin.File
{
    public interface IMvxFileStore
    {
        string PathCombine(string items0, string items1);
        bool FolderExists(string folderPath);
        void WriteFile(string path, byte[] contents);
        bool TryReadBinaryFile(string path, out byte[] contents);
    }

    /// <summary>
    /// Relative paths are taken under the base folder; absolute ones stand as they are.
    /// </summary>
    public class MvxFileStore : IMvxFileStore
    {
        readonly string basePath;

        public MvxFileStore(string basePath)
        {
            this.basePath = basePath;
        }

        string FullPath(string path) => Path.Combine(basePath, path);

        public string PathCombine(string items0, string items1) => Path.Combine(items0, items1);
        public bool FolderExists(string folderPath) => Directory.Exists(FullPath(folderPath));

        public void WriteFile(string path, byte[] contents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FullPath(path)));
            System.IO.File.WriteAllBytes(FullPath(path), contents);
        }

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            contents = null;
            if (!System.IO.File.Exists(FullPath(path)))
                return false;
            contents = System.IO.File.ReadAllBytes(FullPath(path));
            return true;
        }
    }
}

namespace MvvmCross.Plugin.PictureChooser
{
    public interface IMvxPictureChooserTask
    {
        void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
        void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
    }
}
