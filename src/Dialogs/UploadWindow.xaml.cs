using System.Windows;
using Autodesk.Revit.UI;
using CadFilesExplorer.Models;
using CadFilesExplorer.Options;

namespace Dialogs;

public partial class UploadWindow : Window
{
    // Only the option is used: the window explains why the explorer does not open, it does not
    // act on the document or the router.
    public UploadWindow(UIApplication uiApp, DocumentEventHook eventHook, CommandRouter router, CadExplorerOption option)
    {
        InitializeComponent();
        MessageText.Text = Describe(option);
    }

    /// <summary>
    /// Maps each refusal option to the text the user reads. An option with no case here falls to
    /// the default and tells the user the licence is valid, so a new option needs its own case.
    /// </summary>
    private static string Describe(CadExplorerOption option)
    {
        return option switch
        {
            CadExplorerOption.Option1 => "This machine needs to be registered before the explorer can open.",
            CadExplorerOption.Option2 => "The licence service refused the registration of this machine.",
            CadExplorerOption.Option3 => "The licence could not be verified.",
            CadExplorerOption.Option4 => "No licence was found for this machine.",
            CadExplorerOption.Option5 => "The licence is locked to another machine.",
            CadExplorerOption.Option6 => "The licence has been revoked.",
            CadExplorerOption.Option7 => "The trial period has ended.",
            CadExplorerOption.Option8 => "The subscription has ended.",
            CadExplorerOption.Option9 => "The hardware of this machine has changed since it was registered.",
            CadExplorerOption.Option10 => "The licence service cannot be reached. Check the internet connection and try again.",
            CadExplorerOption.Option11 => "The registration was received and is awaiting activation.",
            CadExplorerOption.Option12 => "The licence service could not record the licence yet; the registration is pending.",
            // Option0 means licensed; EntryCommand never shows this window for it.
            _ => "The licence is valid."
        };
    }

    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        // OK only closes the window; no DialogResult is set.
        Close();
    }
}
