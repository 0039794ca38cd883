namespace Ixrarel.WindowsAPI
{
    /// <summary>
    /// Bounds and DPI of one monitor, in device pixels.
    /// </summary>
    public class ScreenParameterInfo
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int DpiX { get; set; }
        public int DpiY { get; set; }
        public bool IsPrimary { get; set; }
        public bool Active { get; set; }
    }
}
