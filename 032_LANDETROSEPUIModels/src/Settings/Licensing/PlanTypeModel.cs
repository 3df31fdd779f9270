/*
 * Nine plan types numbered 0 to 8. The default is MSP (0), while Unknown is 4.
 */
namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    public enum PlanTypeModel
    {
        MSP = 0,
        Evaluation,
        Monthly,
        Yearly,
        Unknown,
        Individual,
        SMB,
        Shared,
        Enterprise
    }
}
