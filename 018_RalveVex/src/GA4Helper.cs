using Jalnetro.Components.GoogleAnalytics4;

namespace Talsatec.GA4Helper
{
    /// <summary>
    /// The product's one analytics helper.
    /// </summary>
    public static class GoogleAnalytics4
    {
        public static readonly Helper GA4 = new Helper("RalveVex");
    }
}
