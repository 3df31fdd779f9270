/*
 * Backs the device-selection page, where the user signs in, picks a tenant and selects devices
 * from a filtered list. ConnectMethod runs on a pool thread, authenticates through the helper,
 * loads the tenants and selects the first one. That selection's setter fetches the tenant's
 * devices and rebuilds the filtered view. The helper and this view model share one ControllerData
 * instance, so the credentials, tenant and selections set here are what the helper holds when
 * AddAlraDexCustomTask hands it to the generator. CanNavigate limits selections to twenty unless
 * the user agrees or has skipped.
 */
using LANDETRO.Common.WPF.MVVM;
using TroubleShooter.Core.CustomTasks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows;
using TroubleShooter.OG.Properties;
using System.Linq;

namespace TroubleShooter.UI
{
    public class ControllerViewModel : SimpleViewModelBase, IDataErrorInfo, INotifyPropertyChanged
    {
        AlraDexHelper alraDexHelper;
        ControllerData controllerData;

        /// <summary>
        /// Set only as side effects of EvalUsername and EvalPassword.
        /// </summary>
        bool isUsernameValid;
        bool isPasswordValid;

        bool canConnect = true;
        bool isAuthenticated = false;
        bool selectAll = false;
        string selectAllText = string.Empty;
        string filter = string.Empty;
        ICollectionView devicesView;

        /// <summary>
        /// Both objects hold the same ControllerData, so writes through this view model's
        /// properties reach the helper without copying.
        /// </summary>
        public ControllerViewModel()
        {
            alraDexHelper = new AlraDexHelper();
            controllerData = new ControllerData();
            alraDexHelper.Data = controllerData;
        }

        #region Properties

        public string Password
        {
            get { return controllerData.Password; }
        }

        public string SecurePassword
        {
            get
            {
                return controllerData.Password;
            }
            set
            {
                OnPropertyChanged("SecurePassword");
            }
        }

        public string Username
        {
            get { return controllerData.Username; }
            set { controllerData.Username = value; OnPropertyChanged("Username"); }
        }

        public List<string> Tenants
        {
            get { return controllerData.Tenants; }
            set { controllerData.Tenants = value; OnPropertyChanged("Tenants"); }
        }

        /// <summary>
        /// Setting the index fetches that tenant's devices on a task and then waits on Result, so
        /// the setter blocks its caller until the fetch ends. An exception from the fetch surfaces
        /// here wrapped in an AggregateException.
        /// </summary>
        public int SelectedTenantIndex
        {
            get { return controllerData.SelectedTenantIndex; }

            set
            {
                controllerData.SelectedTenantIndex = value;

                var fetchDevicesTask = Task.Factory.StartNew<List<DeviceStatus>>(() =>
                {
                    return FetchDevices();
                });

                this.Devices = fetchDevicesTask.Result;

                // Each fetch returns a new list, and the default view belongs to that list
                // instance, so the filter has to be attached again every time.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    devicesView = CollectionViewSource.GetDefaultView(this.Devices);
                    // Subscribe to the filter events
                    devicesView.Filter = DeviceFilter;
                }));

