/*
 * Maps short strings to icon URIs. GetImportUri maps a three-character type code, and
 * GetLinkStatusUri maps a visibility label from ImportInstanceInfo. Both start from the same
 * default URI and replace it on the first exact, case-sensitive match, so unmatched input,
 * including null, keeps the default.
 */
using System;
using System.Linq;

namespace CadFilesExplorer.Options
{
    class LinkUriMapper
    {
        public static Uri GetImportUri(string typeCode)
        {
            Uri uri = new Uri(Lookup.Strings.DH());

            if (typeCode == Lookup.Strings.BX())
            {
                uri = new Uri(Lookup.Strings.Dj());
            }
            else if (typeCode == Lookup.Strings.Dh())
            {
                uri = new Uri(Lookup.Strings.DK());
            }
            else if (typeCode == Lookup.Strings.DI())
            {
                uri = new Uri(Lookup.Strings.Dk());
            }
            else if (typeCode == Lookup.Strings.Di())
            {
                uri = new Uri(Lookup.Strings.DL());
            }
            else if (typeCode == Lookup.Strings.DJ())
            {
                uri = new Uri(Lookup.Strings.Dl());
            }

            return uri;

        }


        public static Uri GetLinkStatusUri(string status)
        {
            Uri uri = new Uri(Lookup.Strings.DH());
            // These are the labels ImportInstanceInfo assigns to Visibility, so a new label there
            // needs a branch here to get its own icon.
            if (status == Lookup.Strings.De())
            {
                uri = new Uri(Lookup.Strings.DM());
            }
            else if (status == Lookup.Strings.DF())
            {
                uri = new Uri(Lookup.Strings.Dm());
            }
            else if (status == Lookup.Strings.DG())
            {
                uri = new Uri(Lookup.Strings.DN());
            }
            else if (status == Lookup.Strings.Dg())
            {
                uri = new Uri(Lookup.Strings.Dn());
            }

            return uri;

        }
    }
}
