// Stand-in for the outside analytics component (Google Analytics 4 client, not served): events are
// traced, not sent; the on/off state lives in the product's user settings ini.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Jalnetro.Components.WindowsAPI;

namespace Jalnetro.Components.GoogleAnalytics4
{
	public class Event
	{
		public Event(string name, string category, string action)
		{
			Name = name;
			Params = new Dictionary<string, string> { { "category", category }, { "action", action } };
		}

		public Event(string name, string category, string action, string paramName, string paramValue) : this(name, category, action)
		{
			AddProperty(paramName, paramValue);
		}

		public string Name { get; }
		public Dictionary<string, string> Params { get; }

		public void AddProperty(string name, string value)
		{
			Params[name] = value;
		}
	}

	public class Helper
	{
		private readonly string mProductName;

		public Helper(string productName)
		{
			mProductName = productName;
			var state = State.GetStateFromIniFile(productName);
			IsAnalyticsAvailable = state != State.AnalyticsState.NotLicensee;
			IsEnabled = state == State.AnalyticsState.Enabled;
		}

		public bool IsEnabled { get; set; }
		public bool IsAnalyticsAvailable { get; }
		public CultureInfo ActiveLanguageProfile { get; set; }

		public void PostEvent(string name, string category, string action, Dictionary<string, string> properties = null)
		{
			var ev = new Event(name, category, action);
			if (properties != null)
				foreach (var kvp in properties) ev.AddProperty(kvp.Key, kvp.Value);
			PostEvent(ev);
		}

		public void PostEvent(Event ev)
		{
			if (!IsEnabled || !IsAnalyticsAvailable) return;
			Trace.WriteLine($"GA4 {mProductName} {ActiveLanguageProfile?.Name} {ev.Name}: " + string.Join(", ", ev.Params.Select(p => p.Key + "=" + p.Value)));
		}

		public void PostException(string description, bool fatal)
		{
			PostEvent(new Event("exception", "Error", fatal ? "fatal" : "handled", "description", description));
		}
	}

	/// <summary>
	/// The analytics state of a product: [Analytics] State in %APPDATA%\Talsatec Software\&lt;product&gt;\6\&lt;product&gt;.UserSettings.ini.
	/// </summary>
	public static class State
	{
		public enum AnalyticsState { Undefined, Enabled, Disabled, NotLicensee }

		public static string IniFilePath(string productName)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talsatec Software", productName, "6", productName + ".UserSettings.ini");
		}

		public static AnalyticsState GetStateFromIniFile(string productName)
		{
			AnalyticsState state;
			var value = IniFiles.GetIniValue("Analytics", "State", IniFilePath(productName), "");
			return Enum.TryParse(value, true, out state) ? state : AnalyticsState.Undefined;
		}

		public static void SetStateInIniFile(string productName, AnalyticsState state)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(IniFilePath(productName)));
			IniFiles.SetIniValue("Analytics", "State", IniFilePath(productName), state.ToString());
		}
	}
}
