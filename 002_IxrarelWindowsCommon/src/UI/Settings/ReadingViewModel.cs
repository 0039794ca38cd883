/*
 * Exposes the reading and speech settings, and the overlay font and background, to the settings UI
 * by reading and writing straight through the injected ISpeechsettings. The licensing helper
 * decides which features the view reports as available. After a UI language switch, raised through
 * TranslationSource, the view model re-raises notifications for the character reading mode list
 * and the selected mode. Font setters go through CommonFont, which first puts a new TypefaceEx
 * into Settings.Font and then changes that object.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Autofac;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.UI.Settings
{
	public class ReadingViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private ISpeechsettings _settings;
		private ILicensingHelper _licensingHelper;
		private CharacterSpechType selectedItemId;

		public ReadingViewModel(ISpeechsettings settings, ILicensingHelper licensingHelper)
		{
			_settings = settings;
			_licensingHelper = licensingHelper;

			// This subscription lets LanguageChanged refresh the mode list and the selection
			// whenever the shared translation source reports a change.
			TranslationSource.Instance.PropertyChanged += this.LanguageChanged;
			selectedItemId = _settings.ActiveCharacterSpechOption;
		}

		/// <summary>
		/// The product name is lowercased before matching, so any casing of "textpilot" counts, and
		/// for any name exactly one of IsLingX and IsTextpilot is true.
		/// </summary>
		public bool IsLingX => !_licensingHelper.ProductName.ToLower().Contains("textpilot");

		public bool IsTextpilot => _licensingHelper.ProductName.ToLower().Contains("textpilot");

		public bool IsReadSuggestions
		{
			get
			{
				// Products that are not textpilot always report suggestion reading as on, and only
				// textpilot builds defer to the licensing flag.
				if (IsLingX)
					return true;

				return _licensingHelper.IsConfusablesEnabled;
			}
		}
		public virtual ObservableCollection<EnumWrapper> ReadCharModes
		{
			get
			{
				// A new collection is built on every read, so a binding that is notified of
				// ReadCharModes gets a newly built list.
				return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(CharacterSpechType)));
			}
		}

		/// <summary>
		/// ActiveReadCharMode and ActiveCharacterSpeech read and write the same setting, and
		/// neither setter raises PropertyChanged.
		/// </summary>
		public CharacterSpechType ActiveReadCharMode
		{
			get
			{
				return _settings.ActiveCharacterSpechOption;
			}
			set
			{
				_settings.ActiveCharacterSpechOption = value;
			}
		}

		public bool OverlayReadingEnabled => _licensingHelper.IsOverlayReadingWindowEnabled;

		public bool SpeechTypingEnabled => _licensingHelper.SpeechWhileTypingEnabled;

		public ISpeechsettings Settings => _settings;

		public CharacterSpechType ActiveCharacterSpeech
		{
			get
			{
				return _settings.ActiveCharacterSpechOption;
			}
			set
			{
				_settings.ActiveCharacterSpechOption = value;
			}
		}

		private void LanguageChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(ReadCharModes));
			// This is raised after the list, so the selected mode is read again against the newly
			// built items.
			OnPropertyChanged(nameof(ActiveReadCharMode));
		}

		#region Overlay properties

		/// <summary>
		/// Every overlay getter reads Settings.Font directly, while every setter writes through
		/// CommonFont.
		/// </summary>
		public FontFamily FontFamily
		{
			get
			{
				return Settings.Font.FontFamily;
			}
			set
			{
				CommonFont.FontFamily = value;
			}
		}

		public Color FontColor
		{
			get
			{
				return Settings.Font.Color;
			}
			set
			{
				CommonFont.Color = value;
			}
		}

		public FontStyle Style
		{
			get
			{
				return Settings.Font.Style;
			}
			set
			{
				CommonFont.Style = value;
			}
		}

		public FontWeight Weight
		{
			get
			{
				return Settings.Font.Weight;
			}
			set
			{
				CommonFont.Weight = value;
			}
		}

		public double FontSize
		{
			get
			{
				return Settings.Font.FontSize;
			}
			set
			{
				CommonFont.FontSize = value;
			}
		}

		public TextDecorationCollection TextDecorations
		{
			get
			{
				return Settings.Font.TextDecorations;
			}
			set
			{
				CommonFont.TextDecorations = value;
			}
		}

		/// <summary>
		/// The getter wraps the current font in a new TypefaceEx, stores it as Settings.Font, and
		/// returns it, so each overlay setter changes a newly assigned Font object and Settings
		/// receives a Font assignment every time.
		/// </summary>
		private TypefaceEx CommonFont
		{
			get
			{
				var fontTmp = new TypefaceEx(Settings.Font);
				Settings.Font = fontTmp;
				return Settings.Font;
			}
		}

		public Color Background
		{
			get
			{
				return Settings.BackgroundColor;
			}
			// The background is assigned straight to the settings, with no replacement step like
			// the font's.
			set
			{
				Settings.BackgroundColor = value;
			}
		}

		#endregion Overlay properties

		/// <summary>
		/// Property change notifier.
		/// </summary>
		/// <param name="propertyName">
		/// The property name.
		/// </param>
		[NotifyPropertyChangedInvocator]
		public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Copying the delegate to a local first means a subscriber that detaches between the
			// null check and the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
