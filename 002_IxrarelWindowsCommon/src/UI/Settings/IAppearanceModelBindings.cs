/*
 * Groups the text appearance properties a view binds to, using WPF font, decoration and brush
 * types. Visibility here is an int, not the WPF Visibility enum, so a bound value needs
 * converting.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    ///     Некоторый интерфейс для биндинга к свойствам.
    /// </summary>
    public interface IAppearanceModelBindings
    {
        int Visibility { get; set; }
        FontFamily FontFamily { get; set; }
        FontStyle Style { get; set; }
        FontWeight Weight { get; set; }
        double FontSize { get; set; }
        TextDecorationCollection TextDecorations { get; set; }
        Brush Foreground { get; set; }
        Brush Background { get; set; }
    }
}
