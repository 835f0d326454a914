using System.Windows;

namespace ZalnoNo;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
