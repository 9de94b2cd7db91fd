using System.IO;
using System.Windows;
using CadFilesExplorer;

namespace Dialogs;

public partial class FileOpenWindow : Window
{
    private readonly string serverName;

    public FileOpenWindow(string serverName)
    {
        InitializeComponent();
        this.serverName = serverName;
        NoticeText.Text = "To check the licence, this add-in contacts the licence server " + serverName + ".";
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        // Only an acknowledged notice is recorded; EntryCommand shows it again for any server not
        // listed in this file. App.OnStartup has created the file's folder.
        File.AppendAllLines(App.ExplorerFilePath, new[] { serverName });
        Close();
    }
}
