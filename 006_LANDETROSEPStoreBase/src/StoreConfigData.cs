/*
 * Holds separate connection strings for reading from and writing to the store.
 */
namespace LANDETRO.SEP.Store.Base
{
    public class StoreConfigData
    {
        public string ReadConnectionString
        {
            get;
            set;
        }
        public string WriteConnectionString
        {
            get;
            set;
        }
    }
}
