using System.Windows;
using Autodesk.Revit.UI;
using CadFilesExplorer;
using CadFilesExplorer.Models;
using CadFilesExplorer.Options;
using Newtonsoft.Json.Linq;

namespace Dialogs;

public partial class CadSubmitWindow : Window
{
    private readonly DocumentEventHook eventHook;
    private readonly CommandRouter router;

    // uiApp is not kept: EntryCommand has already stored it in App.UiApplication, which
    // App.OpenExplorer uses.
    public CadSubmitWindow(UIApplication uiApp, DocumentEventHook eventHook, CommandRouter router)
    {
        InitializeComponent();
        this.eventHook = eventHook;
        this.router = router;
    }

    private void Submit_Click(object sender, RoutedEventArgs e)
    {
        string name = NameBox.Text.Trim();
        if (name.Length == 0)
        {
            AnswerText.Text = "Enter a name or an e-mail address.";
            return;
        }

        // The machine id is read once: it is sent, saved and handed to the explorer, and all
        // three must be the same value.
        string token = ApiClient.GetGithubToken();
        var content = new JObject
        {
            [Lookup.Strings.cn()] = App.AddinName,
            [Lookup.Strings.Cy()] = ApiClient.EncodeValue(token),
            // The ids go under the same key as FileTypeResolver's registration, which the
            // subscription check reads back; the name has a key of its own.
            [Lookup.Strings.ca()] = ApiClient.EncodeValue(string.Join(Lookup.Strings.a(), SystemInfo.GetAllIds())),
            ["name"] = ApiClient.EncodeValue(name)
        };
        ServiceResponse response = ApiClient.FetchDataFromPostRequest(Lookup.Strings.dk(), content);

        // Only the service's exact OK registers the machine; any other reply is shown as it came,
        // so the user sees why the registration was not accepted.
        if (response.Message == ApiClient.OkMessage)
        {
            ApiClient.SaveLicenseToFile(token, Lookup.Strings.dN(), Lookup.Strings.CU());
            Close();
            App.OpenExplorer(token, eventHook, router);
        }
        else
        {
            AnswerText.Text = string.IsNullOrEmpty(response.Message) ? "No answer from the licence service." : response.Message;
        }
    }
}
