/*
 * Collects the results of importing rows: twelve counters of records added or skipped as
 * duplicates, plus three database IDs for the row. The + operator adds the twelve counters of the
 * right operand into the left operand and returns that same left object, so the left side is
 * changed in place and its three ID fields are left as they were. Clear zeroes all fifteen fields
 * so an instance can be reused. ToString prints only the twelve counters.
 */
using System;
using System.Text;

namespace IxroDor.Importer
{
    /// <summary>
    /// Every property is a plain get and set over its field with no checks, so callers can store
    /// any int, including negative values.
    /// </summary>
    public class InputRowResults
    {
        int _countPersonsAddedToDatabase = 0;
        int _countCompaniesAddedToDatabase = 0;
        int _countPersonsToCompanyLinksAdded = 0;
        int _countPhoneNumbersAdded = 0;
        int _countEmailAddressesAdded = 0;
        int _countRestextDocumentsAdded = 0;
        int _countRestextKeyWordsAdded = 0;
        int _countColumnKeyWordsAdded = 0;
        int _countPersonsUDFsAdded = 0;
        int _countCompanyUDFsAdded = 0;
        int _countPersonsSkippedDuplicates = 0;
        int _countCompaniesSkippedDuplicates = 0;
        /// <summary>
        /// The three ID fields default to zero, including the one without an initializer, since int
        /// fields start at 0; they are never summed or printed.
        /// </summary>
        int _idAssignedToPersonAdded = 0;
        int _idAssignedToCompanyAdded = 0;
        int _idUsedToLinkExistingCompanyToPerson;
        
        public int CountPersonsAddedToDatabase
        {
            get { return _countPersonsAddedToDatabase; }
            set { _countPersonsAddedToDatabase = value; }
        }

        public int CountCompaniesAddedToDatabase
        {
            get { return _countCompaniesAddedToDatabase; }
            set { _countCompaniesAddedToDatabase = value; }
        }

        public int CountPersonsToCompanyLinksAdded
        {
            get { return _countPersonsToCompanyLinksAdded; }
            set { _countPersonsToCompanyLinksAdded = value; }
        }

        public int CountPhoneNumbersAdded
        {
            get { return _countPhoneNumbersAdded; }
            set { _countPhoneNumbersAdded = value; }
        }

        public int CountEmailAddressesAdded
        {
            get { return _countEmailAddressesAdded; }
            set { _countEmailAddressesAdded = value; }
        }

        public int CountRestextDocumentsAdded
        {
            get { return _countRestextDocumentsAdded; }
            set { _countRestextDocumentsAdded = value; }
        }

        public int CountRestextKeyWordsAdded
        {
            get { return _countRestextKeyWordsAdded; }
            set { _countRestextKeyWordsAdded = value; }
        }

        public int CountColumnKeyWordsAdded
        {
            get { return _countColumnKeyWordsAdded; }
            set { _countColumnKeyWordsAdded = value; }
        }

        public int CountPersonsUDFsAdded
        {
            get { return _countPersonsUDFsAdded; }
            set { _countPersonsUDFsAdded = value; }
        }

        public int CountCompanyUDFsAdded
        {
            get { return _countCompanyUDFsAdded; }
            set { _countCompanyUDFsAdded = value; }
        }

        public int CountPersonsSkippedDuplicates
        {
            get { return _countPersonsSkippedDuplicates; }
            set { _countPersonsSkippedDuplicates = value; }
        }

        public int CountCompaniesSkippedDuplicates
        {
            get { return _countCompaniesSkippedDuplicates; }
            set { _countCompaniesSkippedDuplicates = value; }
        }

        public int IDAssignedToPersonAdded
        {
            get { return _idAssignedToPersonAdded; }
            set { _idAssignedToPersonAdded = value; }
        }

        public int IDAssignedToCompanyAdded
        {
            get { return _idAssignedToCompanyAdded; }
            set { _idAssignedToCompanyAdded = value; }
        }

