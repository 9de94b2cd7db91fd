using System.Runtime.CompilerServices;
using System.Text;

namespace Lookup
{
    /// <summary>
    /// The add-in's fixed texts, each read by name from the embedded ResourceStrings table, so
    /// call sites stay short and every value lives in Resources/ResourceStrings.resx.
    /// </summary>
    public static class Strings
    {
        // Ribbon button and help.
        public static string Tab() => Get();
        /// <summary>
        /// Like every member of this class, this reads the resource named after itself through Get.
        /// Renaming a member, even only its case, needs its .resx entry renamed to match.
        /// </summary>
        public static string SettingsName() => Get();
        public static string ToolTip() => Get();
        public static string ClassName() => Get();
        public static string Image() => Get();
        public static string ImageAddInSmall() => Get();
        public static string LongDescription() => Get();

        // Messages shown to the user.
        public static string BG() => Get();
        /// <summary>
        /// Reads _Bg, while BG above reads _B_G, so the two never share a key though they differ
        /// only by case.
        /// </summary>
        public static string Bg() => Get();
        public static string BH() => Get();
        public static string ErrorSystem() => Get();
        public static string ErrorSystemRecommendation() => Get();
        public static string CheckUpdateInstances() => Get();
        public static string CheckUpdateTypes() => Get();
        public static string CheckUpdateScreen() => Get();
        public static string CheckUpdateNoScreen() => Get();

        // Requests posted to the external-event handlers.
        public static string FilterHint() => Get();
        public static string L() => Get();
        public static string bD() => Get();
        public static string bd() => Get();
        public static string bE() => Get();
        public static string be() => Get();
        public static string bF() => Get();
        public static string bf() => Get();
        public static string bG() => Get();
        public static string bg() => Get();
        public static string BM() => Get();
        public static string Bm() => Get();

        // Property names raised by the models.
        public static string CD() => Get();
        public static string cV() => Get();
        public static string dn() => Get();
        public static string dO() => Get();
        /// <summary>
        /// The @ only escapes the keyword in C#. The member name passed to Get, and so the key, is
        /// "do".
        /// </summary>
        public static string @do() => Get();
        public static string dP() => Get();
        public static string dp() => Get();

        // Icons (pack URIs of images in this assembly).
        public static string DH() => Get();
        public static string Dj() => Get();
        public static string DK() => Get();
        public static string Dk() => Get();
        public static string DL() => Get();
        public static string Dl() => Get();
        public static string DM() => Get();
        public static string Dm() => Get();
        public static string DN() => Get();
        public static string Dn() => Get();

        // CAD type codes and row labels.
        public static string BX() => Get();
        public static string Dh() => Get();
        public static string DI() => Get();
        public static string Di() => Get();
        public static string DJ() => Get();
        public static string Dd() => Get();
        public static string DD() => Get();
        public static string De() => Get();
        public static string DF() => Get();
        public static string Df() => Get();
        public static string DG() => Get();
        public static string Dg() => Get();
        public static string Bj() => Get();
        public static string DE() => Get();

        // Hardware ids (WMI classes and properties).
        public static string Bl() => Get();
        public static string cc() => Get();
        public static string a() => Get();
        public static string ct() => Get();
        public static string cw() => Get();
        public static string cz() => Get();
        public static string Db() => Get();
        public static string DC() => Get();
        public static string cU() => Get();
        public static string cu() => Get();
        public static string cv() => Get();
        public static string cW() => Get();
        public static string cX() => Get();
        public static string cx() => Get();
        public static string cY() => Get();
        public static string cy() => Get();
        public static string cZ() => Get();
        public static string DA() => Get();
        public static string Da() => Get();
        public static string DB() => Get();
        public static string Dc() => Get();

        // Data files.
        public static string DataFolder() => Get();
        public static string CacheFolder() => Get();
        public static string ViewerFolder() => Get();
        public static string ExplorerFolder() => Get();
        public static string FileNameSeparator() => Get();
        public static string FileExtension() => Get();
        public static string NameTrimText() => Get();
        public static string NameSeparator() => Get();

        // Licence service protocol.
        public static string dk() => Get();
        public static string CR() => Get();
        public static string cn() => Get();
        public static string Cy() => Get();
        public static string ca() => Get();
        public static string Cr() => Get();
        public static string CS() => Get();
        public static string Cs() => Get();
        public static string dL() => Get();
        public static string dl() => Get();
        public static string dM() => Get();
        public static string dm() => Get();
        public static string Cv() => Get();
        public static string CW() => Get();
        public static string Cu() => Get();
        public static string CY() => Get();
        public static string CX() => Get();
        public static string Cx() => Get();
        public static string CZ() => Get();
        public static string cb() => Get();
        public static string Cz() => Get();
        public static string dN() => Get();
        public static string CU() => Get();

