// Stand-in for the Android host's Java.IO.File: a disposable object made from a path.
namespace Java.IO
{
    using System;

    public class File : IDisposable
    {
        public File(string pathname)
        {
        }

        public void Dispose()
        {
        }
    }
}
