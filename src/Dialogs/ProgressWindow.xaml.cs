using System;
using System.Windows;
using System.Windows.Threading;

namespace Dialogs;

public partial class ProgressWindow : Window
{
    public ProgressWindow(string status, string sub, int count)
    {
        InitializeComponent();
        // A Cancel handled after the last item of the previous collection would stop this one.
        CadFilesExplorer.App.CancelRequested = false;
        StatusText.Text = status;
        SubText.Text = sub;
        Bar.Maximum = count;
    }

    public void AdvanceProgress()
    {
        Bar.Value += 1;
        // The collection loop runs on the UI thread, so the window would neither repaint nor see
        // a Cancel click until it ends; an empty call at Background priority lets both through.
        Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        // The loops in App read this flag before each item and reset it when they stop.
        CadFilesExplorer.App.CancelRequested = true;
    }
}
