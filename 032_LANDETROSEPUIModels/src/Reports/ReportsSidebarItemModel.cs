/*
 * Sidebar entry for a report category, with the name of a JavaScript method to call, a display
 * name and a count.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public class ReportsSidebarItemModel : BaseReturnModel
    {
        private string _name;
        public string JavascriptMethodToCall { get; set; }
        public string CategoryName { get; set; }
        public string Name
        {
            get
            {
                // Until a name is set, returns the localised string for ReportsSidebarItemModel_
                // joined to CategoryName; setting null brings that lookup back.
                if (_name == null)
                    return GetString("ReportsSidebarItemModel_" + CategoryName);
                else
                    return _name;
            }
            set
            {
                _name = value;
            }
        }
        public int Count { get; set; }
    }
}
