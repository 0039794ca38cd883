/*
 * Code-behind for a WPF suggestion grid whose DataContext is a SuggestionsViewModel. It restyles
 * the grid for the correction, prediction or grammar mode, and sends hotkey and mouse picks to the
 * view model's insert method. It also sizes the word column from measured text. A ManualResetEvent
 * links the learn-word button to the mouse-up handler, so the click that presses the button does
 * not also insert a suggestion. Selecting a row, including through the tooltip hover path,
 * schedules a delayed read-aloud that runs back on the UI thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Wordlists
{
	public partial class SuggestionView
	{
		/// <summary>
		/// Small and Big are aliases with the same underlying values as Simple and Advanced, so
		/// Small == Simple and Big == Advanced.
		/// </summary>
		public enum SuggestionViewMode
		{
			Simple,
			Advanced,
			Small = Simple,
			Big = Advanced
		}

		private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(SuggestionView));
		/// <summary>
		/// Added to every measured text width and to the width of the numbering column.
		/// </summary>
		private const int LeftMargin = 10;
		/// <summary>
		/// Extra room reserved beside each measured word in StandardWidthCalculation.
		/// </summary>
		private const int ProgressIndicatorWidth = 30;
		/// <summary>
		/// When false, UpdateView never touches Menu visibility, so a menu collapsed by
		/// ShowButtonsPanel(false) stays collapsed.
		/// </summary>
		private bool _showButtonsPanel = true;
		/// <summary>
		/// Copied into the view model's IsKeysAtLeft/IsKeysAtRight in the correction and prediction
		/// modes; the grammar mode clears both.
		/// </summary>
		private bool _isKeysAtLeft = true;
		private SuggestionsViewModel SuggestionsDataContext => (SuggestionsViewModel) DataContext;
		/// <summary>
		/// Read through the application dispatcher, so it can be called from a background thread;
		/// the call blocks until the UI thread runs it.
		/// </summary>
		private VisibilityMode CurrentVisibilityMode => Application.Current.Dispatcher.Invoke(() => SuggestionsDataContext.CurrentVisibilityMode);
		internal HorizontalAlignment HotkeyButtonsPosition { get; set; }

		public bool IsEmpty => SuggestionsListView.Items.IsEmpty;
		public SuggestionViewMode CurrentViewMode { get; set; }

		/// <summary>
		/// True as soon as any item lacks a lookup type, which is how grammar items differ from
		/// spelling items.
		/// </summary>
		public bool IsGrammarView =>
			SuggestionsDataContext.SuggestItems.Any(item =>
				!item.LookUpType.HasValue);

		/// <summary>
		/// Starts signaled, so mouse-ups insert normally; only LearnWord_OnPreviewMouseDown resets
		/// it.
		/// </summary>
		private readonly ManualResetEvent _selectionChangedManualResetEvent = new ManualResetEvent(true);

		/// <summary>
		/// Every change to the hotkey settings reruns UpdateHotkeys. DataContext is assigned before
		/// InitializeComponent because OnInitialized calls UpdateHotkeys, which casts DataContext
		/// to the view model.
		/// </summary>
		public SuggestionView(SuggestionsViewModel model, SuggestionViewMode mode, bool aligmentLeft = true)
		{
			_isKeysAtLeft = aligmentLeft;

			model.UserSettings.HotKeysSettings.PropertyChanged +=
				(a, b) =>
				{
					UpdateHotkeys();
				};

			CurrentViewMode = mode;
			model.IsKeysAtLeft = aligmentLeft;
			model.IsKeysAtRight = !aligmentLeft;
			DataContext = model;
			InitializeComponent();

			VerticalAlignment = VerticalAlignment.Stretch;
			HorizontalAlignment = HorizontalAlignment.Stretch;
		}

		/// <summary>
		/// Showing the panel only left-aligns the list; the menu itself becomes visible on the next
		/// UpdateView in the correction or grammar mode.
		/// </summary>
		public void ShowButtonsPanel(bool show = true)
		{
			_showButtonsPanel = show;
			if (!show)
			{
				Menu.Visibility = Visibility.Collapsed;
				SuggestionsListView.HorizontalAlignment = HorizontalAlignment.Stretch;
				return;
			}

			SuggestionsListView.HorizontalAlignment = HorizontalAlignment.Left;
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			UpdateHotkeys();
		}

		public void UpdateHotkeys()
		{
			var dataContext = SuggestionsDataContext;
			dataContext.UpdateHotkeys(CurrentViewMode);
		}

		/// <summary>
		/// The font from settings is applied first, then each mode replaces the foreground with its
		/// own color. Prediction collapses the menu; correction and grammar show it. Modes not
		/// listed keep the settings font color.
		/// </summary>
		public void UpdateView(VisibilityMode mode)
		{
			SuggestionsListView.FontFamily = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.FontFamily;
			SuggestionsListView.FontSize = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.FontSize;
			SuggestionsListView.FontWeight = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.Weight;
			SuggestionsListView.FontStyle = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.Style;
			SuggestionsListView.Foreground =
				new SolidColorBrush(SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.Color);
			SuggestionsListView.Background = new SolidColorBrush(Utilities.MakeColorFromHex("#f7f7f7"));
			Logger.Debug(
				$"UpdateView {mode}");
			switch (mode)
			{
				case VisibilityMode.Correction:
					SuggestionsDataContext.IsKeysAtLeft = _isKeysAtLeft;
					SuggestionsDataContext.IsKeysAtRight = !_isKeysAtLeft;

					SuggestionsListView.Foreground =
						new SolidColorBrush(SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings
							.FontColorCorrection);

					if (_showButtonsPanel)
					{
						Menu.Visibility = Visibility.Visible;
					}

					
					break;
				case VisibilityMode.Prediction:
					SuggestionsDataContext.IsKeysAtLeft = _isKeysAtLeft;
					SuggestionsDataContext.IsKeysAtRight = !_isKeysAtLeft;
					SuggestionsListView.Foreground =
						new SolidColorBrush(SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings
							.FontColorPrediction);

					if (_showButtonsPanel)
					{ 
						Menu.Visibility = Visibility.Collapsed;
					}

					break;
				case VisibilityMode.Gramar:
					SuggestionsListView.Foreground =
						new SolidColorBrush(SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings
							.FontColorCorrection);
					SuggestionsDataContext.IsKeysAtLeft = SuggestionsDataContext.IsKeysAtRight = false;

					if (_showButtonsPanel)
					{
						Menu.Visibility = Visibility.Visible;
					}
					break;
			}
		}
		
		/// <summary>
		/// index is a zero-based row position, so hotkey 1 usually maps to index 0; an index at or
		/// past the item count is ignored. The work runs on the UI thread through Invoker.
		/// </summary>
		public void OnSelectSuggestionHotKeysDownOnce(int index)
		{
			Invoker.InvokeWithCheckAccess(this, () =>
			{
				if (index < SuggestionsListView.Items.Count)
				{
					Logger.Debug($"OnSelectSuggestionHotKeysDownOnce SuggestionView InsertSuggestionIntoDocument");
					var item = (SuggestItem) SuggestionsListView.Items[index];
					SuggestionsDataContext.InsertSuggestionIntoDocument(item);
				}
			});
		}
		
		public void ClearSuggestionsListView()
		{
			SuggestionsListView.Items.Clear();
		}

		/// <summary>
		/// Inserts the clicked suggestion unless a learn-word press has just reset the event.
		/// </summary>
		private void SuggestionsListView_OnPreviewLMouseUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// After a reset, nothing sets the event again in this view, so the wait blocks the
				// UI thread for 200 ms, then re-arms the event and drops this click. Later clicks
				// pass at once.
				if (!_selectionChangedManualResetEvent.WaitOne(200))
				{
					_selectionChangedManualResetEvent.Set();
					return;
				}

				_selectionChangedManualResetEvent.Set();
				// Maps the clicked element to its row container; null for clicks on headers or on
				// empty space.
				var item = SuggestionsListView.ContainerFromElement(e.OriginalSource as DependencyObject);
				Logger.Debug($"Mouse down item == null is {item == null} source = {e.OriginalSource}");
				if (item == null)
				{
					return;
				}

				var suggestion = (SuggestItem) ((DataGridRow) (item)).DataContext;
				SuggestionsDataContext.InsertSuggestionIntoDocument(suggestion, true);
			}
			catch (Exception exception)
			{
				Logger.Error("SuggestionsListView_OnPreviewLMouseUp", exception);
			}
		}

		private void IgnoreWord_OnPreviewMouseDown(object sender, RoutedEventArgs e)
		{
			SuggestionsDataContext.OnFireEvent(SuggestionsDataContext.IgnoreEvent);
		}

		private void LearnWord_OnPreviewMouseDown(object sender, RoutedEventArgs e)
		{
			// Reset so that the mouse-up belonging to this same press is swallowed by
			// SuggestionsListView_OnPreviewLMouseUp.
			_selectionChangedManualResetEvent.Reset();
			SuggestionsDataContext.OnFireEvent(SuggestionsDataContext.LearnWordEvent);
		}

		private void ShowAddToWordlistMenu_OnPreviewMouseDown(object sender, RoutedEventArgs e)
		{
			// Marking the preview event handled stops it from reaching the elements beneath and
			// the bubbling MouseDown.
			e.Handled = true;
			SuggestionsDataContext.OnFireEvent(SuggestionsDataContext.AddReplacementEvent);
		}

		private void Border_PreviewMouseDown(object sender, RoutedEventArgs e)
		{
			SuggestionsDataContext.QuitSpellcheckDocument();
		}

		/// <summary>
		/// The tooltip itself is suppressed; hovering instead selects the row under the pointer,
		/// which raises SelectionChanged and can lead to the word being read aloud.
		/// </summary>
		private void SuggestionsListView_OnToolTipOpening(object sender, ToolTipEventArgs e)
		{
			e.Handled = true;
			var item = SuggestionsListView.ContainerFromElement(e.OriginalSource as DependencyObject);
			if (item == null)
			{
				return;
			}

			var suggestion = (SuggestItem) ((DataGridRow) (item)).DataContext;
			if (suggestion == null)
			{
				return;
			}

			SuggestionsListView.SelectedItem = suggestion;
		}

		public void Update(string propertyName)
		{
			SuggestionsDataContext.Update(propertyName);
		}

		/// <summary>
		/// After this, selecting or hovering rows no longer triggers read-aloud.
		/// </summary>
		public void Unsubscribe()
		{
			SuggestionsListView.SelectionChanged -= SuggestionsListView_OnSelectionChanged;
		}

		/// <summary>
		/// Only the first added item counts, and only if it is a SuggestItem with a non-empty word.
		/// </summary>
		private void SuggestionsListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 0)
			{
				return;
			}

			if (!(e?.AddedItems[0] is SuggestItem))
			{
				return;
			}

			var item = (SuggestItem) e.AddedItems[0];
			if (!string.IsNullOrEmpty(item?.Word))
			{
				// Waits 300 ms on a pool thread; the continuation then calls ReadSuggestion, which
				// marshals back to the UI thread.
				Task.Factory.StartNew(() =>
				{
					Thread.Sleep(300);
				}).ContinueWith(self => ReadSuggestion(item.Word));
			}
		}

		private void ReadSuggestion(string word)
		{
			Invoker.InvokeWithCheckAccess(this, () =>
			{
				// Speech applies only to spelling and prediction lists and only when
				// ReadSuggestionOnHover is enabled.
				if (SuggestionsDataContext.CurrentVisibilityMode == VisibilityMode.Correction ||
				    SuggestionsDataContext.CurrentVisibilityMode == VisibilityMode.Prediction)
				{
					if (SuggestionsDataContext.UserSettings.SpeechSettings.ReadSuggestionOnHover)
					{
						Logger.DebugFormat("word to read from SuggestionsListView_OnSelectionChanged: {0}", word);
						SuggestionsDataContext.Suggestions_READ_Execute(new WordInfo
						{
							Text = word
						});
					}
				}
			});
		}

		/// <summary>
		/// Uses the font from settings plus the grid's own stretch. For example, text measuring 62
		/// device-independent units returns 72 after adding LeftMargin.
		/// </summary>
		public double MeasureTextSize(string text)
		{
			var fontFamily = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.FontFamily;
			var fontStyle = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.Style;
			var fontWeight = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.Weight;
			var fontStretch = SuggestionsListView.FontStretch;
			var emSize = SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.Font.FontSize;

			var formattedText = new FormattedText(text, CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				new Typeface(fontFamily, fontStyle,
					fontWeight, fontStretch), emSize, Brushes.Black);
			return formattedText.Width + LeftMargin;
		}

		/// <summary>
		/// Returns null with the column left unchanged when staticWidth is set, except when the
		/// view is not hosted in a Grid and prediction does not follow the caret. In that case the
		/// width is a third of the work area, e.g. 640 on a 1920-wide screen. Grammar views get a
		/// quarter of the work area inside a Grid (480) or a third when following the caret. The
		/// remaining non-static cases defer to StandardWidthCalculation.
		/// </summary>
		public double? CalculateWidth(bool staticWidth)
		{
			double? newWidth = null;
			if (!SuggestionsDataContext.UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
			{
				if (Parent is Grid)
				{
					if (!staticWidth)
					{
						if (IsGrammarView)
						{
							newWidth = SystemParameters.WorkArea.Width / 4;
						}
						else
						{
							return StandardWidthCalculation();
						}
					}
				}
				else
				{
					newWidth = SystemParameters.WorkArea.Width / 3;
				}
			}
			else if (IsGrammarView && !staticWidth)
			{
				newWidth = SystemParameters.WorkArea.Width / 3;
			}
			else if (!IsGrammarView && !staticWidth)
			{
				return StandardWidthCalculation();
			}

			if (newWidth != null)
			{
				WordColumn.Width = newWidth.Value;
			}

			return newWidth;
		}

		/// <summary>
		/// The column and list are first pinned to 180 and then reset to star width and auto width
		/// before measuring. The numbering width is the hotkey column if visible, else the semantic
		/// column, else 0, plus LeftMargin.
		/// </summary>
		private double? StandardWidthCalculation()
		{
			double? newWidth = null;
			WordColumn.Width = 180;
			SuggestionsListView.Width = 180;

			WordColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
			SuggestionsListView.Width = Double.NaN;
			var suggestionNumeratorWidth = ((HotKeyColumn.Visibility == Visibility.Visible) ? HotKeyColumn.ActualWidth :
				(SemanticColumn.Visibility == Visibility.Visible) ? SemanticColumn.ActualWidth : 0) + LeftMargin;

			// Returns null when the grid is empty or when no word plus the numbering width exceeds
			// MinWidth.
			if (SuggestionsListView.Items.Count > 0)
			{
				// Grammar items (no lookup type) are skipped. Example: with a numbering width of
				// 30 and a word measuring 90, the text length is 120. Since 150 exceeds a MinWidth
				// of 100, the column becomes 120 and 150 is returned.
				foreach (var item in SuggestionsDataContext.SuggestItems)
				{
					if (item.LookUpType != null)
					{
						var textLength = MeasureTextSize(item.Word) + ProgressIndicatorWidth;
						if (textLength + suggestionNumeratorWidth > SuggestionsListView.MinWidth)
						{
							newWidth = newWidth == null ? textLength : Math.Max(textLength, (double) newWidth);
						}
					}
				}

				if (newWidth != null)
				{
					WordColumn.Width = newWidth.Value;
					newWidth += suggestionNumeratorWidth;
				}
			}

			return newWidth;
		}
	}
}
