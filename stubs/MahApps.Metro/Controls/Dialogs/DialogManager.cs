// Stand-in for MahApps.Metro's dialogs (library not served): a dialog is shown in a small window
// owned by the MetroWindow.
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MetroDialogColorScheme
    {
        Theme,
        Accented,
        Inverted
    }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";

        public string NegativeButtonText { get; set; } = "Cancel";

        public bool AnimateShow { get; set; }

        public bool AnimateHide { get; set; }

        public MetroDialogColorScheme ColorScheme { get; set; }
    }

    public class BaseMetroDialog : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(BaseMetroDialog), new PropertyMetadata(null));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }

    public static class DialogManager
    {
        private static readonly Dictionary<BaseMetroDialog, Window> hosts = new Dictionary<BaseMetroDialog, Window>();

        /// <summary>
        /// Asks for a line of text; the task gives the text, or null when the dialog is cancelled or closed.
        /// </summary>
        public static Task<string> ShowInputAsync(this MetroWindow window, string title, string message, MetroDialogSettings settings = null)
        {
            settings = settings ?? new MetroDialogSettings();
            var result = new TaskCompletionSource<string>();
            var input = new TextBox { Margin = new Thickness(0, 10, 0, 10), MinWidth = 250 };
            var ok = new Button { Content = settings.AffirmativeButtonText, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 5, 0) };
            var cancel = new Button { Content = settings.NegativeButtonText, IsCancel = true, MinWidth = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(input);
            panel.Children.Add(buttons);
            var dialog = new BaseMetroDialog { Title = title, Content = panel };

            ok.Click += (s, e) => { result.TrySetResult(input.Text); HideMetroDialogAsync(window, dialog); };
            cancel.Click += (s, e) => HideMetroDialogAsync(window, dialog);
            ShowMetroDialogAsync(window, dialog, settings);
            hosts[dialog].Closed += (s, e) => result.TrySetResult(null);
            input.Focus();
            return result.Task;
        }

        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            var host = new Window
            {
                Owner = window,
                Title = dialog.Title,
                Content = dialog,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
            if (settings?.ColorScheme == MetroDialogColorScheme.Accented)
                host.SetResourceReference(Control.BackgroundProperty, "AccentColorBrush");
            hosts[dialog] = host;
            host.Closed += (s, e) => hosts.Remove(dialog);
            host.Show();
            return Task.CompletedTask;
        }

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            Window host;
            if (hosts.TryGetValue(dialog, out host))
                host.Close();
            return Task.CompletedTask;
        }
    }
}
