/*
 * Base class for writing settings panels: sets a resolved WritingViewModel as DataContext, then
 * has the subclass load its XAML.
 */
using System.Windows.Controls;
using Autofac;

namespace Ixrarel.Windows.Common.UI.Settings
{
	public abstract class WritingPanel : UserControl
	{
		protected WritingPanel()
		{
			var viewModel = SettingsWindow.AppComponentContainer.Resolve<WritingViewModel>();
			DataContext = viewModel;

			// This runs before the subclass constructor body, so overrides must not depend on
			// anything that body sets.
			InitializeControl();
		}

		protected abstract void InitializeControl();
	}
}
