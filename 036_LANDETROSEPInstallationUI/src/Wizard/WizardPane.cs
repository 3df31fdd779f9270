/*
 * Declares a separate delegate type for each navigation signal a wizard pane can raise: enabling
 * or disabling Next and Back, forcing Next, and showing or hiding the Uninstall, Cancel, Finish
 * and Reboot controls.
 */
using System;
using System.Windows;
using WixWPF;
using LANDETRO.SEP.Installation.UI.Helpers;

namespace LANDETRO.SEP.Installation.UI.Wizard
{
    /// <summary>
    /// All of them share the standard sender and EventArgs signature, so one handler method can
    /// serve several of them.
    /// </summary>
    public delegate void EnableNextHandler(object sender, EventArgs e);
    public delegate void DisableNextHandler(object sender, EventArgs e);
    public delegate void EnableBackHandler(object sender, EventArgs e);
    public delegate void DisableBackHandler(object sender, EventArgs e);
    public delegate void ForceNextHandler(object sender, EventArgs e);
    public delegate void ShowUninstallHandler(object sender, EventArgs e);
    public delegate void HideUninstallHandler(object sender, EventArgs e);
    public delegate void HideCancelHandler(object sender, EventArgs e);
    public delegate void ShowCancelHandler(object sender, EventArgs e);
    public delegate void HideFinishHandler(object sender, EventArgs e);
    public delegate void ShowFinishHandler(object sender, EventArgs e);
    public delegate void HideRebootHandler(object sender, EventArgs e);
    public delegate void ShowRebootHandler(object sender, EventArgs e);
}
