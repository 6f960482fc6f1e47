// Stand-in for OpenNETCF.Environment2 (not the product's code): the handheld's special folders,
// kept under the device's folder (~/.handheld/Windows/...).
using System.IO;
using Handheld;

namespace OpenNETCF
{
    public static class Environment2
    {
        public enum SpecialFolder
        {
            Programs,
            Favorites
        }

        /// <summary>\Windows\Start Menu\Programs and \Windows\Favorites of the device, created when missing.</summary>
        public static string GetFolderPath(SpecialFolder folder)
        {
            string windows = Path.Combine(DeviceState.Folder, "Windows");
            string path;
            if (folder == SpecialFolder.Programs)
            {
                path = Path.Combine(Path.Combine(windows, "Start Menu"), "Programs");
            }
            else
            {
                path = Path.Combine(windows, "Favorites");
            }
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
