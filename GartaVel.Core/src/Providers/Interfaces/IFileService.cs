/*
 * Declares text file access by path: write a line, read content asynchronously, delete, build a
 * path from a file name, and read the last-modified time.
 */
using System;
using System.Threading.Tasks;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IFileService
    {
        bool WriteLine(string path, string content, bool create = true, bool append = true);

        Task<string> GetContent(string path);

        bool DeleteFile(string path);

        string GetPath(string filename = "");

        DateTime GetLastModified(string path);
    }
}
