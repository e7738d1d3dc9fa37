/*
 * Holds one RESTEXT record in memory as a set of read-write properties with no logic of its own,
 * plus an input file field position that is not part of the record's columns.
 */
using System;

namespace IxroDor.Importer
{
    // Restext Object (Memory record representation of RESTEXT record)
    public class ResTextRecord
    {
        #region Private Member Variables

        /// <summary>
        /// The numeric fields start at 0 until assigned, so a 0 ID cannot be told apart from an
        /// unset one.
        /// </summary>
        private int _id;
        private int _replicID;
        private int _isPrimary;
        private string _resText;
        private string _lastAction;
        private string _fileName;
        private string _docDesc;
        private string _fontStruct;
        /// <summary>
        /// The point size is kept as a string, so no numeric format is enforced here.
        /// </summary>
        private string _pointSize;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an unset date holds that sentinel rather
        /// than null, and SQL Server's datetime type cannot store a value that early.
        /// </summary>
        private DateTime _createDate = new DateTime();
        private DateTime _updateDate = new DateTime();
        private string _createdby;
        private string _updatedby;
        /// <summary>
        /// This starts at 0, unlike DBDetailRecord's -1 marker, so 0 here does not mean the
        /// position is unset.
        /// </summary>
        private int _inputFileFieldPosition;

        #endregion

        #region Public Properties

        public int ID { get => _id; set => _id = value; }
        public int ReplicID { get => _replicID; set => _replicID = value; }
        public int IsPrimary { get => _isPrimary; set => _isPrimary = value; }
        public string ResText { get => _resText; set => _resText = value; }
        public string LastAction { get => _lastAction; set => _lastAction = value; }
        public string FileName { get => _fileName; set => _fileName = value; }
        public string DocDesc { get => _docDesc; set => _docDesc = value; }
        public string FontStruct { get => _fontStruct; set => _fontStruct = value; }
        public string PointSize { get => _pointSize; set => _pointSize = value; }
        public string Createdby { get => _createdby; set => _createdby = value; }
        public string Updatedby { get => _updatedby; set => _updatedby = value; }
        public DateTime CreateDate { get => _createDate; set => _createDate = value; }
        public DateTime UpdateDate { get => _updateDate; set => _updateDate = value; }
        public int InputFileFieldPosition { get => _inputFileFieldPosition; set => _inputFileFieldPosition = value; }
        #endregion

        #region Public Methods

        #endregion
    }
}//Namespace
