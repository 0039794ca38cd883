/*
 * Wraps each dictionary description for a bindable list, with an on/off flag that raises
 * PropertyChanged and a display name that adds "norsk" to the name. GetCombinedList builds one
 * wrapper per available dictionary, marks it active when its Id is in the active list, and hooks
 * the caller's handler to each wrapper. The handler therefore hears later changes to Active on any
 * item.
 */
namespace Ixrarel.Windows.Common.Settings
{
	using Ixrarel.Dictionaries.API;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.CompilerServices;

	public class DictionaryDescriptionWrapper : INotifyPropertyChanged
	{
		bool active = false;
		public bool Active { get { return active; } set { active = value; this.OnPropertyChanged("Active"); } }
		public DictionaryDescription Description { get; set; }
		public string DisplayNameEx {get; set; }

		public DictionaryDescriptionWrapper(bool active, DictionaryDescription desc)
		{
			// Sets the field rather than the property, so building a wrapper raises no
			// PropertyChanged event before any handler is attached.
			this.active = active;
			this.Description = desc;
			this.DisplayNameEx = GetDisplayNameEx(desc);
		}

		/// <summary>
		/// Splits the display name at its first space. For "Engelsk ordbok", whose source is not
		/// Norwegian, the result is "Engelsk-norsk ordbok". For a Norwegian source, the first word
		/// is lowered and put after "Norsk-".
		/// </summary>
		private string GetDisplayNameEx(DictionaryDescription desc)
		{
			// Same language
			if (desc.SourceLanguage == desc.TargetLanguage) return desc.DisplayName;

			int splitIndex = desc.DisplayName.IndexOf(" ");

			if (desc.SourceLanguage == "nb-NO" || desc.SourceLanguage == "nn-NO")
			{
				string lname = desc.DisplayName.Substring(0, splitIndex + 1);
				return "Norsk-" + lname.ToLower() + desc.DisplayName.Substring(splitIndex);
			}
			else
			{
				return desc.DisplayName.Insert(splitIndex, "-norsk");
			}
		}

		public static ObservableCollection<DictionaryDescriptionWrapper> GetCombinedList(
			IEnumerable<string> activeDictionaries,
			IEnumerable<DictionaryDescription> availableDictionaries,
			PropertyChangedEventHandler itemPropertyChangedEventHandler)
		{

			List<DictionaryDescriptionWrapper> itemList = new List<DictionaryDescriptionWrapper>();
			foreach (var availableDict in availableDictionaries)
			{
				// Any exact match between an active entry and the Id marks the wrapper active. An
				// empty active list leaves every item inactive.
				var isActive = activeDictionaries.Any(d => d.Equals(availableDict.Id));

				var desc = new DictionaryDescriptionWrapper(isActive, availableDict);
				desc.PropertyChanged += itemPropertyChangedEventHandler;
				itemList.Add(desc);
			}
			// The list is sorted by Id from high to low, not by display name.
			return new ObservableCollection<DictionaryDescriptionWrapper>(itemList.OrderByDescending(i => i.Description.Id));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
