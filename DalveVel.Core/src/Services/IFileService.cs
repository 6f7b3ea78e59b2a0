/*
 * Platform file access. It resolves cache, library, documents and resource locations, and reads,
 * writes, copies, checks and deletes files and folders.
 */
using System.IO;
using System.Text;

namespace DalveVel.Core.Services
{
    public interface IFileService
    {
        string GetCacheLocation(string subFolder = "");
        string GetLibraryLocation(string subFolder = "");
        string GetDocumentsLocation(string subFolder = "");
        bool CopyFile(string sourcePath, string targetPath);
        string ReadAllText(string sourcePath);
        bool FileExists(string path);
        bool FolderExists(string path);
        void DeleteFile(string path);
        void CreateFolderIfNotExists(string path);
        string GetResourceLocation(string resourceName);
        string GetResourceLocation(string resourceName, string subFolder);
        string[] ReadAllLines(string filename);
        /// <summary>
        /// This overload lets the caller choose the text encoding.
        /// </summary>
        string[] ReadAllLines(string filename, Encoding encoding);
        /// <summary>
        /// Returns an open Stream, which the caller is responsible for disposing.
        /// </summary>
        Stream OpenRead(string fileName);
        void WriteAllLines(string filename, string[] contents);
    }
}
