/*
 * Holds KWResults entries keyed by their szKW string, so lookups go by keyword text and a repeated
 * keyword makes Add throw.
 */
using System.Collections.ObjectModel;

using WSCommon;

namespace IxroDor.Importer
{
    public class DBKeyWordItemCollection : KeyedCollection<string, KWResults>
    {
        public DBKeyWordItemCollection() { }

        protected override string GetKeyForItem(KWResults item)
        {
            return item.szKW;
        }
    }
}