        // Transaction names that change imports or views (OnDocumentChanged refreshes on them).
        public static string ImportProperty01() => Get();
        public static string ImportProperty02() => Get();
        public static string ImportProperty03() => Get();
        public static string ImportProperty04() => Get();
        public static string ImportProperty05() => Get();
        public static string ImportProperty06() => Get();
        public static string ImportProperty07() => Get();
        public static string ImportProperty08() => Get();
        public static string ImportProperty09() => Get();
        public static string ImportProperty10() => Get();
        public static string ImportProperty11() => Get();
        public static string ImportProperty12() => Get();
        public static string ImportProperty13() => Get();
        public static string ViewProperty01() => Get();
        public static string ViewProperty02() => Get();
        public static string ViewProperty03() => Get();
        public static string ViewProperty04() => Get();
        public static string ViewProperty05() => Get();
        public static string ViewProperty06() => Get();
        public static string ViewProperty07() => Get();
        public static string ViewProperty08() => Get();
        public static string ViewProperty09() => Get();
        public static string ViewProperty10() => Get();
        public static string ViewProperty11() => Get();
        public static string ViewProperty12() => Get();
        public static string ViewProperty13() => Get();
        public static string ViewParameter01() => Get();
        public static string ViewParameter02() => Get();
        public static string ViewParameter03() => Get();
        public static string ViewParameter04() => Get();
        public static string ViewParameter05() => Get();
        public static string ViewParameter06() => Get();
        public static string ViewParameter07() => Get();
        public static string ViewParameter08() => Get();
        public static string ViewParameter09() => Get();
        public static string ViewParameter10() => Get();
        public static string ViewParameter11() => Get();
        public static string ViewParameter12() => Get();
        public static string ViewParameter13() => Get();
        public static string ViewParameter14() => Get();
        public static string ViewParameter15() => Get();
        public static string ViewParameter16() => Get();
        public static string ViewParameter17() => Get();
        public static string ViewParameter18() => Get();
        public static string ViewParameter19() => Get();
        public static string ViewParameter20() => Get();
        public static string ViewParameter21() => Get();
        public static string ViewParameter22() => Get();
        public static string ViewParameter23() => Get();
        public static string ViewParameter24() => Get();
        public static string ViewParameter25() => Get();
        public static string ViewParameter26() => Get();
        public static string ViewParameter27() => Get();
        public static string ViewParameter28() => Get();
        public static string ViewParameter29() => Get();
        public static string ViewParameter30() => Get();
        public static string ViewParameter31() => Get();
        public static string ViewParameter32() => Get();
        public static string ViewParameter33() => Get();
        public static string ViewParameter34() => Get();
        public static string ViewParameter35() => Get();
        public static string ViewParameter36() => Get();
        public static string ViewParameter37() => Get();
        public static string ViewParameter38() => Get();
        public static string ViewParameter39() => Get();
        public static string ViewSetting01() => Get();
        public static string ViewSetting02() => Get();
        public static string ViewSetting03() => Get();
        public static string ViewSetting04() => Get();
        public static string ViewSetting05() => Get();
        public static string ViewSetting06() => Get();
        public static string ViewSetting07() => Get();
        public static string ViewSetting08() => Get();
        public static string ViewSetting09() => Get();
        public static string ViewSetting10() => Get();
        public static string ViewSetting11() => Get();
        public static string ViewSetting12() => Get();
        public static string ViewSetting13() => Get();

        /// <summary>
        /// Looks up the calling member's value. Resource names are matched case-insensitively
        /// (and ResXResourceWriter refuses two names that differ only by case), while several
        /// members differ only by case (bD and bd, BG and Bg). So the key is the member's name with
        /// an underscore before every capital letter: bD is "b_D", bd stays "bd", BG is "_B_G".
        /// </summary>
        private static string Get([CallerMemberName] string name = null)
        {
            // name comes from the compiler when the caller passes nothing; an explicit null fails
            // at name.Length. Twice its length fits the worst case of every letter being a
            // capital: BG (2 chars) becomes _B_G (4), so the builder never grows.
            StringBuilder key = new StringBuilder(name.Length * 2);
            foreach (char c in name)
            {
                // char.IsUpper is true for capitals beyond ASCII as well, so those get an
                // underscore too. Digits, underscores and lower-case letters are copied as they
                // are.
                if (char.IsUpper(c))
                {
                    key.Append('_');
                }
                key.Append(c);
            }
            // GetString gives null rather than throwing when no entry has the key. A member whose
            // key is missing from the .resx therefore returns null to its caller instead of
            // failing here.
            return Resources.ResourceStrings.ResourceManager.GetString(key.ToString(), Resources.ResourceStrings.Culture);
        }
    }
}
