// Stand-in for the Android host's Java.IO.File: a path held as a disposable object.
namespace Java.IO
{
    using System;

    public class File : IDisposable
    {
        public File(string pathname)
        {
            this.Path = pathname;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
