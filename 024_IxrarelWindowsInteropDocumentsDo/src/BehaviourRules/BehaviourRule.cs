using System;
using System.Runtime.Serialization;

namespace Ixrarel.Windows.Interop.Documents.BehaviourRules
{
    /// <summary>
    /// The support mode for a process, a window class of a process, or one window. Empty process
    /// and class match every window.
    /// </summary>
    [DataContract]
    public class BehaviourRule
    {
        public BehaviourRule(bool isLocked, int priority, DocumentSupportMode mode)
            : this(isLocked, priority, mode, null, null)
        {
        }

        public BehaviourRule(bool isLocked, int priority, DocumentSupportMode mode, string processName)
            : this(isLocked, priority, mode, processName, null)
        {
        }

        public BehaviourRule(bool isLocked, int priority, DocumentSupportMode mode, string processName, string className)
        {
            IsLocked = isLocked;
            Priority = priority;
            Mode = mode;
            ProcessName = processName;
            ClassName = className;
        }

        /// <summary>
        /// A rule the user cannot change.
        /// </summary>
        [DataMember]
        public bool IsLocked { get; set; }
        /// <summary>
        /// Among rules that match a window equally closely, the higher priority wins.
        /// </summary>
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public DocumentSupportMode Mode { get; set; }
        [DataMember]
        public string ProcessName { get; set; }
        [DataMember]
        public string ClassName { get; set; }
        [DataMember]
        public string Description { get; set; }
        /// <summary>
        /// Set for a rule of one window; such rules live only as long as the program runs.
        /// </summary>
        public IntPtr? Hwnd { get; set; }

        /// <summary>
        /// How closely the rule matches the window: -1 not at all, 0 for every window, 1 for its
        /// process, 2 for its process and class, 3 for the window itself.
        /// </summary>
        public int Match(IntPtr hwnd, string processName, string className)
        {
            if (Hwnd.HasValue)
            {
                return Hwnd.Value == hwnd ? 3 : -1;
            }
            if (string.IsNullOrEmpty(ProcessName))
            {
                return 0;
            }
            if (!string.Equals(ProcessName, processName, StringComparison.OrdinalIgnoreCase))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(ClassName))
            {
                return 1;
            }
            return string.Equals(ClassName, className, StringComparison.OrdinalIgnoreCase) ? 2 : -1;
        }
    }
}
