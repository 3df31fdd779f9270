/*
 * Holds the ordered list of page entries that the wizard walks through by index.
 */
using System.Collections.Generic;

namespace TroubleShooter.UI
{
    public class WizardUIModel
    {
        public List<WizardPage> WizardFlow { get; set; }
        public WizardUIModel()
        {
        }
    }
}
