/*
 * Help dialog whose hyperlinks hand their URI text to FileUtils.OpenFile instead of navigating
 * inside the window.
 */
using System.Windows;
using System.Windows.Navigation;
using CadFilesExplorer.Options;

namespace Dialogs;

public partial class HelpWindow : Window
{
    public HelpWindow()
    {
        InitializeComponent();
    }

    private void OpenUrl_Click(object sender, RequestNavigateEventArgs e)
    {
        FileUtils.OpenFile(e.Uri.ToString());
    }
}
