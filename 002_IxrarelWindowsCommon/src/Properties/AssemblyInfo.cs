using System.Windows;

// The default styles of this assembly's templated controls (ColorsSelector) are in
// Themes/Generic.xaml; there are no theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
