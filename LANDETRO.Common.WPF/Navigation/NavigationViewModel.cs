namespace LANDETRO.Common.WPF.Navigation
{
    using System.Collections.Generic;
    using System.Windows.Threading;
    using LANDETRO.Common.WPF.Helpers;
    using LANDETRO.Common.WPF.MVVM;

    /// <summary>
    /// The pages of one region: the current page, the pages behind it and the one page queued next.
    /// Next moves to the queued page when the current page lets it go; Back returns to the previous
    /// page and queues the current one again, keeping the page that one had queued for the Next after
    /// it. A page's Navigated runs once, when Next first shows it: a page shown again (by Back, or by
    /// Next after Back) finds the navigator as it left it. Changes run on the region's dispatcher.
    /// </summary>
    public class NavigationViewModel : SimpleViewModelBase
    {
        private readonly Dispatcher dispatcher;
        private readonly Stack<INavigateable> history = new Stack<INavigateable>();
        private readonly Stack<bool> historyNavigatorHidden = new Stack<bool>();
        private readonly Stack<INavigateable> forward = new Stack<INavigateable>();
        private readonly HashSet<INavigateable> navigated = new HashSet<INavigateable>();
        private INavigateable current;
        private INavigateable nextEntry;
        private bool nextAllowed;
        private bool backAllowed;
        private bool disableNavigator;

        public NavigationViewModel(string regionName, Dispatcher dispatcher)
        {
            RegionName = regionName;
            this.dispatcher = dispatcher;
        }

        public string RegionName { get; private set; }

        public INavigateable CurrentPage
        {
            get { return current; }
        }

        public bool NextAllowed
        {
            get { return nextAllowed; }
            set { nextAllowed = value; OnPropertyChanged("NextAllowed"); }
        }

        public bool BackAllowed
        {
            get { return backAllowed; }
            set { backAllowed = value; OnPropertyChanged("BackAllowed"); }
        }

        /// <summary>
        /// True hides the navigator's buttons, e.g. while a page works or on a last page.
        /// </summary>
        public bool DisableNavigator
        {
            get { return disableNavigator; }
            set { disableNavigator = value; OnPropertyChanged("DisableNavigator"); }
        }

        /// <summary>
        /// Queues the page that Next shows, in place of any queued before.
        /// </summary>
        public void AddNextEntry(INavigateable page)
        {
            nextEntry = page;
        }

        public void Next()
        {
            UIThread.Run(dispatcher, () =>
            {
                if (nextEntry == null || (current != null && !current.CanNavigate(this)))
                {
                    return;
                }
                if (current != null)
                {
                    history.Push(current);
                    historyNavigatorHidden.Push(DisableNavigator);
                }
                current = nextEntry;
                nextEntry = forward.Count > 0 ? forward.Pop() : null;
                BackAllowed = history.Count > 0;
                bool first = navigated.Add(current);
                if (first)
                {
                    DisableNavigator = false;
                }
                OnPropertyChanged("CurrentPage");
                if (first)
                {
                    current.Navigated(this);
                }
            });
        }

        public void Back()
        {
            UIThread.Run(dispatcher, () =>
            {
                if (history.Count == 0)
                {
                    return;
                }
                forward.Push(nextEntry);
                nextEntry = current;
                current = history.Pop();
                BackAllowed = history.Count > 0;
                DisableNavigator = historyNavigatorHidden.Pop();
                OnPropertyChanged("CurrentPage");
            });
        }
    }
}
