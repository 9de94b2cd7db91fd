using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.UI;
using CadFilesExplorer.Models;
using Newtonsoft.Json.Linq;

namespace CadFilesExplorer.Options
{
    /// <summary>
    /// Talks to the licence service, keeps the licence file and shows windows and errors for the
    /// rest of the add-in. No static field touches App, WPF or WMI, so the class loads without
    /// them; members that need App read it in their bodies.
    /// </summary>
    public static class ApiClient
    {
        /// <summary>
        /// The only reply of the service that counts as success.
        /// </summary>
        public const string OkMessage = "OK";

        /// <summary>
        /// Returned by ReadLicenseUrlFromFile when there is no licence file; a phrase, so it is
        /// not mistaken for an id the service assigned.
        /// </summary>
        public const string FileNotFound = "no licence file";

        // The host version this build is compiled against; the licence is kept per version.
        private const string TargetVersion = "2025";

        // Field names of the licence file, and the request key naming the event, which the
        // protocol's keys do not cover.
        private const string IdField = "id";
        private const string StatusField = "status";
        private const string SourceField = "source";
        private const string TokenField = "token";
        private const string CheckedField = "checked";
        private const string EventKey = "event";

        // Ten seconds bounds every service call, so a stalled service cannot freeze the host.
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// The host version this build targets; it also keys the licence file.
        /// </summary>
        public static string GetLicenseKey()
        {
            return TargetVersion;
        }

        /// <summary>
        /// The host version the command requires; the same as the licence key.
        /// </summary>
        public static string GetMinAPIVersion()
        {
            return TargetVersion;
        }

        /// <summary>
        /// The token stored by StoreLicenseToken, or null when there is none.
        /// </summary>
        public static string GetLicenseToken(string key)
        {
            return (string)ReadLicenseFile(key)?[TokenField];
        }

        /// <summary>
        /// The id the service assigned to this licence, FileNotFound when no licence file exists
        /// and null when the file holds no id yet.
        /// </summary>
        public static string ReadLicenseUrlFromFile(string key)
        {
            JObject license = ReadLicenseFile(key);
            return license == null ? FileNotFound : (string)license[IdField];
        }

        /// <summary>
        /// Records the id the service confirmed, with its status and the call that confirmed it.
        /// </summary>
        public static void SaveLicenseToFile(string id, string status, string source)
        {
            WriteLicenseFile(new JObject
            {
                [IdField] = id,
                [StatusField] = status,
                [SourceField] = source
            });
        }

        public static void StoreLicenseToken(string token)
        {
            WriteLicenseFile(new JObject { [TokenField] = token });
        }

        /// <summary>
        /// Records the time of the last successful licence check.
        /// </summary>
        public static void WriteJsonToFile()
        {
            WriteLicenseFile(new JObject { [CheckedField] = DateTime.UtcNow.ToString("o") });
        }

        public static bool IsConnectedToInternet()
        {
            return IsInternetAvailable();
        }

