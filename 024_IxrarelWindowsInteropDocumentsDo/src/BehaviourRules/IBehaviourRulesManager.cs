using System;

namespace Ixrarel.Windows.Interop.Documents.BehaviourRules
{
    public interface IBehaviourRulesManager
    {
        /// <summary>
        /// The mode of the closest matching rule for the window.
        /// </summary>
        DocumentSupportMode GetSupportMode(IntPtr hwnd, string processName, string className);

        /// <summary>
        /// Sets the mode for one window (hwnd given) or for a process and window class. A temporary
        /// rule is not written to the rules file.
        /// </summary>
        void SetWindowSupportMode(IntPtr? hwnd, DocumentSupportMode mode, string processName, string className, bool temporary);
    }
}
