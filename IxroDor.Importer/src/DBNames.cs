/*
 * Holds the database table and column names for person and company records as string constants, so
 * that code building queries uses a single spelling for each identifier.
 */
namespace IxroDor.Importer
{
    public static class DBNames
    {
        /// <summary>
        /// These are compile-time constants, so other assemblies copy the text into themselves at
        /// build time, and changing a value means rebuilding those callers.
        /// </summary>
        public const string PersonsHomePrimaryColumnName = "HOMEPRIMARY";
        public const string PersonsCategoryColumnName = "CATEGORY";
        public const string PersonsCompanyColumnName = "COMNAME";
        public const string PersonsLastNameColumnName = "LASTNAME";
        public const string PersonsSalutationColumnName = "SALUTATION";
        public const string PersonsZipCodeColumnName = "ZIP";
        public const string ComZipCodeColumnName = "COMZIP";
        public const string PersonsFirstNameColumnName = "FIRSTNAME";
        public const string CompanyColumnNameColumn = "NAME";
        public const string TableNameCompany = "COMPANY";
        public const string TableNamePersons = "PERSONS";
    }
}