                OnPropertyChanged("SelectedTenantIndex");
                OnPropertyChanged("Devices");
                OnPropertyChanged("DevicesView");
            }
        }

        /// <summary>
        /// Raises no change notification itself; the SelectedTenantIndex setter raises Devices and
        /// DevicesView after replacing the list.
        /// </summary>
        public List<DeviceStatus> Devices
        {
            get { return controllerData.Devices; }
            set { controllerData.Devices = value; }
        }

        /// <summary>
        /// Tenants are addressed by name: the string at the selected index becomes the helper's
        /// active tenant before its devices are read.
        /// </summary>
        List<DeviceStatus> FetchDevices()
        {
            var alradexDevicesCollection = new List<DeviceStatus>();

            alraDexHelper.SetActiveTenant(this.Tenants[controllerData.SelectedTenantIndex]);
            alradexDevicesCollection = alraDexHelper.GetDevices();

            return alradexDevicesCollection;
        }
        public System.ComponentModel.ICollectionView DevicesView
        {
            get { return devicesView; }
        }

        public string Filter
        {
            get { return filter; }
            set
            {
                // Refresh runs only on a real change, and devicesView exists only once a tenant
                // has been selected.
                if (value != filter)
                {
                    filter = value;
                    devicesView.Refresh();
                    OnPropertyChanged("Filter");
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring match on the device name. For example, "lab" keeps
        /// "Lab-PC01", and an empty filter keeps every device because IndexOf of an empty string
        /// returns 0.
        /// </summary>
        private bool DeviceFilter(object item)
        {
            return (item as DeviceStatus).Device.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
        #endregion


        #region AlraDexCustomTask

        /// <summary>
        /// The helper instance itself, together with its shared data, becomes the task object. Each
        /// call adds another entry to the generator's list.
        /// </summary>
        public void AddAlraDexCustomTask()
        {
            Core.CustomTask ogTask = new Core.CustomTask()
            {
                AssemblyName = "TroubleShooter.OG.dll",
                AssemblyObject = alraDexHelper,
                Folder = "AlraDex Devices"
            };
            WizardStatics.GENERATOR.ProductModel.CustomTasks.Add(ogTask);
        }

        #endregion


        #region Next Validation

        /// <summary>
        /// Counts selections over the full Devices list, not just the filtered view. With 21
        /// selected the user is asked and a No answer keeps the page, while exactly 20 passes
        /// without asking.
        /// </summary>
        internal bool CanNavigate()
        {
            bool canNavigate = true;
            //if skip was not called, need to validate that selected devices is not more than 20
            if (!this.SkipCalled)
            {
                int numSelected = this.Devices.Count(x => x.IsSelected);
                if (numSelected > 20)
                {
                    if (MessageBox.Show(Resources.Msg_Devices_MaxSelected, "LANDETRO LogCollector", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        canNavigate = false;
                    }
                }
            }
            return canNavigate;
        }

        #endregion


        public bool IsAuthenticated
        {
            get
            {
                return isAuthenticated;
            }
            set
            {
                isAuthenticated = value;
                OnPropertyChanged("IsAuthenticated");
            }
        }

        public AlraDexHelper GetAlraDexHelper()
        {
            return alraDexHelper;
        }


        #region Commands

        public bool CanConnect
        {
            get { return this.canConnect; }
            set { this.canConnect = value; OnPropertyChanged("CanConnect"); }
        }

        public ICommand Connect
        {
            get { return new DelegateCommand<object>(ConnectClicked); }
        }

        /// <summary>
        /// Kicks off task to authenticate and fetch Tenants
        /// </summary>
        /// <param name="sender"></param>
        void ConnectClicked(object sender)
        {
            // Authentication and tenant loading run on a pool thread, off the thread that raised
            // the command.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                ConnectMethod();
            });
        }


        void ConnectMethod()
        {
            // Authenticate overwrites this value, and the catch below sets Error,
            // so only Success leads on to the tenant fetch.
            AUTH_STATUS status = AUTH_STATUS.Fail;

            try
            {
                // Connect stays disabled from here until the finally block below. That block runs
                // whatever the outcome, because the first catch takes every exception.
                CanConnect = false;
                status = alraDexHelper.Authenticate(Username, Password);

                if (status == AUTH_STATUS.Success)
                {
                    IsAuthenticated = true;
                    // A fresh sign-in resets the select-all toggle and its link label.
                    SelectAll = false;
                    SelectAllText = Properties.Resources.LabelSelectAll;
                }
                else if (status == AUTH_STATUS.SuperUserExpected)
                {
                    IsAuthenticated = false;
                    MessageBox.Show(Resources.Msg_Connection_SuperUserExpected, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (status == AUTH_STATUS.Fail)
                {
                    IsAuthenticated = false;
                    MessageBox.Show(Resources.Msg_Connection_Fail, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (status == AUTH_STATUS.Error)
                {
                    IsAuthenticated = false;
                    MessageBox.Show(Resources.Msg_Connection_Error, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                this.IsAuthenticated = false;
                status = AUTH_STATUS.Error;
                MessageBox.Show(Resources.Msg_Connection_Error, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Error);
            }


            //If Auth success, fetch tenants
            try
            {
                if (status == AUTH_STATUS.Success)
                {
                    Tenants = alraDexHelper.GetTenants();

                    //Default selection = first tenant
                    if (Tenants.Count > 0)
                    {
                        this.SelectedTenantIndex = 0; //needed to trigger filtering method => this.FetchDevices();
                    }
                    else
                    {
                        MessageBox.Show(Resources.Msg_Tenants, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                    Tenants = new List<string>();
            }
            catch (Exception ex)
            {
                // Failures from the tenant call, or from the device fetch started by selecting
                // index 0, both end here and leave an empty tenant list.
                Tenants = new List<string>();
                MessageBox.Show(string.Format(Resources.Msg_Tenants_Error, ex.Message), "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                CanConnect = true;
            }
        }

        public ICommand Skip
        {
            get { return new DelegateCommand<object>(SkipMethod); }
        }

        /// <summary>
        /// Only Yes skips; No and Cancel leave the page as it is. SkipCalled is set before Next so
        /// that the device-count check in CanNavigate is passed over, and nothing here resets it.
        /// </summary>
        void SkipMethod(object sender)
        {
            string msg = Resources.Msg_SkippingController_AgentLogCollectionWarning_Part1 +
                                         System.Environment.NewLine + Resources.Msg_SkippingController_AgentLogCollectionWarning_Part2 ;
            string title = Resources.Msg_SkippingController_AgentLogCollectionTitle;

            if (MessageBox.Show(msg, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                SkipCalled = true;
                WizardStatics.MAINREGION_VM.Next();
            }
        }

        internal bool SkipCalled { get; set; }

        public bool SelectAll
        {
            get { return this.selectAll; }
            set { this.selectAll = value; OnPropertyChanged("SelectAll"); }
        }

        public string SelectAllText
        {
            get { return this.selectAllText; }
            set { this.selectAllText = value; OnPropertyChanged("SelectAllText"); }
        }

        public ICommand SelectAllLink
        {
            get { return new DelegateCommand<object>(SelectAllLinkMethod); }
        }

        /// <summary>
        /// Flips the flag, applies it to the devices in view, then swaps the link label between the
        /// Clear All and Select All resources.
        /// </summary>
        void SelectAllLinkMethod(object sender)
        {
            try
            {
                //Toggle flag
                SelectAll = !SelectAll;

                SelectAllDevices(SelectAll);

                //Toggle Link text
                if (selectAll)
                {
                    SelectAllText = selectAllText = Properties.Resources.LabelClearAll;
                    OnPropertyChanged("SelectAllText");
                }
                else
                {
                    SelectAllText = selectAllText = Properties.Resources.LabelSelectAll;
                    OnPropertyChanged("SelectAllText");
                }
            }
            catch { }
        }

        /// <summary>
        /// Walks the view, so only devices that pass the current filter change. If filter "lab"
        /// matches 5 of 30 devices, only those 5 are set. Refresh then re-evaluates the view.
        /// </summary>
        void SelectAllDevices(bool isSelected)
        {
            foreach (var device in devicesView)
            {
                ((DeviceStatus)device).IsSelected = isSelected;
            }

            devicesView.Refresh();
        }
        #endregion


        #region IDataErrorInfo Members

        //This is used to activate/deactivate Next button 
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// WPF asks once per bound property. Only Username and Password are checked, and any other
        /// name reports no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty;

                switch (columnName)
                {
                    case "Username":
                        error = EvalUsername();
                        break;
                    case "Password":
                        error = EvalPassword();
                        break;
                }
                return error;
            }
        }

        /// <summary>
        /// Besides returning the message, records validity in isUsernameValid, which IsErrorLogged
        /// reads.
        /// </summary>
        private string EvalUsername()
        {
            string error = string.Empty;
            isUsernameValid = true;
            if (string.IsNullOrEmpty(Username))
            {
                error = Resources.Required_Username;
                isUsernameValid = false;
            }

            return error;
        }

        private string EvalPassword()
        {
            string error = string.Empty;
            isPasswordValid = true;
            if (string.IsNullOrEmpty(Password))
            {
                error = Resources.Required_Password;
                isPasswordValid = false;
            }

            return error;
        }

        #endregion


        /// <summary>
        /// Reflects the last validation only. Both flags start false, so this stays true until both
        /// fields have been evaluated as non-empty.
        /// </summary>
        public bool IsErrorLogged
        {
            get
            {
                if (isUsernameValid && isPasswordValid)
                {
                    return false;       //no error
                }
                else
                    return true;        //there is an error
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed on another thread cannot leave
            // a null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
