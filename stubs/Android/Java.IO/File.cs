// Stand-in for java.io.File: a path on the real file system.
using System.Linq;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            AbsolutePath = System.IO.Path.GetFullPath(pathname);
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child))
        {
        }

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);

        /// <summary>
        /// The directory's entries; null when this is not a directory.
        /// </summary>
        public File[] ListFiles() => System.IO.Directory.Exists(AbsolutePath)
            ? System.IO.Directory.EnumerateFileSystemEntries(AbsolutePath).Select(path => new File(path)).ToArray()
            : null;

        /// <summary>
        /// Throws for a directory that is not empty, where java.io.File.delete returns false.
        /// </summary>
        public bool Delete()
        {
            if (System.IO.File.Exists(AbsolutePath)) System.IO.File.Delete(AbsolutePath);
            else if (System.IO.Directory.Exists(AbsolutePath)) System.IO.Directory.Delete(AbsolutePath);
            else return false;
            return true;
        }

        public override string ToString() => AbsolutePath;
    }
}
