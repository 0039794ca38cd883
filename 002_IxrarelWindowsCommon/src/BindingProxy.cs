/*
 * Holds one arbitrary object in the Data dependency property; as a Freezable it can be declared as
 * a WPF resource and used as a binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common
{
	public class BindingProxy : Freezable
	{
		protected override Freezable CreateInstanceCore()
		{
			return new BindingProxy();
		}

		public object Data
		{
			get { return (object)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
	}
}
