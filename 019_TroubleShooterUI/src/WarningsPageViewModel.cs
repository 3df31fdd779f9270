/*
 * Gathers the non-empty messages left by every kind of collection step in the shared product model
 * and shows them as one block of text, one message per line. The text is built only once, in the
 * constructor, so it reflects the model as it stood when the page was created. If no message was
 * collected, a localized "no warnings" text is shown instead.
 */
using System;
using System.Text;
using LANDETRO.Common.WPF.MVVM;

namespace TroubleShooter.UI
{
    /// <summary>
    /// Warnings Page View Model
    /// </summary>
    public class WarningsPageViewModel : SimpleViewModelBase
    {
        /// <summary>
        /// Backing field for MessageDisplay; GenerateMessage writes it first without a change
        /// notification.
        /// </summary>
        private string messageDisplay = string.Empty;

        /// <summary>
        /// The collected warning messages
        /// </summary>
        private StringBuilder MessageAggregation
        {
            get;
            set;
        }

        /// <summary>
        /// The warning text to display
        /// </summary>
        public string MessageDisplay
        {
            get { return this.messageDisplay; }
            set
            {
                this.messageDisplay = value;
                OnPropertyChanged("MessageDisplay");
            }
        }

        #region | Constructor |

        /// <summary>
        /// Warnings Page View Model Default Constructor.
        /// </summary>
        public WarningsPageViewModel()
        {
            GenerateMessage();
        }

        #endregion

        private void GenerateMessage()
        {
            // A new builder on each call means a message is never appended twice.
            MessageAggregation = new StringBuilder();
            // Messages are appended in a fixed order: actions, event logs, external processes,
            // file copies, then custom tasks.
            try
            {
                // Check Separate Actions
                for (int i = 0; i < WizardStatics.GENERATOR.ProductModel.Actions.Count; i++)
                {
                    AddToMessage(WizardStatics.GENERATOR.ProductModel.Actions[i].Message);
                }
                // Check Event Logs
                for (int x = 0; x < WizardStatics.GENERATOR.ProductModel.EventLogs.Count; x++)
                {
                    AddToMessage(WizardStatics.GENERATOR.ProductModel.EventLogs[x].Message);
                }
                // Check External Processes
                for (int i = 0; i < WizardStatics.GENERATOR.ProductModel.ExternalProcesses.Count; i++)
                {
                    AddToMessage(WizardStatics.GENERATOR.ProductModel.ExternalProcesses[i].Message);
                }
                // Check File Copy Processes
                for (int i = 0; i < WizardStatics.GENERATOR.ProductModel.FileCopyProcesses.Count; i++)
                {
                    AddToMessage(WizardStatics.GENERATOR.ProductModel.FileCopyProcesses[i].Message);
                }
                // Check Custom Tasks
                for (int i = 0; i < WizardStatics.GENERATOR.ProductModel.CustomTasks.Count; i++)
                {
                    AddToMessage(WizardStatics.GENERATOR.ProductModel.CustomTasks[i].Message);
                }
            }
            catch { }
            // Set MessageDispay to FinalResult;
            this.messageDisplay = MessageAggregation.ToString();

            // Whitespace-only text counts as empty here. This text is set through the property, so
            // the change is announced to the view.
            if (string.IsNullOrWhiteSpace(this.messageDisplay))
                this.MessageDisplay = Properties.Resources.Msg_NoWarnings;
        }

        #region | Helpers |

        /// <summary>
        /// Skips null and empty messages and follows each kept message with a newline. For example,
        /// messages "A" and "B" give "A\r\nB\r\n".
        /// </summary>
        private void AddToMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                MessageAggregation.Append(message);
                MessageAggregation.Append(Environment.NewLine);
            }
        }

        #endregion
    }
}
