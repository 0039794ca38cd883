using System;
using System.Runtime.InteropServices;

namespace Ixrarel.Voices.Utilities
{
    internal enum MapVirtualKeyMapTypes : uint
    {
        MAPVK_VK_TO_VSC = 0x00,
        MAPVK_VSC_TO_VK = 0x01,
        MAPVK_VK_TO_CHAR = 0x02,
        MAPVK_VSC_TO_VK_EX = 0x03,
        MAPVK_VK_TO_VSC_EX = 0x04
    }

    public static class KeyCodeConverter
    {
        /// <summary>
        ///   Translates (maps) a virtual-key code into a scan code or character value, or a scan code into a virtual-key code. The function translates the codes using the input language and a physical keyboard layout.
        /// </summary>
        /// <param name="uCode"> Virtual-key code or scan code for a key, interpreted according to the value of uMapType. </param>
        /// <param name="uMapType"> Translation to perform. The value of this parameter depends on the value of the uCode parameter. </param>
        /// <returns>
        ///   Either scan code, virtual-key code, or unshifted-character value is returned, depending on the value of uCode and uMapType.
        ///   If there is no translation, the function returns 0.
        /// </returns>
        [DllImport("user32.dll")]
        private static extern int MapVirtualKey(uint uCode, MapVirtualKeyMapTypes uMapType);

        /// <summary>
        /// Gives the unshifted character for a virtual-key code, based on the current keyboard
        /// layout. With no mapping the API returns 0, and the result is then a one-char string
        /// holding '\0'.
        /// </summary>
        public static String FromKeyCodeToChar(this int virtualKeyCode)
        {
            int charCode = (int) MapVirtualKey((uint)virtualKeyCode, MapVirtualKeyMapTypes.MAPVK_VK_TO_CHAR);
            return new string ((char)charCode, 1);
        }
    }
}
