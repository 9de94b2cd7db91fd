/*
 * Revit external command that checks a cached key against the running Revit version, may show one
 * of several modal windows, and then opens the explorer. It stores the UI application in App,
 * fetches App.LicenseKey once, and fails with a task dialog on a mismatch. While App.IsBusy is
 * false, it resolves a CadExplorerOption from the key, which can end the command early through
 * CadSubmitWindow or UploadWindow, and it may show FileOpenWindow for an unlisted server name. It
 * then sets App.IsBusy and calls App.ShowExplorer, and any exception is reported and returns
 * Failed.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Management;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using CadFilesExplorer.Models;
using CadFilesExplorer.Options;
using Dialogs;

namespace CadFilesExplorer
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class EntryCommand : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string messages, ElementSet elements)
        {
            try
            {
                var uiApp = commandData.Application;
                App.UiApplication = uiApp;
                var doc = uiApp.ActiveUIDocument.Document;
                var revitApp = uiApp.Application;
                var mainWindow = uiApp.MainWindowHandle;

                // The key is fetched only while null, so later runs reuse the cached value.
                if (App.LicenseKey == null)
                    App.LicenseKey = ApiClient.GetMinAPIVersion();

                // Only the version number is trimmed; any inequality stops the command before any
                // window opens.
                if (App.LicenseKey != revitApp.VersionNumber.Trim())
                {
                    TaskDialog.Show(Lookup.Strings.BG(), Lookup.Strings.Bg());
                    return Result.Failed;
                }

                var eventHook = new DocumentEventHook();
                var router = new CommandRouter();

                // This block and the next are skipped while App.IsBusy is true, and this method
                // sets it at the end.
                if (!App.IsBusy)
                {
                    var doesAPIhasLicense = FileTypeResolver.ResolveFileType(App.LicenseKey);
                    if (doesAPIhasLicense == CadExplorerOption.Option1)
                    { 
                        var AccountName = new CadSubmitWindow(uiApp, eventHook, router);
                        ApiClient.ShowModal(AccountName, mainWindow, true);
                        return Result.Succeeded;
                    }
                    else if (doesAPIhasLicense != default(CadExplorerOption))
                    {
                        var okToContinue = new UploadWindow(uiApp, eventHook, router, doesAPIhasLicense);
                        ApiClient.ShowModal(okToContinue, mainWindow, true);
                        return Result.Failed;
                    }
                }

                if (!App.IsBusy)
                {
                    var serverName = ApiClient.GetServerName();

                    // A null server name skips this check; otherwise the window shows when the
                    // file is missing or no whole line equals the name.
                    if (serverName != null && (!File.Exists(App.ExplorerFilePath) || !new List<String>(File.ReadLines(App.ExplorerFilePath)).Contains(serverName)))
                    {
                        var accessRequest = new FileOpenWindow(serverName);
                        ApiClient.ShowModal(accessRequest, mainWindow, true);
                    }
                }

                App.IsBusy = true;
                App.ShowExplorer(uiApp, eventHook, router);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                ApiClient.ShowExceptionMessage(ex);
                return Result.Failed;
            }
        }
    }
}
