using System.Collections.Generic;

namespace IxroDor.Importer
{
	/// <summary>
    /// Generic list of DBDetail records.
    /// </summary>
    public class DBDetailRecords: List<DBDetailRecord>
    {
    }
}
