// Stand-in for WPF's PresentationFramework, which Mono lacks, for the tests only (they copy it beside them;
// the WPF programs use the framework's own): 002 carries [assembly: ThemeInfo], and unless that type
// resolves, Mono reads none of 002's assembly attributes, which its JSON serializer and ResourceManager ask.
namespace System.Windows
{
    public enum ResourceDictionaryLocation
    {
        None = 0,
        SourceAssembly = 1,
        ExternalAssembly = 2
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation)
        {
            ThemeDictionaryLocation = themeDictionaryLocation;
            GenericDictionaryLocation = genericDictionaryLocation;
        }

        public ResourceDictionaryLocation ThemeDictionaryLocation { get; }

        public ResourceDictionaryLocation GenericDictionaryLocation { get; }
    }
}
