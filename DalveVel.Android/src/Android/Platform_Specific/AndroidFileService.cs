/*
 * Android file service that maps the application context's cache, data and files directories to
 * paths, optionally with a subfolder, and wraps System.IO calls. Of the location lookups, only the
 * cache one creates its folder. CopyFile creates the target folder and reports any failure as
 * false instead of throwing.
 */
using System.IO;
using System.Text;
using DalveVel.Core.Services;

namespace DalveVel.Android.Platform_Specific
{
    public class AndroidFileService : IFileService
    {
        public string GetCacheLocation(string subFolder = "")
        {
            var baseFolder = global::Android.App.Application.Context.CacheDir.AbsolutePath;
            // With an empty subfolder, Path.Combine returns the base folder, so the existence
            // check then runs on the cache root itself.
            var folder = Path.Combine(baseFolder, subFolder);
            CreateFolderIfNotExists(folder);

            // Example: GetCacheLocation("img") creates the img folder under the cache directory
            // and returns its path.
            return subFolder == "" ? baseFolder : folder;
        }

        public string GetLibraryLocation(string subFolder = "")
        {
            var baseFolder = global::Android.App.Application.Context.DataDir.AbsolutePath;
            // The data-directory subfolder is combined but not created.
            return subFolder != "" ? Path.Combine(baseFolder, subFolder) : baseFolder;
        }

        public string GetDocumentsLocation(string subFolder = "")
        {
            var baseFolder = global::Android.App.Application.Context.FilesDir.AbsolutePath;
            return subFolder != "" ? Path.Combine(baseFolder, subFolder) : baseFolder;
        }

        public bool CopyFile(string sourcePath, string targetPath)
        {
            var wasSuccessful = true;

            try
            {
                var fileName = Path.GetFileName(sourcePath);
                // targetPath is a folder; the copied file keeps the source file name inside it.
                CreateFolderIfNotExists(targetPath);
 
                var destFile = Path.Combine(targetPath, fileName);
 
                // The third argument allows an existing file with the same name to be overwritten.
                File.Copy(sourcePath, destFile, true);
            }
            catch
            {
                // Any exception, including a missing source file, is reported only as false.
                wasSuccessful = false;
            }
 
            return wasSuccessful;
        }

        public string ReadAllText(string sourcePath)
        {
            return File.ReadAllText(sourcePath);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool FolderExists(string path)
        {
            return Directory.Exists(path);
        }
        
        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void CreateFolderIfNotExists(string path)
        {
            if(!FolderExists(path)) Directory.CreateDirectory(path);
        }

        public string GetResourceLocation(string resourceName)
        {
            return GetResourceLocation(resourceName, "");
        }
        
        public string GetResourceLocation(string resourceName, string subFolder)
        {            
            var resourceExtension = Path.GetExtension(resourceName);
            var nameWithoutExtension = Path.GetFileNameWithoutExtension(resourceName);

            // A resourceName without an extension throws here, because Substring(1) on an empty
            // string is out of range.
            var extension = resourceExtension.Substring(1);

            var path = "";

            return path;
        }

        public string[] ReadAllLines(string filename)
        {
            return File.ReadAllLines(filename);
        }

        public string[] ReadAllLines(string filename, System.Text.Encoding encoding)
        {
            return File.ReadAllLines(filename, encoding);
        }

        public Stream OpenRead(string fileName)
        {
            return File.OpenRead(fileName);
        }

        public void WriteAllLines(string filename, string[] contents)
        {
            File.WriteAllLines(filename, contents);
        }
    }
}
