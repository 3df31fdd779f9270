/*
 * Picks the storage backend. Members have implicit values: LocalDB is 0 and MongoDB is 1.
 */
namespace LANDETRO.SEP.Store.Base
{
    public enum StoreType
    {
        LocalDB,
        MongoDB
    }
}
