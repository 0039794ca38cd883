/*
 * Holds one named group of hotkey sets, where the name is a HotKeyGroupType value.
 */
namespace Ixrarel.Windows.Common.Settings
{
	#region Using Directives
	using Microsoft.Win32;

	using System.Collections.Concurrent;
	using System.Xml.Serialization;
	using Ixrarel.SpellCheckProvider;
	using Ixrarel.Voices;
	using Ixrarel.Windows.Common.PredictionCorrection;
	using Ixrarel.Windows.Common.Settings;
	using Ixrarel.Windows.Common.UI;
	using Ixrarel.Windows.Common.UI.Helpers;
	using Ixrarel.Windows.Interop.EditDocHandler;
	using Ixrarel.Windows.Interop.HookListeners.HotKeys;
	using Ixrarel.Windows.TXControls;

	#endregion

	public class HotkeyGroup
	{
		public HotKeyGroupType Name { get; set; }
		/// <summary>
		/// The items sit in an ItemsChangeObservableCollection of HotKeySet entries, so listeners
		/// can follow changes to the group's contents.
		/// </summary>
		public ItemsChangeObservableCollection<HotKeySet> HotkeyItems { get; set; }
	}
}
