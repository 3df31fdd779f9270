/*
 * One wizard step: a page type name to instantiate and an event code, where a negative code means
 * none.
 */
namespace TroubleShooter.UI
{
    public class WizardPage
    {
        public string PageType { get; set; }
        public int Event { get; set; }
        public WizardPage()
        {
        }
    }
}
