/*
 * The main window's handlers for the navigation signals of the panes. Every pane made with it
 * raises its signals into these handlers.
 */
namespace LANDETRO.SEP.Installation.UI.Wizard
{
    /// <summary>
    /// Holds the thirteen delegates the main window supplies. A WizardPane keeps one instance and
    /// invokes a delegate with itself as sender and EventArgs.Empty.
    /// </summary>
    public class MainUIHandlers
    {
        /// <summary>
        /// The delegates are stored as given, with no null checks. WizardPane only checks that this
        /// object itself is non-null before invoking, so a null delegate passed here would throw
        /// when the matching Fire method runs.
        /// </summary>
        public MainUIHandlers(ForceNextHandler forceNext, DisableBackHandler disableBack, DisableNextHandler disableNext,
            EnableNextHandler enableNext, EnableBackHandler enableBack, ShowFinishHandler showFinish, HideFinishHandler hideFinish,
            ShowCancelHandler showCancel, HideCancelHandler hideCancel, ShowUninstallHandler showUninstall,
            HideUninstallHandler hideUninstall, ShowRebootHandler showReboot, HideRebootHandler hideReboot)
        {
            ForceNext = forceNext;
            DisableBack = disableBack;
            DisableNext = disableNext;
            EnableNext = enableNext;
            EnableBack = enableBack;
            ShowFinish = showFinish;
            HideFinish = hideFinish;
            ShowCancel = showCancel;
            HideCancel = hideCancel;
            ShowUninstall = showUninstall;
            HideUninstall = hideUninstall;
            ShowReboot = showReboot;
            HideReboot = hideReboot;
        }

        /// <summary>
        /// The setters are private, so the delegates are fixed at construction. A pane cannot swap
        /// them; it can only drop its whole reference through RemoveAllEventHandlers.
        /// </summary>
        public ForceNextHandler ForceNext { get; private set; }
        public DisableBackHandler DisableBack { get; private set; }
        public DisableNextHandler DisableNext { get; private set; }
        public EnableNextHandler EnableNext { get; private set; }
        public EnableBackHandler EnableBack { get; private set; }
        public ShowFinishHandler ShowFinish { get; private set; }
        public HideFinishHandler HideFinish { get; private set; }
        public ShowCancelHandler ShowCancel { get; private set; }
        public HideCancelHandler HideCancel { get; private set; }
        public ShowUninstallHandler ShowUninstall { get; private set; }
        public HideUninstallHandler HideUninstall { get; private set; }
        public ShowRebootHandler ShowReboot { get; private set; }
        public HideRebootHandler HideReboot { get; private set; }
    }
}
