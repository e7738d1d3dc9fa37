/*
 * Holds DBColumn entries keyed by their Name, so a column is found by name; adding a second column
 * with the same name throws.
 */
using System.Collections.ObjectModel;

namespace IxroDor.Importer
{
    public class DBColumnsKeyed : KeyedCollection<string, DBColumn>
    {
        public DBColumnsKeyed()
        { }

        protected override string GetKeyForItem(DBColumn item)
        {
            return item.Name;
        }
    }
}
