using System;
using Autodesk.Revit.UI;
using CadFilesExplorer.Options;

namespace CadFilesExplorer.Models
{
    /// <summary>
    ///     The class which hooks the handlers for document changes,
    ///     view activation and document closing
    /// </summary>
    public class DocumentEventHook : QueuedExternalHandler<string>
    {
        /// <summary>
        ///     Called when the revit API is idle
        /// </summary>
        /// <param name="uiApp">UI Application instance of revit</param>
        /// <param name="opType">The type of operations that is to be performed</param>
        public override void Run(UIApplication uiApp, string opType)
        {
            // Any failure, including a null active document when no project is open, is reported
            // instead of being thrown back into Revit.
            try
            {
                var uiDoc = uiApp.ActiveUIDocument;
                var doc = uiDoc.Document;
                // Handlers are only attached for this one request string; any other value does
                // nothing. Each open of the window posts it, so the handlers are removed first and
                // stay subscribed once.
                if (opType == Lookup.Strings.L())
                {
                    uiApp.Application.DocumentChanged -= App.OnDocumentChanged;
                    uiApp.Application.DocumentClosing -= App.OnDocumentClosing;
                    uiApp.ViewActivated -= App.OnViewActivated;
                    uiApp.Application.DocumentChanged += App.OnDocumentChanged;
                    uiApp.Application.DocumentClosing += App.OnDocumentClosing;
                    uiApp.ViewActivated += App.OnViewActivated;
                }
            }
            catch (Exception ex)
            {
                ApiClient.ReportException(ex);
            }
        }
    }
}
