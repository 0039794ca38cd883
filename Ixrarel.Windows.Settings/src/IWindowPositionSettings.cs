using System.ComponentModel;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Position and minimized state of a window; int.MinValue means not saved yet.
    /// </summary>
    public interface IWindowPositionSettings : ISettings, INotifyPropertyChanged
    {
        [DefaultValue(int.MinValue)]
        int Left { get; set; }

        [DefaultValue(int.MinValue)]
        int Top { get; set; }

        bool IsMinimized { get; set; }
    }
}
