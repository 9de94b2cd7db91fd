/*
 * Produces five machine identifier strings, each the SHA-256 hex of WMI property values read from
 * classes named by lookup strings. Each getter stores its result in a static property on App and
 * returns that stored value whenever it is not null, so WMI is queried again only while the value
 * is null. Any exception leaves the default identifier, which is stored as well. GetAllIds calls
 * all five getters and returns their results in a fixed order.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Cryptography;



namespace CadFilesExplorer.Options
{
    public static class SystemInfo
    {
        /// <summary>
        /// Used whenever reading or hashing throws. It is cached like a real result, so a failed
        /// read is not retried.
        /// </summary>
        private static string DefaultId = Lookup.Strings.cc();
        public static string GetBiosId()
        {
            // Cached in App.LargeImageUrl.
            if (CadFilesExplorer.App.LargeImageUrl != null) return CadFilesExplorer.App.LargeImageUrl;
            string result = DefaultId;

            try
            {
                // Fallback chain: when the first property gives the not-found value from
                // GetWmiProperty, the code tries the second, then the third, then the fourth
                // property. The fifth property is appended only when the first two were both
                // missing.
                string raw = GetWmiProperty(Lookup.Strings.ct(), Lookup.Strings.cU());

                if (raw == Lookup.Strings.Bl())
                {
                    raw = GetWmiProperty(Lookup.Strings.ct(), Lookup.Strings.cu());
                    if (raw == Lookup.Strings.Bl())
                    {
                        raw = GetWmiProperty(Lookup.Strings.ct(), Lookup.Strings.cV());
                        if (raw == Lookup.Strings.Bl())
                        {
                            raw = GetWmiProperty(Lookup.Strings.ct(), Lookup.Strings.cv());
                        }
                        raw += GetWmiProperty(Lookup.Strings.ct(), Lookup.Strings.cW());
                    }
                }

                // The raw string is hashed even if it is only the not-found value. The identifier
                // is always 64 hex characters, since SHA-256 yields 32 bytes.
                result = raw.xbe750f8fdf4d8c1d();
            }
            catch (Exception ex) { }

            CadFilesExplorer.App.LargeImageUrl = result;

            return result;
        }


        public static string GetProcessorId()
        {
            // Cached in App.ReportText.
            if (CadFilesExplorer.App.ReportText != null) return CadFilesExplorer.App.ReportText;
            string result = DefaultId;

            try
            {
                //Get the CPU serial number

                string raw = GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cv())
                                        + GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cX())
                                        + GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cx())
                                        + GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cY())
                                        + GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cy())
                                        + GetWmiProperty(Lookup.Strings.cw(), Lookup.Strings.cZ());

                result = raw.xbe750f8fdf4d8c1d();
            }
            catch (Exception ex) { }

            CadFilesExplorer.App.ReportText = result;

            return result;


        }

        public static string GetBaseboardId()
        {
            // Cached in App.SmallImageUrl. Four properties of one class are concatenated below.
            if (CadFilesExplorer.App.SmallImageUrl != null) return CadFilesExplorer.App.SmallImageUrl;
            string result = DefaultId;

            try
            {

                string raw = GetWmiProperty(Lookup.Strings.cz(), Lookup.Strings.DA())
                                        + GetWmiProperty(Lookup.Strings.cz(), Lookup.Strings.cv())
                                        + GetWmiProperty(Lookup.Strings.cz(), Lookup.Strings.Da())
                                        + GetWmiProperty(Lookup.Strings.cz(), Lookup.Strings.DB());

                result = raw.xbe750f8fdf4d8c1d();
            }
            catch (Exception ex) { }

            CadFilesExplorer.App.SmallImageUrl = result;

            return result;


        }

        public static string GetDiskDriveId()
        {
            // Cached in App.ReportTitle. Four properties of one class are concatenated below.
            if (CadFilesExplorer.App.ReportTitle != null) return CadFilesExplorer.App.ReportTitle;
            string result = DefaultId;

            try
            {

                string raw = GetWmiProperty(Lookup.Strings.Db(), Lookup.Strings.DA())
                                        + GetWmiProperty(Lookup.Strings.Db(), Lookup.Strings.cv())
                                        + GetWmiProperty(Lookup.Strings.Db(), Lookup.Strings.cV())
                                        + GetWmiProperty(Lookup.Strings.Db(), Lookup.Strings.cY());

                result = raw.xbe750f8fdf4d8c1d();
            }
            catch (Exception ex) { }

            CadFilesExplorer.App.ReportTitle = result;

            return result;


        }

        public static string GetNetworkId()
        {
            // Cached in App.HelpUrl. Two properties of one class are concatenated below.
            if (CadFilesExplorer.App.HelpUrl != null) return CadFilesExplorer.App.HelpUrl;
            string result = DefaultId; ;

            try
            {
                string raw = GetWmiProperty(Lookup.Strings.DC(), Lookup.Strings.Dc())
                                        + GetWmiProperty(Lookup.Strings.DC(), Lookup.Strings.cV());

                result = raw.xbe750f8fdf4d8c1d();
            }
            catch (Exception ex) { }

            CadFilesExplorer.App.HelpUrl = result;

            return result;


        }

        public static List<string> GetAllIds()
        {
            string processorId = SystemInfo.GetProcessorId();            

            string diskDriveId = SystemInfo.GetDiskDriveId();

            string biosId = SystemInfo.GetBiosId();
            string baseboardId = SystemInfo.GetBaseboardId();
            string networkId = SystemInfo.GetNetworkId();

            // The order is processor, disk drive, BIOS, baseboard, network, and callers that index
            // the list depend on it.
            return new List<string>() { processorId, diskDriveId, biosId, baseboardId, networkId };

        }


        /// <summary>
        /// Returns the first non-null value of the property across all instances of the class, as a
        /// string. Instances whose property lookup throws are skipped, and if no instance has a
        /// value the not-found lookup string is returned. Exceptions from creating the class or
        /// enumerating its instances propagate, and each getter's catch turns them into the default
        /// id.
        /// </summary>
        private static string GetWmiProperty(string className, string propertyName)
        {
            string result = Lookup.Strings.Bl();


            ManagementClass managementClass = new ManagementClass(className);

            ManagementObjectCollection instances = managementClass.GetInstances();
            foreach (ManagementObject instance in instances)
            {
                try
                {
                    object value = instance[propertyName];
                    if (value != null)
                    {
                        return value.ToString();
                    }
                }
                catch
                {
                    continue;
                }
                

            }




            return result;



        }
    }
}
