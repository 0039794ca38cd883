// Stand-in for the old "Ribbon for WPF" assembly RibbonControlsLibrary (not served): its classes
// under their old namespace, each the framework's System.Windows.Controls.Ribbon control.
namespace Microsoft.Windows.Controls.Ribbon
{
    public class RibbonTab : System.Windows.Controls.Ribbon.RibbonTab
    {
    }

    public class RibbonGroup : System.Windows.Controls.Ribbon.RibbonGroup
    {
    }

    public class RibbonButton : System.Windows.Controls.Ribbon.RibbonButton
    {
    }

    public class RibbonToggleButton : System.Windows.Controls.Ribbon.RibbonToggleButton
    {
    }

    public class RibbonRadioButton : System.Windows.Controls.Ribbon.RibbonRadioButton
    {
    }

    public class RibbonMenuButton : System.Windows.Controls.Ribbon.RibbonMenuButton
    {
    }

    public class RibbonSplitButton : System.Windows.Controls.Ribbon.RibbonSplitButton
    {
    }

    public class RibbonMenuItem : System.Windows.Controls.Ribbon.RibbonMenuItem
    {
    }

    public class RibbonGallery : System.Windows.Controls.Ribbon.RibbonGallery
    {
    }

    public class RibbonGalleryCategory : System.Windows.Controls.Ribbon.RibbonGalleryCategory
    {
    }

    public class RibbonGalleryItem : System.Windows.Controls.Ribbon.RibbonGalleryItem
    {
    }
}
