// Stand-in for PCLStorage (not served here): local folders and files over System.IO, rooted at the folder
// that the environment setting RALMELIO_STORAGE names (else a folder under the user's local application data).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public interface IFile
    {
        string Path { get; }
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
        Task DeleteAsync();
    }

    public interface IFolder
    {
        string Path { get; }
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
                    root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RalmeLio");
                Directory.CreateDirectory(root);
                return new LocalFolder(root);
            }
        }
    }

    class LocalFolder : IFolder
    {
        public LocalFolder(string path) { Path = path; }

        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (Directory.Exists(path))
            {
                if (option == CreationCollisionOption.FailIfExists)
                    throw new IOException("Folder already exists: " + path);
                if (option == CreationCollisionOption.ReplaceExisting)
                    Directory.Delete(path, true);
                if (option == CreationCollisionOption.GenerateUniqueName)
                    path = Unique(path, Directory.Exists);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (File.Exists(path))
            {
                if (option == CreationCollisionOption.FailIfExists)
                    throw new IOException("File already exists: " + path);
                if (option == CreationCollisionOption.GenerateUniqueName)
                    path = Unique(path, File.Exists);
                else if (option == CreationCollisionOption.ReplaceExisting)
                    File.WriteAllText(path, "");
            }
            if (!File.Exists(path))
                File.WriteAllText(path, "");
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path))
                throw new FileNotFoundException("File not found: " + path);
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task DeleteAsync()
        {
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }

        static string Unique(string path, Func<string, bool> exists)
        {
            string dir = System.IO.Path.GetDirectoryName(path), name = System.IO.Path.GetFileNameWithoutExtension(path), ext = System.IO.Path.GetExtension(path);
            int n = 2;
            while (exists(System.IO.Path.Combine(dir, name + " (" + n + ")" + ext)))
                n++;
            return System.IO.Path.Combine(dir, name + " (" + n + ")" + ext);
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }

        public string Path { get; }

        public Task<string> ReadAllTextAsync() => Task.FromResult(File.ReadAllText(Path));

        public Task WriteAllTextAsync(string contents)
        {
            File.WriteAllText(Path, contents);
            return Task.CompletedTask;
        }

        public Task DeleteAsync()
        {
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }
}
