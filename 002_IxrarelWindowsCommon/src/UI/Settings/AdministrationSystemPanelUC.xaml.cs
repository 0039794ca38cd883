/*
 * Concrete administration panel. When the base constructor calls InitializeControl, it builds its
 * XAML. It supplies the clipboard report as caption and value pairs read from its named labels.
 * The report link starts a mailto process, and the calendar link handler does nothing.
 */
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public partial class AdministrationSystemPanelUC : AdministrationSystemPanel
    {
        protected override void InitializeControl()
        {
            InitializeComponent();
        }

        protected override string GetApplicationInformation()
        {
            // Each line joins a caption label with its data label, and section headers get a
            // trailing colon. For example, the version row reads as the caption, a space, then the
            // version value. Any exception while reading the controls returns an empty string
            // instead of a partial report.
            try
            {
                var result = new System.Text.StringBuilder();
                result.AppendLine(InfoSubGridLabelTp.Content + ": ");
                result.AppendLine(TextpilotVersionLabel.Content + " " + TextpilotVersionDataLabel.Content);
                result.AppendLine(UserNameLabel.Content + " " + UserNameDataLabel.Content);
                result.AppendLine(ServerStatusLabel.Content + " " + ServerStatusDataLabel.Content);
                result.AppendLine(InfoSubGridLabelSystem.Content + ": ");
                result.AppendLine(WindowsVersionLabel.Content + " " + WindowsVersionDataLabel.Content);
                result.AppendLine(MicrosoftOfficeVersionLabel.Content + " " + MicrosoftOfficeVersionDataLabel.Content);
                result.AppendLine(ApacheOpenOfficeVersionLabel.Content + " " + ApacheOpenOfficeVersionDataLabel.Content);
                result.AppendLine(LibreOfficeVersionLabel.Content + " " + LibreOfficeVersionDataLabel.Content);
                // The wordlist version is read from a text element's Text, not from a label's
                // Content like the other rows.
                result.AppendLine(LingspellVersionLabel.Content + " " + LingspellVersionDataLabel.Text);
                return result.ToString();
            }
            catch
            {
            }

            return string.Empty;
        }

        private void CoursesCalendarLink_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ReportLink_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var url =
                $"mailto:support@helpdesk.example"
                ;

            // Hands the mailto URL to Process.Start as a new process request.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
        }
    }
}
