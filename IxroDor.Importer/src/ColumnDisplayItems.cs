using System.Collections.Generic;

namespace IxroDor.Importer
{
	/// <summary>
    /// An generic list of ColumnDisplayItems.
    /// </summary>
    public class ColumnDisplayItems: List<ColumnDisplayItem>
    {
    }
}
