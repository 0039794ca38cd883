namespace Ixrarel.Windows.Common.UI.Settings
{
	/// <summary>
	/// Interaction logic for WritingPanelUC.xaml
	/// </summary>
	public partial class WritingPanelUC : WritingPanel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WritingPanelUC"/> class. 
		/// </summary>
		public WritingPanelUC()
		{
		}

		/// <summary>
		/// Loading the markup here instead of in the constructor lets it run after the base class
		/// has set the DataContext.
		/// </summary>
		protected override void InitializeControl()
		{
			InitializeComponent();
		}
	}
}
