using System.Windows;

namespace RenviVia
{
    public partial class App : Application
    {
    }
}
