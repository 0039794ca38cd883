using System.Windows;
using System.Windows.Controls;

namespace TX_Text_Control_Words
{
	public partial class InputBoxDialog : Window
	{
		// Declare a field for the boolean property in the InputBoxDialog class.
		private bool _bAllowEmptyString;

		/// <summary>
		/// Private constructor, so the dialog is only created through ShowInputBox.
		/// </summary>
		private InputBoxDialog(string strCaption, string strText)
		{
			// Initialize the contents of the Window.
			this.InitializeComponent();

			this.Title = strCaption;
			// Setting the text here raises TextChanged while empty strings are still disallowed.
			// Non-empty starting text therefore enables OK.
			this.textBoxInput.Text = strText;
		}

		public bool AllowEmptyString
		{
			// Define a GET and SET accessor method for the AllowEmptyString property.
			get { return _bAllowEmptyString; }
			set
			{
				// Set the AllowEmptyString field and enable the Ok button.
				_bAllowEmptyString = value;

				// Setting false does not disable OK. It stays as the last TextChanged or the XAML
				// default left it.
				if (_bAllowEmptyString == true)
					this._buttonOK.IsEnabled = true;
			}
		}

		#region STATIC METHODS
		// Call the showInputBox method with the AllowEmptyString property set to false.
		public static bool ShowInputBox(string strCaption, ref string strInput, Window owner)
		{
			return ShowInputBox(strCaption, ref strInput, owner, false);
		}

		// Call the showInputBox method with the AllowEmptyString property set to the allowEmptyString parameter.
		public static bool ShowInputBox(string strCaption, ref string strInput, Window owner, bool allowEmptyString)
		{
			InputBoxDialog inputBox = new InputBoxDialog(strCaption, strInput);
			// owner must not be null, because it is dereferenced here and used as Owner.
			inputBox.FlowDirection = owner.FlowDirection;

			inputBox.AllowEmptyString = allowEmptyString;
			inputBox.Owner = owner;

			if (inputBox.ShowDialog() == true)
			{
				strInput = inputBox.textBoxInput.Text;
				return true;
			}
			else
			{
				// On cancel, the caller's input is cleared to an empty string rather than left
				// unchanged.
				strInput = "";
				return false;
			}
		}
		#endregion

		private void butonOK_Click(object sender, RoutedEventArgs e)
		{
			// set the dialog result
			this.DialogResult = true;

			// Close the current InputBoxDialog and return control to the calling window.
			this.Close();
		}

		private void textBoxInput_TextChanged(object sender, TextChangedEventArgs e)
		{
			// If empty strings are allowed, the Ok button stays enabled.
			if (this._bAllowEmptyString == true)
				return;

			// Enable or disable the Ok button.
			this._buttonOK.IsEnabled = (textBoxInput.Text.Length > 0) ? true : false;
		}
	}
}
