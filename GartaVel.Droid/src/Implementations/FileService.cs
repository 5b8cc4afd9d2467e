/*
 * File helper that writes lines, reads whole files as text, reports modification times and deletes
 * files. On failure it returns false, null, empty text or the epoch instead of throwing. GetPath
 * resolves names inside the app's private files directory. Reads check that the file exists first,
 * and so do writes when create is false.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Java.IO;
using GartaVel.Core.Providers.Interfaces;
using File = Java.IO.File;

namespace GartaVel.Droid.Implementations
{
    public class FileService : IFileService
    {
        public bool WriteLine(string path, string content, bool create = true, bool append = true)
        {
            StreamWriter file = null;

            try
            {
                // When create is false, a file that does not exist returns false instead of being
                // created by the StreamWriter.
                if (!create && !Exists(path))
                {
                    return false;
                }

                // With append false, an existing file is truncated.
                file = new StreamWriter(path, append);

                file.WriteLine(content);
                file.Close();

                return true;
            }
            catch (System.Exception)
            {
                if (file != null)
                {
                    file.Close();
                }

                return false;
            }
        }

        public DateTime GetLastModified(string path)
        {
            // Java reports milliseconds since the Unix epoch, so they are added to this base; a
            // nonexistent file or an exception returns the base itself.
            var initial = new DateTime(1970, 1, 1);

            try
            {
	            // An empty path returns the current UTC time instead of the epoch.
	            if (string.IsNullOrEmpty(path))
	            {
		            return DateTime.UtcNow;
	            }

	            var file = new File(path);

                return file.Exists() ? initial.AddMilliseconds(file.LastModified()) : initial;
            }
            catch (System.Exception)
            {
                return initial;
            }
        }

        public async Task<string> GetContent(string path)
        {
            var content = await ReadBytes(path);
            // Nonexistent, unreadable and zero-length files all give an empty string; bytes are
            // decoded with Encoding.Default.
            return (content == null || !content.Any()) ? string.Empty : Encoding.Default.GetString(content);
        }

        public string GetPath(string filename = "")
        {
            try
            {
	            File folder = Application.Context.FilesDir;
	            var file = new File(folder, filename);

	            return file.Path;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private bool Exists(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return false;
                }

                var file = new File(path);
                return file.Exists();
            }
            catch
            {
                return false;
            }
        }

        private async Task<byte[]> ReadBytes(string path)
        {
            try
            {
                if (Exists(path))
                {
                    var content = await System.IO.File.ReadAllBytesAsync(path);
                    return content;
                }

                return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public bool DeleteFile(string path)
        {
            try
            {
                var file = new File(path);

                // Delete runs only when the file exists; otherwise the result is false.
                return file.Exists() && file.Delete();
            }
            catch
            {
                return false;
            }
        }
    }
}
