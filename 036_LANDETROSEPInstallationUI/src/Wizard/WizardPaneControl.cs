/*
 * Base of the wizard panes: a user control with a view model (its data context) whose Next and
 * Back captions the main window shows. A pane raises its navigation signals through Fire* into the
 * main window's handlers; RemoveAllEventHandlers detaches it when it is taken off the wizard.
 */
using System;
using System.Windows.Controls;
using LANDETRO.SEP.Installation.UI.ViewModels;

namespace LANDETRO.SEP.Installation.UI.Wizard
{
    public class WizardPane : UserControl
    {
        private MainUIHandlers handlers;
        /// <summary>
        /// The view model. Every pane starts with a plain one, which its constructor and
        /// InitialiseWizardPane read or replace; it is not the data context until Model is set, so a
        /// pane without its own view model binds the window's InstallerInfo.
        /// </summary>
        internal BaseViewModel _model = new BaseViewModel();

        public WizardPane(MainUIHandlers mainUIHandlers)
        {
            handlers = mainUIHandlers;
        }

        /// <summary>
        /// The pane's view model, also its data context.
        /// </summary>
        public BaseViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                DataContext = value;
            }
        }

        public string NextButtonText
        {
            get { return _model == null ? "Next" : _model.NextText; }
        }

        public string BackButtonText
        {
            get { return _model == null ? "Back" : _model.BackText; }
        }

        public void RemoveAllEventHandlers()
        {
            handlers = null;
        }

        protected void FireForceNext()
        {
            if (handlers != null) handlers.ForceNext(this, EventArgs.Empty);
        }

        protected void FireDisableBack()
        {
            if (handlers != null) handlers.DisableBack(this, EventArgs.Empty);
        }

        protected void FireDisableNext()
        {
            if (handlers != null) handlers.DisableNext(this, EventArgs.Empty);
        }

        protected void FireEnableNext()
        {
            if (handlers != null) handlers.EnableNext(this, EventArgs.Empty);
        }

        protected void FireEnableBack()
        {
            if (handlers != null) handlers.EnableBack(this, EventArgs.Empty);
        }

        protected void FireShowFinish()
        {
            if (handlers != null) handlers.ShowFinish(this, EventArgs.Empty);
        }

        protected void FireShowCancel()
        {
            if (handlers != null) handlers.ShowCancel(this, EventArgs.Empty);
        }

        protected void FireShowReboot()
        {
            if (handlers != null) handlers.ShowReboot(this, EventArgs.Empty);
        }
    }
}
