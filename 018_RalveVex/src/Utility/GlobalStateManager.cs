/*
 * A single shared DependencyObject that exposes two bindable bool properties, IsSvensk and
 * UsePrediction; Instance creates it on first access, and the constructor copies UsePrediction
 * from the engine, or sets false when no engine exists.
 */
using Talsatec;
using System;
using System.Windows;

namespace RalveVex.Utility
{
	public class GlobalStateManager: DependencyObject
	{
		private static GlobalStateManager instance;
		public static GlobalStateManager Instance
		{
			get
			{
				// Creation happens on first read, so the engine's prediction setting is copied
				// only once; later changes must be set on UsePrediction directly.
				if (instance == null)
				{
					instance = new GlobalStateManager();
				}
				return instance;
			}
		}

		private GlobalStateManager()
		{
			try
			{
				if (App.Engine == null) // This happens on 64 bit version if no admin rights to write files.
				{
					UsePrediction = false;
				}
				else
				{
					UsePrediction = App.Engine.UsePrediction;
				}
			}
			catch (Exception Ex)
			{
				ErrorHandlerCommon.LogError(Ex);
			}
		}

		public static readonly DependencyProperty IsSvenskProperty =
				DependencyProperty.Register("IsSvensk", typeof(bool), typeof(GlobalStateManager));

		public bool IsSvensk
		{
			get { return (bool)GetValue(IsSvenskProperty); }
			set { SetValue(IsSvenskProperty, value); }
		}

		public static readonly DependencyProperty UsePredictionProperty =
				DependencyProperty.Register("UsePrediction", typeof(bool), typeof(GlobalStateManager));

		public bool UsePrediction
		{
			get { return (bool)GetValue(UsePredictionProperty); }
			set { this.SetValue(UsePredictionProperty, value); }
		}
	}
}
