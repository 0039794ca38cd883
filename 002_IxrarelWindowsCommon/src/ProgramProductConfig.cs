/*
 * Supplies the default product settings through virtual properties that a subclass can override.
 * These cover storage folders and file names, product and variant names, client and licensing
 * scope identifiers, and the built-in behaviour rules. It also decides whether the user holds a
 * main product variant (the plus or school variant), checking either a list of claims or a claims
 * manager.
 */
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Ixrarel.Windows.Common
{
	public class ProgramProductConfig : IIxrarelProductConfig
	{
		/// <summary>
		/// Filled once in the constructor from PlusVariant and SchoolVariant. Since those are
		/// virtual, a subclass's overrides are the values that end up here, even though the call
		/// happens in the base constructor.
		/// </summary>
		protected List<string> _mainProductsVariantNames;

		public ProgramProductConfig()
		{
			_mainProductsVariantNames = new List<string>{
                PlusVariant,
                SchoolVariant
            };
		}
        public virtual bool IsDebug => true;

		public virtual string SettingsPath => @"Textpilot\Settings";

		public virtual string BehaviourRulesFileName => "behaviourRules.xml";

		/// <summary>
		/// Builds a new list on every get, so a caller that edits the result does not affect later
		/// reads. Each rule takes a flag, a number and a mode, then an optional process name and an
		/// optional window class name. The first entry names neither.
		/// </summary>
		public virtual List<BehaviourRule> DefaultBehaviourRules => new List<BehaviourRule>
		{
			new BehaviourRule(true, 0, DocumentSupportMode.Deactivted){Description = "Deactivated in all apps by default"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "Textpilot"){Description = "Deactivated in its own process by default"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "Lingx" ){Description = "Deactivated in its own process by default"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "DEVENV"){Description = "Deactivated in Visual studio (to simplify debugging)"},
			new BehaviourRule(true, 0, DocumentSupportMode.Deactivted, "PaintDotNet"){Description = "Deactivated in Paint.NET (without possibility to activate)"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "Idle" ){Description = "Deactivated in idle (the process which is active after e.g. modal messagebox))"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "explorer", "TaskListThumbnailWnd" ){Description = "Deactivated preview window in Task List"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "explorer", "Shell_InputSwitchTopLevelWindow" ){Description = "Deactivated switch keyboard window"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, "explorer", "DirectUIHWND" ){Description = "Deactivated switch keyboard window"},
			new BehaviourRule(true, 0, DocumentSupportMode.Auto, @"explorer", "Shell_TrayWnd" ){Description = "Deactivated switch keyboard window"},
			new BehaviourRule(true, 1, DocumentSupportMode.Deactivted,@"explorer" ){Description = "Deactivated in explorer by default"},

			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"WINWORD","_WwG" ){Description = "Microsoft Word"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"OUTLOOK","_WwG" ){Description = "Microsoft Outlook"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"POWERPNT","mdiClass" ){Description = "Microsoft Powerpoint 2010"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"POWERPNT","paneClassDC" ){Description = "Microsoft Powerpoint 2013"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"Wordpad","richedit" ){Description = "Wordpad"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"Wordpad","WordPadClass" ){Description = "Wordpad"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"Wordpad","RICHEDIT50W" ){Description = "Wordpad"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"notepad","edit" ){Description = "Notepad"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"notepad","Notepad" ){Description = "Notepad"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"Skype", "TChatRichEdit"){Description = "Skype message edit field"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"soffice.bin","SALFRAME"){Description = "OpenOffice"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap,@"chrome"){Description = "Activated in Chrome by default"},
			new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap, "onenoteim", "Windows.UI.Core.CoreWindow"){Description = "Activated in OneNote by default"}
		};

		public virtual string CommonDataFolder => "Textpilot3";

		/// <summary>
		/// The folder name is written here directly rather than read from CommonDataFolder, so
		/// overriding one does not change the other. Both data folder paths end with a backslash,
		/// so file names can be appended directly.
		/// </summary>
		public virtual string CommonApplicationDataFolder => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Textpilot3\";

		public virtual string ApplicationDataFolder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Textpilot\";

		public virtual string ProductName => "Textpilot";

		public virtual string PlusVariant => "TEXTPILOTPLUSS";

		public virtual string SchoolVariant => "TEXTPILOTSKOLE";

		public virtual string ImageSource => @"/Resources/TPLogo.png";

		public virtual string ReleaseNotesFileName => "Textpilot.ReleaseNotes.txt";

		public virtual string NorwegianPackVariant => "TEXTPILOTNORSKSPRKPAKKE";

		public virtual string EnglishPackVariant => "TEXTPILOTENGELSKSPRKPAKKE";
        public virtual string GermanPackVariant => "TEXTPILOTTYSKSPRKPAKKE";
        public virtual string SpanishPackVariant => "TEXTPILOTSPANSKSPRKPAKKE";
        public virtual string FrenchPackVariant => "TEXTPILOTFRANSKSPRKPAKKE";

        public virtual string UserSettingsFileName => "UserSettings.conf";

        public virtual string ClientId => "textpilot";

        /// <summary>
        /// True when any main variant name appears as a substring of the value of any claim of type
        /// ixrarel.productvariant. For example, the value TEXTPILOTPLUSS_X matches the plus
        /// variant. Both the type and the value comparisons are case-sensitive.
        /// </summary>
        public bool HasMainProductVariantInClaims(IEnumerable<Claim> claims)
        {
            return _mainProductsVariantNames.Any(n => claims.Any(c => c.Type.Equals("ixrarel.productvariant") && c.Value.Contains(n)));
        }

        public bool HasMainProductVariantInClaims(Authorization.Client.IClaimsManager claimsManager)
        {
            // The same check, but how the claim value is matched is left to the claims manager's
            // HasClaim.
            return _mainProductsVariantNames.Any(n => claimsManager.HasClaim("ixrarel.productvariant", n));
        }

        /// <summary>
        /// Always false here; a subclass can override it.
        /// </summary>
        public virtual bool ShouldExitStartupWizardAfterActivation(Authorization.Client.IClaimsManager claimsManager)
        {
            return false;
        }

        public virtual string LicensingScopeConstant => "textpilot_1";

        [Obsolete("WA-755 applications use same color scheme from now. Do not use this.")]
        public virtual string ThemeAccentColorName => "Blue";
    }
}
