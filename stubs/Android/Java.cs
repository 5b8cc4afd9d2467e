// Stand-in for Java.Lang and Java.IO as the app uses them: objects, char sequences, arrays carried
// in an Object, and files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        string ToString();
    }

    public class Object : IDisposable
    {
        private Object[] _array;

        public static implicit operator Object(Object[] array) => new Object { _array = array };

        public T[] ToArray<T>() => _array.Cast<T>().ToArray();

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing) { }
    }

    public class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value) => _value = value ?? string.Empty;

        public int Length() => _value.Length;
        public override string ToString() => _value;
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Java.IO
{
    using System.IO;

    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public File(File parent, string child) => Path = System.IO.Path.Combine(parent.Path, child);

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public long LastModified() =>
            Exists() ? (long)(System.IO.File.GetLastWriteTimeUtc(Path) - DateTime.UnixEpoch).TotalMilliseconds : 0;

        public bool Delete()
        {
            // A directory gives false and stays; Java's delete also removes an empty directory.
            if (!System.IO.File.Exists(Path))
                return false;
            System.IO.File.Delete(Path);
            return true;
        }
    }
}

namespace Java.IO
{
    public class FileNotFoundException : System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
