/*
 * Three small data holders used by the UI. InteropWindow takes a one-time snapshot of a native
 * window's process id, process name, screen rectangle and title. LanguageItem turns a language
 * code into a display name from App.Engine and a flag image from the resource helper.
 * VoiceListboxItem is a list entry whose shown text is its ToString result.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Jalnetro.Components.WindowsAPI;

namespace RalveVex.Utility
{
    public class InteropWindow
    {
        public IntPtr Handle { get; }
        public uint ProcessId { get; private set; }
        public string ProcessName { get; private set; }
        public Win32Rect Rect { get; private set; }
        public string Title { get; private set; }

        /// <summary>
        /// Every value is read once here and never refreshed, so later moves, title changes or
        /// process exit are not reflected; Process.GetProcessById throws if the id no longer
        /// matches a running process, so construction can fail for a window that has just closed.
        /// </summary>
        public InteropWindow(IntPtr handle)
        {
            Handle = handle;
            ProcessId = GetProcessId(handle);
            ProcessName = Process.GetProcessById((int)ProcessId).ProcessName;
            Rect = GetWindowRect(handle);
            Title = Helper.GetWindowTitle(handle);
        }

        private static uint GetProcessId(IntPtr handle)
        {
            uint processId;
            // The thread id returned by the call is discarded; only the out process id is used.
            NativeMethods.GetWindowThreadProcessId(handle, out processId);
            return processId;
        }

        private static Win32Rect GetWindowRect(IntPtr handle)
        {
            Win32Rect rect;
            NativeMethods.GetWindowRect(handle, out rect);
            return rect;
        }
    }

    public class LanguageItem
    {
        public string LanguageCode { get; }
        public string Name { get; }
        public ImageSource Flag { get; }

        public LanguageItem(string code)
        {
            LanguageCode = code;
            Name = App.Engine.GetLanguageName(code);
            Flag = Resources.ResourceHelper.GetFlag(code);
        }
    }

    internal class VoiceListboxItem
    {
        private string DisplayString;
        public bool IsGetMoreVoices;

        internal static VoiceListboxItem CreateGetMoreVoicesListboxItem()
        {
            var retVal = new VoiceListboxItem(Resources.I18N.Settings.Speech.GetMoreVoices);
            retVal.IsGetMoreVoices = true;
            return retVal;
        }

        /// <summary>
        /// Private, so the only way to get an instance is CreateGetMoreVoicesListboxItem, which
        /// sets IsGetMoreVoices to true.
        /// </summary>
        private VoiceListboxItem(string stringToDisplay)
        {
            this.DisplayString = stringToDisplay;
        }

        /// <summary>
        /// A list control showing this item without a template uses this string, which is the
        /// localized "get more voices" text.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayString;
        }
    }

}
