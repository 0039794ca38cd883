/*
 * Edits the CSS export settings held by a FileHandler, which must be assigned before the window
 * loads. On load, the stylesheet file name and save mode are copied into a text box and one of
 * four radio buttons. OK writes them back, then closes with a true result. The radio buttons
 * enable the file name field only for the two modes that write a separate file.
 */
using System.Windows;

namespace TX_Text_Control_Words
{
	public partial class HTMLOptionsDialog : Window
	{
		public HTMLOptionsDialog()
		{
			this.InitializeComponent();
		}

		#region PROPERTIES
		public FileHandler FileHandler
		{
			get;
			set;
		}
		#endregion

		#region EVENTHANDLERS
		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// The file name is stored even when the text box is disabled.
			this.FileHandler.CSSFileName = this.textBoxStylesheetFile.Text;

			// If none of the first three buttons is checked, the mode falls through to CreateFile.
			if (this.radioButtonNoStylesheet.IsChecked == true)
				this.FileHandler.CSSSaveMode = TXTextControl.CssSaveMode.None;
			else if (this.radioButtonInlineStylesheet.IsChecked == true)
				this.FileHandler.CSSSaveMode = TXTextControl.CssSaveMode.Inline;
			else if (this.radioButtonSaveInSeparateFile.IsChecked == true)
				this.FileHandler.CSSSaveMode = TXTextControl.CssSaveMode.OverwriteFile;
			else
				this.FileHandler.CSSSaveMode = TXTextControl.CssSaveMode.CreateFile;


			// This makes ShowDialog return true to the caller.
			this.DialogResult = true;
			
			this.Close();
		}

		private void radioButtonNoStylesheet_Checked(object sender, RoutedEventArgs e)
		{
			this.EnableFilename(false);
		}

		private void radioButtonInlineStylesheet_Checked(object sender, RoutedEventArgs e)
		{
			this.EnableFilename(false);
		}

		private void radioButtonSaveInSeparateFile_Checked(object sender, RoutedEventArgs e)
		{
			this.EnableFilename(true);
		}

		private void radioButtonDoNotOverwrite_Checked(object sender, RoutedEventArgs e)
		{
			this.EnableFilename(true);
		}

		private void EnableFilename(bool enable)
		{
			// The label and the text box are enabled and disabled together.
			this.labelStylesheetFile.IsEnabled = this.textBoxStylesheetFile.IsEnabled = enable;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.textBoxStylesheetFile.Text = this.FileHandler.CSSFileName;

			// Checking a radio button here fires its Checked handler, which sets the file name
			// field's enabled state. A mode outside these four leaves no button checked, so OK
			// would then save CreateFile.
			switch (this.FileHandler.CSSSaveMode)
			{
				case TXTextControl.CssSaveMode.None:
					this.radioButtonNoStylesheet.IsChecked = true;
					break;
				case TXTextControl.CssSaveMode.Inline:
					this.radioButtonInlineStylesheet.IsChecked = true;
					break;
				case TXTextControl.CssSaveMode.OverwriteFile:
					this.radioButtonSaveInSeparateFile.IsChecked = true;
					break;
				case TXTextControl.CssSaveMode.CreateFile:
					this.radioButtonDoNotOverwrite.IsChecked = true;
					break;
			}
		}
		#endregion
	}
}
