using System.Collections.Generic;

namespace IxroDor.Importer
{
	/// <summary>
    /// Generic list of ResText records.
    /// </summary>
    public class ResTextRecords: List<ResTextRecord>
    {
    }
}
