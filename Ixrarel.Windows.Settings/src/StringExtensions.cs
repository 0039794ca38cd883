using System.Globalization;

namespace Ixrarel.Windows.Settings
{
    public static class StringExtensions
    {
        /// <summary>
        /// The number the text holds, or 0 when it holds none.
        /// </summary>
        public static int ToInt32(this string value)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