        /// <summary>
        /// True when the licence service answers at all, a refusal included: only reaching it
        /// matters here. The short timeout keeps the host's start quick when offline.
        /// </summary>
        public static bool IsInternetAvailable()
        {
            try
            {
                var address = new Uri(Lookup.Strings.dk()).GetLeftPart(UriPartial.Authority);
                using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(3)))
                using (var request = new HttpRequestMessage(HttpMethod.Get, address))
                using (Http.Send(request, cancel.Token))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the JSON content and returns the reply's text and status. A failed call returns
        /// an empty text: an error message could hold a word that the callers read as a reply
        /// marker.
        /// </summary>
        internal static ServiceResponse FetchDataFromPostRequest(string uri, JObject content)
        {
            try
            {
                using (var body = new StringContent(content.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json"))
                using (var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = body })
                using (HttpResponseMessage response = Http.Send(request))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    return new ServiceResponse(reader.ReadToEnd(), response.StatusCode);
                }
            }
            catch (Exception)
            {
                return new ServiceResponse(string.Empty, HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Tells the service that a session of this licence opens or closes.
        /// </summary>
        public static bool RegisterSession(string token, bool closing)
        {
            return PostCheck(new JObject
            {
                [Lookup.Strings.Cr()] = token,
                [EventKey] = closing ? "close" : "open"
            });
        }

        /// <summary>
        /// Tells the service that the explorer was opened under the current token.
        /// </summary>
        public static bool LogAppLoad()
        {
            return PostCheck(new JObject
            {
                [Lookup.Strings.Cr()] = App.LicenseToken,
                [EventKey] = "load"
            });
        }

        /// <summary>
        /// Reports a use of a checked licence (or its release) with the type, the machine it is
        /// locked to and the count of uses the service gave.
        /// </summary>
        public static bool UpdateDataOnGithub(bool release, string id, string type, string locked, int task)
        {
            return PostCheck(new JObject
            {
                [Lookup.Strings.Cr()] = id,
                [Lookup.Strings.CY()] = type,
                [Lookup.Strings.Cy()] = locked,
                [Lookup.Strings.Cx()] = task,
                [EventKey] = release ? "release" : "use"
            });
        }

        /// <summary>
        /// The licence service's host name, or null when its address is not valid.
        /// </summary>
        public static string GetServerName()
        {
            return Uri.TryCreate(Lookup.Strings.dk(), UriKind.Absolute, out Uri address) ? address.Host : null;
        }

        /// <summary>
        /// This machine's id: the hash of all its hardware ids.
        /// </summary>
        public static string GetGithubToken()
        {
            return string.Join(Lookup.Strings.a(), SystemInfo.GetAllIds()).xbe750f8fdf4d8c1d();
        }

        public static string EncodeValue(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Shows the window owned by the host's window; centerOnOwner opens it over that window.
        /// </summary>
        public static void ShowOwnedWindow(Window window, IntPtr ownerHandle, bool centerOnOwner)
        {
            SetOwner(window, ownerHandle, centerOnOwner);
            window.Show();
        }

        /// <summary>
        /// As ShowOwnedWindow, but blocks the host's window until this one closes.
        /// </summary>
        public static void ShowModal(Window window, IntPtr ownerHandle, bool centerOnOwner)
        {
            SetOwner(window, ownerHandle, centerOnOwner);
            window.ShowDialog();
        }

        /// <summary>
        /// Logs the error in the local data folder, then shows it. Logging failures are ignored
        /// because this runs inside catch blocks and must not throw.
        /// </summary>
        public static void ReportException(Exception ex)
        {
            try
            {
                Directory.CreateDirectory(App.LocalDataRoot);
                File.AppendAllText(Path.Combine(App.LocalDataRoot, "errors.log"),
                    DateTime.Now.ToString("o") + " " + ex.ToString().Replace(Environment.NewLine, " | ") + Environment.NewLine);
            }
            catch (Exception)
            {
            }

            ShowExceptionMessage(ex);
        }

        public static void ShowExceptionMessage(Exception ex)
        {
            TaskDialog.Show(Lookup.Strings.SettingsName(), ex.Message);
        }

        /// <summary>
        /// Deletes the files under folder last written more than days ago. Files still in use
        /// are skipped and go on a later run.
        /// </summary>
        public static void DeleteTempFiles(string folder, int days)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            DateTime limit = DateTime.UtcNow.AddDays(-days);
            foreach (string file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
            {
                try
                {
                    if (File.GetLastWriteTimeUtc(file) < limit)
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// True when any item of names is in list.
        /// </summary>
        public static bool ContainsAny(List<string> names, List<string> list)
        {
            return names.Any(list.Contains);
        }

        /// <summary>
        /// Posts to the check address with the edition, so the service knows which add-in and
        /// host version the event is for; true only on its exact OK.
        /// </summary>
        private static bool PostCheck(JObject content)
        {
            content[Lookup.Strings.Cs()] = App.AddinTaggedName;
            return FetchDataFromPostRequest(Lookup.Strings.CR(), content).Message == OkMessage;
        }

        /// <summary>
        /// A zero handle has no owner to set (OwnerWindow asserts on it), so the window then opens
        /// unowned.
        /// </summary>
        private static void SetOwner(Window window, IntPtr ownerHandle, bool centerOnOwner)
        {
            if (ownerHandle == IntPtr.Zero)
            {
                return;
            }

            new WindowInteropHelper(window).Owner = new OwnerWindow(ownerHandle).Handle;
            if (centerOnOwner)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// The licence file of a host version, computed here because App's folders are not set
        /// yet when App's static fields ask for the token.
        /// </summary>
        private static string LicenseFilePath(string key)
        {
            string folder = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Lookup.Strings.DataFolder());
            return Path.Combine(folder, "licence-" + key + ".json");
        }

        /// <summary>
        /// The licence file's fields, or null when it is missing or unreadable: App's static
        /// initializers read it, and a throw there would stop the add-in from loading.
        /// </summary>
        private static JObject ReadLicenseFile(string key)
        {
            try
            {
                string path = LicenseFilePath(key);
                return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Merges the fields into this version's licence file, keeping the ones not given.
        /// </summary>
        private static void WriteLicenseFile(JObject fields)
        {
            string key = GetLicenseKey();
            JObject license = ReadLicenseFile(key) ?? new JObject();
            license.Merge(fields);
            string path = LicenseFilePath(key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, license.ToString());
        }
    }
}
