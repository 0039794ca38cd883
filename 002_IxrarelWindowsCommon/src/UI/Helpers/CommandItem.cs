/*
 * Holds a display text together with the command it runs, and optionally an id and an active flag,
 * for binding in item lists. ItemTextBrush picks the text colour from application resources
 * according to IsActive.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class CommandItem
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public string Content { get; set; }
        public ICommand Command { get; set; }

        public SolidColorBrush ItemTextBrush
        {
            get
            {
                // FindResource throws if the key is missing from application resources. An item
                // built without isActive has IsActive false and gets GrayBrush8.
                return (SolidColorBrush)(IsActive ? Application.Current.FindResource("GrayBrush1") : Application.Current.FindResource("GrayBrush8"));
            }
        }

        public CommandItem(string content, ICommand command)
        {
            Content = content;
            Command = command;
        }


        public CommandItem(int id,string content, ICommand command)
        {
            Id = id;
            Content = content;
            Command = command;
        }

        public CommandItem(string content, ICommand command, bool isActive)
        {
            IsActive = isActive;
            Content = content;
            Command = command;
        }
    }
}
