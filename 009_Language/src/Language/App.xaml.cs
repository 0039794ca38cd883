using System.Windows;

namespace Language
{
    public partial class App : Application
    {
    }
}
