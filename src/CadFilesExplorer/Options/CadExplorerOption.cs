/*
 * Declares thirteen enumeration values, Option0 through Option12, numbered 0 through 12 by
 * default, so Option0 is the enum's default value.
 */
namespace CadFilesExplorer.Options
{
    public enum CadExplorerOption
    {
        Option0,
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
        Option6,
        Option7,
        Option8,
        Option9,
        Option10,
        Option11,
        Option12
    }
}
