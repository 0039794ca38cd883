using System;
using System.IO;
using System.Web;

namespace Ixrarel.SpellCheckProvider.Utilities
{
    /// <summary>
    /// Gives the folder that relative configuration paths are resolved against, for both a web
    /// process and a Windows service.
    /// </summary>
    public class BaseDirectory
    {
        /// <summary>
        /// The BaseDirectory will return the appropriate base directory for the current web dll
        /// It will also give the right answer from a WindowsService that uses this same code.
        ///
        /// Because in a web process, BaseDirectory is the same as Environment.CurrentDirectory
        /// Environment.CurrentDirectory will not carry the value of BaseDirectory to the Windows Service.
        ///
        /// Put simply, Environment.CurrentDirectory returns the folder where IIS was started from, whereas AppDomain.CurrentDomain.BaseDirectory returns the actual folder that the application uses as its home point for accessing resources.
        /// </summary>
        public static string FullPath
        {
            get
            {
                // In a web process the DLLs live under bin, so the "bin" folder is appended only
                // when an HttpContext exists; a Windows service uses the base directory as it is.
                var fullpath = AppDomain.CurrentDomain.BaseDirectory;

                if (HttpContext.Current != null)
                    fullpath = Path.Combine(fullpath, "bin");

                return fullpath;
            }
        }
    }
}
