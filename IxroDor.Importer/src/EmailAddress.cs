/*
 * Plain data holder for one email address. Every field is a get/set property with no checks, and
 * ToString returns only the address text.
 */
namespace IxroDor.Importer
{
	public class EmailAddress
	{
		#region Data Members
		private int _id;
		private int _replicID;
		/// <summary>
		/// Starts at 1, unlike the other numeric fields, which start at zero.
		/// </summary>
		private int _emailType = 1;
		/// <summary>
		/// Kept as int rather than bool, and this class puts no range on it.
		/// </summary>
		private int _bulkEmailRestrict;
		private int _isExcluded;

		/// <summary>
		/// String fields start empty rather than null, so readers and ToString see an empty string
		/// until a value is set.
		/// </summary>
		private string _entityType = string.Empty;
		private string _addressText = string.Empty;
		private string _description = string.Empty;
		private string _wsRID = string.Empty;
		#endregion


		public EmailAddress()
		{
		}

		#region Properties
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}
		public int ReplicID
		{
			get { return _replicID; }
			set { _replicID = value; }
		}
		public int EmailType
		{
			get { return _emailType; }
			set { _emailType = value; }
		}
		public int BulkEmailRestrict
		{
			get { return _bulkEmailRestrict; }
			set { _bulkEmailRestrict = value; }
		}
		public int IsExcluded
		{
			get { return _isExcluded; }
			set { _isExcluded = value; }
		}
		public string EntityType
		{
			get { return _entityType; }
			set { _entityType = value; }
		}
		public string AddressText
		{
			get { return _addressText; }
			set { _addressText = value; }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		public string WSRID
		{
			get { return _wsRID; }
			set { _wsRID = value; }
		}

		#endregion

		public override string ToString()
		{
			return _addressText;
		}

	}
}
