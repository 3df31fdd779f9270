/*
 * Selects which antivirus date a value refers to, with NotSet as the zero default.
 */
namespace LANDETRO.SEP.Store.Base
{
    public enum AntivirusDateType
    {
        NotSet = 0,     // value: field has no value
        UpdateDefinition = 1,
        QuickScan = 2,
        FullScan = 3,
        DBUpdateTime = 4
    }
}