        public int IDUsedToLinkExistingCompanyToPerson
        {
            get { return _idUsedToLinkExistingCompanyToPerson; }
            set { _idUsedToLinkExistingCompanyToPerson = value; }
        }

        public InputRowResults()
        {
        }

        /// <summary>
        /// Unlike +, this also resets the three ID fields, so after Clear every property reads 0.
        /// </summary>
        public void Clear()
        {
            _countPersonsAddedToDatabase = 0;
            _countCompaniesAddedToDatabase = 0;
            _countPersonsToCompanyLinksAdded = 0;
            _countPhoneNumbersAdded = 0;
            _countEmailAddressesAdded = 0;
            _countRestextDocumentsAdded = 0;
            _countRestextKeyWordsAdded = 0;
            _countColumnKeyWordsAdded = 0;
            _countPersonsUDFsAdded = 0;
            _countCompanyUDFsAdded = 0;
            _countPersonsSkippedDuplicates = 0;
            _countCompaniesSkippedDuplicates = 0;
            _idAssignedToPersonAdded = 0;
            _idAssignedToCompanyAdded = 0;
            _idUsedToLinkExistingCompanyToPerson = 0;
        }

        /// <summary>
        /// Mutates and returns left rather than creating a new object. With left persons added 2
        /// and right 3, left becomes 5, and in c = a + b the result c is the same object as a. A
        /// null operand throws NullReferenceException, which the catch rethrows.
        /// </summary>
        public static InputRowResults operator +(InputRowResults left, InputRowResults right)
        {
            try
            {
                left._countPersonsAddedToDatabase += right._countPersonsAddedToDatabase;
                left._countCompaniesAddedToDatabase += right._countCompaniesAddedToDatabase;
                left._countPersonsToCompanyLinksAdded += right._countPersonsToCompanyLinksAdded;
                left._countPhoneNumbersAdded += right._countPhoneNumbersAdded;
                left._countEmailAddressesAdded += right._countEmailAddressesAdded;
                left._countRestextDocumentsAdded += right._countRestextDocumentsAdded;
                left._countRestextKeyWordsAdded += right._countRestextKeyWordsAdded;
                left._countColumnKeyWordsAdded += right._countColumnKeyWordsAdded;
                left._countPersonsUDFsAdded += right._countPersonsUDFsAdded;
                left._countCompanyUDFsAdded += right._countCompanyUDFsAdded;
                left._countPersonsSkippedDuplicates += right._countPersonsSkippedDuplicates;
                left._countCompaniesSkippedDuplicates += right._countCompaniesSkippedDuplicates;

                return left;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes one labelled line per counter in field order, each ending in CRLF, including the
        /// last line; the ID fields are not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder(1024);

            message.AppendFormat("Persons Added To Database: {0}\r\n", _countPersonsAddedToDatabase);
            message.AppendFormat("Companies Added To Database: {0}\r\n", _countCompaniesAddedToDatabase);
            message.AppendFormat("Persons/Company Links Added: {0}\r\n", _countPersonsToCompanyLinksAdded);
            message.AppendFormat("Phone Numbers Added: {0}\r\n", _countPhoneNumbersAdded);
            message.AppendFormat("Email Addresses Added: {0}\r\n", _countEmailAddressesAdded);
            message.AppendFormat("Restext Documents Added: {0}\r\n", _countRestextDocumentsAdded);
            message.AppendFormat("Restext Keywords Added: {0}\r\n", _countRestextKeyWordsAdded);
            message.AppendFormat("Column Keywords Added: {0}\r\n", _countColumnKeyWordsAdded);
            message.AppendFormat("Persons UDFs Added: {0}\r\n", _countPersonsUDFsAdded);
            message.AppendFormat("Companies UDFs Added: {0}\r\n", _countCompanyUDFsAdded);
            message.AppendFormat("Persons Skipped Duplicates: {0}\r\n", _countPersonsSkippedDuplicates);
            message.AppendFormat("Companies Skipped Duplicates: {0}\r\n", _countCompaniesSkippedDuplicates);

            return message.ToString();
        }
    }
}
