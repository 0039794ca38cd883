using System.ComponentModel;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Bounds and maximized state of a window; int.MinValue means not saved yet.
    /// </summary>
    public interface IWindowStateSettings : ISettings, INotifyPropertyChanged
    {
        [DefaultValue(int.MinValue)]
        int Left { get; set; }

        [DefaultValue(int.MinValue)]
        int Top { get; set; }

        [DefaultValue(int.MinValue)]
        int Width { get; set; }

        [DefaultValue(int.MinValue)]
        int Height { get; set; }

        bool IsMaximized { get; set; }
    }
}
