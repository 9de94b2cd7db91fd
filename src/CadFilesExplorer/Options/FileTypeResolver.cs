/*
 * Decides which CadExplorerOption applies to the add-in from its license state. With no internet
 * it returns at once; otherwise it reads a stored id through ApiClient. Without a stored id it
 * posts a registration request that carries device ids. With one it posts a verification request,
 * then maps the reply text onto an option. A JSON reply is checked for its counters, its license
 * type and a device or lock match, then reported back through ApiClient.UpdateDataOnGithub. In
 * every substring chain the first match wins, so the order of the checks decides the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using CadFilesExplorer.Components;
using Newtonsoft.Json;
using Application = Autodesk.Revit.ApplicationServices.Application;
using IWin32Window = Autodesk.Revit.UI.IWin32Window;

namespace CadFilesExplorer.Options
{
    internal static class FileTypeResolver
    {

        public static CadExplorerOption ResolveFileType(string licenseUrl)
        {
            // Runs before any file read or request, so an offline machine always gets Option10.
            if (!ApiClient.IsInternetAvailable())
            {
                return CadExplorerOption.Option10;
            }

            var assignedMachineId  = ApiClient.ReadLicenseUrlFromFile(licenseUrl);

            // Both the FileNotFound sentinel and null count as "no stored id" and take the
            // registration branch.
            if (assignedMachineId == ApiClient.FileNotFound || assignedMachineId == null)
            {
                var mid = ApiClient.GetGithubToken();
                // The device ids are joined with a separator from Lookup.Strings and encoded
                // before sending; MatchesRequiredTokens later splits such text on single spaces.
                var userAgent = string.Join(Lookup.Strings.a(), SystemInfo.GetAllIds());
                var uri = Uri.EscapeUriString(Lookup.Strings.dk());
                var content = new Newtonsoft.Json.Linq.JObject
                {
                    [Lookup.Strings.cn()] = App.AddinName,
                    [Lookup.Strings.Cy()] = ApiClient.EncodeValue(mid),
                    [Lookup.Strings.ca()] = ApiClient.EncodeValue(userAgent)
                };

                // The dynamic result is converted to ServiceResponse at runtime, so a result that
                // cannot convert throws there rather than at compile time.
                dynamic result =
                    ApiClient.FetchDataFromPostRequest(uri, content);

                ServiceResponse response = result;
                string license_message = response.Message;

                // Substring checks run in order and the first hit returns; a message that matches
                // none falls through to Option3.
                if (license_message.Contains(ApiClient.OkMessage))
                {
                    return CadExplorerOption.Option11;
                }

                if (license_message.Contains(Lookup.Strings.dL()))
                {
                    return CadExplorerOption.Option1;
                }

                if (license_message.Contains(Lookup.Strings.dl()))
                {
                    return CadExplorerOption.Option12;
                }

                if (license_message.Contains(Lookup.Strings.dM()))
                {
                    return CadExplorerOption.Option2;
                }

                if (license_message.Contains(Lookup.Strings.dm()))
                {
                    return CadExplorerOption.Option0;
                }

                return CadExplorerOption.Option3;
            }
            else
            {
                var uri = Uri.EscapeUriString(Lookup.Strings.CR());
                var content = new Newtonsoft.Json.Linq.JObject
                {
                    [Lookup.Strings.Cr()] = assignedMachineId,
                    [Lookup.Strings.CS()] = licenseUrl,
                    [Lookup.Strings.Cs()] = App.AddinTaggedName
                };

                dynamic result =
                    ApiClient.FetchDataFromPostRequest(uri, content);

                ServiceResponse response = result;
                string license_message = response.Message;

                // Needs exact equality here, unlike the Contains test in the registration branch.
                // On success it persists the id, sets App state and writes the JSON file before
                // returning Option0, so none of the parsing below runs.
                if (license_message == ApiClient.OkMessage)
                {
                    ApiClient.SaveLicenseToFile(assignedMachineId, Lookup.Strings.dN(), Lookup.Strings.CU());
                    App.IsBusy = true;
                    App.LicenseToken = assignedMachineId;
                    ApiClient.WriteJsonToFile();
                    return CadExplorerOption.Option0;
                }

                string checkResult = license_message;

                // An empty message is handled before the marker checks and JSON parsing, which
                // could not use it.
                if (checkResult.Length == 0)
                {
                    return CadExplorerOption.Option3;
                }

                if (checkResult.Contains(Lookup.Strings.Cv()))
                {
                    return CadExplorerOption.Option6;
                }

                if (checkResult.Contains(Lookup.Strings.CW()))
                {
                    return CadExplorerOption.Option4;
                }

                if (checkResult.Contains(Lookup.Strings.Cu()))
                {
                    return CadExplorerOption.Option3;
                }

                // Whatever text remains must be a JSON object with string values; Parse or
                // ToObject throw otherwise, and each dictionary lookup below throws
                // KeyNotFoundException if its key is absent.
                var parsedLicense = Newtonsoft.Json.Linq.JObject.Parse(checkResult);
                var licenseDict = parsedLicense.ToObject<Dictionary<string, string>>();

                var licenseType = licenseDict[Lookup.Strings.CY()];
                var expire = int.Parse(licenseDict[Lookup.Strings.CX()]);
                var task = int.Parse(licenseDict[Lookup.Strings.Cx()]);
                // Keeps this default unless the license type is the cb() one, and it is passed on
                // to UpdateDataOnGithub either way.
                var lockedValue = Lookup.Strings.Bl();
                var valid = !licenseDict[Lookup.Strings.Cs()].ToLower().Contains(Lookup.Strings.CZ());

                // With expire 30 and task 30 the block is entered; only the two listed license
                // types return here, and other types continue to the checks below.
                if (task >= expire)
                {
                    if (licenseType == Lookup.Strings.cb())
                    {
                        return CadExplorerOption.Option7;
                    }

                    if (valid && licenseType == Lookup.Strings.Cz())
                    {
                        return CadExplorerOption.Option8;
                    }
                }

                if (licenseType == Lookup.Strings.cb())
                {
                   lockedValue= licenseDict[Lookup.Strings.Cy()];
                    if (lockedValue == null)
                    {
                        return CadExplorerOption.Option3;
                    }

                    // A stored value that differs from the current token is still accepted when,
                    // lowercased, it equals the same cc() marker that MatchesRequiredTokens treats
                    // as matching anything.
                    if (lockedValue != ApiClient.GetGithubToken())
                    {
                        if (lockedValue.ToLower() != Lookup.Strings.cc())
                        {
                            return CadExplorerOption.Option5;
                        }
                    }
                }
                else if (licenseType == Lookup.Strings.Cz())
                {
                    var presentbyText = licenseDict[Lookup.Strings.ca()];
                    if (presentbyText == null)
                    {
                        return CadExplorerOption.Option3;
                    }

                    if (!MatchesRequiredTokens(presentbyText))
                    {
                        return CadExplorerOption.Option9;
                    }
                }

                // Reached only after every check passed; the update's success flag chooses between
                // Option0 and Option12.
                var flag = ApiClient.UpdateDataOnGithub(false, assignedMachineId, licenseType, lockedValue, task);
                return flag ? CadExplorerOption.Option0 : CadExplorerOption.Option12;
            }
        }

        /// <summary>
        /// Accepts license text when it equals the cc() marker in lowercase, or when at least 60%
        /// of this machine's ids appear among its space-separated items. Intersect removes
        /// duplicates, so each id counts once. With 5 local ids, 3 shared gives 0.6 and passes; 2
        /// shared gives 0.4 and fails. A failure also stores the joined local ids in
        /// App.PendingName.
        /// </summary>
        static public bool MatchesRequiredTokens(string presentText)
        {
            if(presentText.ToLower() == Lookup.Strings.cc())
            {
                return true;
            }
            List<string> licItems = presentText.Split(' ').ToList();
            var currentDeviceInfo = SystemInfo.GetAllIds();
            List<string> commonMaterials = licItems.Intersect(currentDeviceInfo).ToList();
            if (Convert.ToDouble(commonMaterials.Count) / currentDeviceInfo.Count < 0.6)
            {
                App.PendingName = String.Join(Lookup.Strings.a(), currentDeviceInfo);
                return false;

            }
            return true;
        }
    }
}
