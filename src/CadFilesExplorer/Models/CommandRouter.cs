/*
 * Runs the action the main window asked for on Revit's API thread. The base class hands `Run`
 * whichever window was last posted as the request. Its `pendingAction` string is compared in turn
 * against a series of lookup values, and the first match calls one `RevitCadActions` method with
 * the active document objects. An action that matches none of them does nothing. Any exception is
 * reported through `ApiClient` instead of being thrown back to Revit.
 */
using System;
using Autodesk.Revit.UI;
using CadFilesExplorer.Options;

namespace CadFilesExplorer.Models
{
    /// <summary>
    ///     Interface between the revit api and the UI components.
    /// </summary>
    public class CommandRouter : QueuedExternalHandler<MainWindow>
    {
        /// <summary>
        ///     Called when the revit API is idle
        /// </summary>
        /// <param name="uiApp">UI Application instance of revit</param>
        /// <param name="window">Main window holding the pending action</param>
        public override void Run(UIApplication uiApp, MainWindow window)
        {
            try
            {
                // With no document open this is null, so the next line throws into the catch below
                // and no action runs.
                var uiDoc = uiApp.ActiveUIDocument;
                var doc = uiDoc.Document;
                var application = doc.Application;
                // The action is read once, so every comparison in the chain tests the same value.
                var action = window.pendingAction;
                if (action == Lookup.Strings.bD())
                {
                    RevitCadActions.ShowCadInstance(
                        window,
                        uiDoc,
                        uiApp,
                        doc);
                }
                else if (action == Lookup.Strings.bd())
                {
                    RevitCadActions.DeleteCadElements(Lookup.Strings.BM(), window, doc);
                }
                else if (action == Lookup.Strings.bE())
                {
                    // This branch and the one above call the same method and differ only in the
                    // lookup value passed first.
                    RevitCadActions.DeleteCadElements(Lookup.Strings.Bm(), window, doc);
                }
                else if (action == Lookup.Strings.be())
                {
                    RevitCadActions.LoadCadViews(window, uiApp, application);
                }
                else if (action == Lookup.Strings.bF())
                {
                    RevitCadActions.ShowViewInstance(
                        window,
                        uiDoc,
                        uiApp,
                        doc);
                }
                else if (action == Lookup.Strings.bf())
                {
                    RevitCadActions.ShowViewOnSheet(
                        window,
                        uiDoc,
                        uiApp,
                        doc);
                }
                else if (action == Lookup.Strings.bG())
                {
                    RevitCadActions.ReloadFamilyTree(
                        window,
                        uiDoc,
                        uiApp,
                        doc,
                        application);
                }
                else if (action == Lookup.Strings.bg())
                {
                    // This branch passes `App.ActiveDocument` instead of the `doc` taken from the
                    // active UI document.
                    RevitCadActions.OpenFamilyDocument(
                        window,
                        uiDoc,
                        uiApp,
                        App.ActiveDocument,
                        application);
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps the exception from leaving `Execute`, which Revit invokes
                // when the external event fires.
                ApiClient.ReportException(ex);
            }
        }
    }
}
