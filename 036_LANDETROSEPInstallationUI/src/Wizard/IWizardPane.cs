/*
 * Contract for wizard panes: an initialise step, a bool-returning NextAction and a Locked flag.
 */
namespace LANDETRO.SEP.Installation.UI.Wizard
{
    public interface IWizardPane
    {
        void InitialiseWizardPane();
        bool NextAction();
        bool Locked { get; set; }
    }
}
