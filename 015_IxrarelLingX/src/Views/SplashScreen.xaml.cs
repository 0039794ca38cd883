using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Reflection;

namespace Ixrarel.LingX.Views
{
	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window
	{
		public SplashScreen()
		{
			InitializeComponent();
		}
	}

	public class SplashScreenViewModel
	{
		/// <summary>
		/// Textpilot name (name of the product) and Textpilot version number
		/// </summary>
		public string VersionLabelText
		{
			get
			{
				// Reports the version of the executing assembly, which may differ from the version
				// logged at startup.
				return $"{LingDysProductConfig.Instance.ProductName} {Assembly.GetExecutingAssembly().GetName().Version}";
			}
		}
		/// <summary>
		/// Copyright text
		/// </summary>
		public string CopyrightLabelText
		{
			get
			{
				// The end year follows the system clock, so it is recomputed on every read.
				return $"Copyright Ixrarel AS, 2001-{DateTime.Now.Year}";
			}
		}
	}
}
