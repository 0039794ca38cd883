/*
 * Reads identity details of the running assembly through reflection and exposes them as static
 * read-only properties. Each property repeats its lookup on every access, with no caching. Text
 * properties use the matching assembly attribute and fall back to an empty string when it is
 * absent, except the title, which falls back to the file name. Every property is marked
 * non-browsable, so property grids and designers do not show it.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.ComponentModel;
using System.Reflection;

namespace TX_Text_Control_Words
{
    internal sealed class AssemblyAttributes
    {
        #region Properties

        [BrowsableAttribute(false)]
        public static string AssemblyTitle
        {
            get
            {
                // The title comes from the first AssemblyTitleAttribute. If there is none, or its
                // text is empty, the file name of the assembly's code base without its extension
                // is returned, so a missing title still yields a usable name.
                object[] attributes = Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute =
                        (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(
                    System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        [BrowsableAttribute(false)]
        public static Version AssemblyVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        [BrowsableAttribute(false)]
        public static string AssemblyDescription
        {
            get
            {
                object[] attributes =
                    Assembly.GetExecutingAssembly().GetCustomAttributes(
                        typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)(attributes[0])).Description;
            }
        }

        [BrowsableAttribute(false)]
        public static string AssemblyProduct
        {
            get
            {
                object[] attributes =
                    Assembly.GetExecutingAssembly().GetCustomAttributes(
                        typeof(System.Reflection.AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)(attributes[0])).Product;
            }
        }

        [BrowsableAttribute(false)]
        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes =
                    Assembly.GetExecutingAssembly().GetCustomAttributes(
                        typeof(System.Reflection.AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)(attributes[0])).Copyright;
            }
        }

        [BrowsableAttribute(false)]
        public static bool Is64BitAssembly
        {
            get
            {
                // If GetPEKind throws, the exception is swallowed and peKind keeps its initial
                // NotAPortableExecutableImage value, so the property reports false instead of
                // failing.
                ImageFileMachine machine;
                PortableExecutableKinds peKind = PortableExecutableKinds.NotAPortableExecutableImage;
                try
                {
                    Assembly.GetExecutingAssembly().ManifestModule.GetPEKind(out peKind, out machine);
                }
                catch
                {
                }
                // Only the PE32Plus flag is tested, so an image in the 32-bit PE format returns
                // false even if it can run as a 64-bit process.
                return (peKind & PortableExecutableKinds.PE32Plus) != 0;
            }
        }

        #endregion
    }
}
