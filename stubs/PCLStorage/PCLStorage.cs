// Stand-in for PCLStorage (not served here): local folders and files over System.IO, rooted at the folder
// that the environment setting RALMELIO_STORAGE names (else a folder under the user's local application data).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// Imitates PCLStorage's local folders and files over System.IO, each call doing its disk work
    /// before handing back an already finished task; the collision enum keeps only ReplaceExisting
    /// and OpenIfExists, where the library also has GenerateUniqueName and FailIfExists.
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }

    public interface IFile
    {
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> GetFileAsync(string name);
        Task DeleteAsync();
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("RALMELIO_STORAGE");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RalmeLio");
                Directory.CreateDirectory(root);
                return new LocalFolder(root);
            }
        }
    }

    class LocalFolder : IFolder
    {
        readonly string mPath;

        public LocalFolder(string path) { mPath = path; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string path = Path.Combine(mPath, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = Path.Combine(mPath, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                File.WriteAllText(path, "");
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string path = Path.Combine(mPath, name);
            if (!File.Exists(path))
                throw new FileNotFoundException("File not found: " + path);
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task DeleteAsync()
        {
            Directory.Delete(mPath, true);
            return Task.CompletedTask;
        }
    }

    class LocalFile : IFile
    {
        readonly string mPath;

        public LocalFile(string path) { mPath = path; }

        public Task<string> ReadAllTextAsync() => Task.FromResult(File.ReadAllText(mPath));

        public Task WriteAllTextAsync(string contents)
        {
            File.WriteAllText(mPath, contents);
            return Task.CompletedTask;
        }
    }
}
