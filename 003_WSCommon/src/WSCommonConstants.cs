namespace WSCommon
{
    public sealed class KWUsageModes
    {
        public const int None = 0;
        public const int Skill = 1;
        public const int Years = 2;
        public const int Hits = 3;
    }

    public sealed class WSMiscConst
    {
        public const string AppName = "IxroDor";
        public const string RSIName = "GarroNix";

        // a "magic" delimiter for our use - might as well use the delimiter known by the old dbase files
        public const string DELIM = "~";
        // also used in functions that take both a physical and viewable string
        public const string DELIM1 = "^";

        public const string WSExportServiceName = "IxroDor Export Service";
        public const string LabelNotFound = "Not Found";
        public const string LabelNotAllowed = "Not Allowed";
        public const string LabelWSFileImport = "IxroDor File Import";
        public const string WSImportSubDirectory = "WSImport";
        public const string WSImporterProcessingLogFileName = "WSImport.Importer.Processing";
        public const string WSImporterErrorLogFileName = "WSImport.Importer.Error";
        public const string WSSearchErrorLogFileName = "WSSearch.Error";
        /// <summary>
        /// Maximum length for a subject.
        /// </summary>
        public const int SubjectMaxLength = 245;
    }

    public sealed class WSEntityTypes
    {
        /// <summary>
        /// Record-type codes. These strings are compared exactly, so their case and the $ marks
        /// must match what is stored.
        /// </summary>
        public const string Persons = "$PER$";
        public const string Contacts = "$CNT$";
        public const string PermApps = "$PRM$";
        public const string Employees = "$EMP$";
        public const string Contractors = "$CTR$";
        public const string Temps = "$TMP$";
        public const string Company = "$COM$";
        public const string Orders = "$ORD$";
        public const string Search = "$QRY$";
        public const string ComParent = "$PAR$";
        public const string ComDiv = "$DIV$";
        public const string ComRegion = "$REG$";
        public const string ComLevel = "$CLV$";
        public const string EntityLabel = "$LAB$";
        public const string Activity = "$ACT$";

        public const string PersonsLabel = "Persons";
        public const string ContactsLabel = "Contacts";
        public const string PermAppsLabel = "Perm Apps";
        public const string EmployeesLabel = "Employees";
        public const string ContractorsLabel = "Contractors";
        public const string TempsLabel = "Temps";
        public const string CompanyLabel = "Company";
        public const string ComParentLabel = "Com Parent";
        public const string ComDivLabel = "Com Division";
        public const string ComRegionLabel = "Com Region";
        public const string ComLevelLabel = "Com Level";
        public const string OrdersLabel = "Orders";
        public const string SearchLabel = "Search";
        public const string EntityLevelLabel = "Entity Level";
        public const string ActivityLabel = "Activity";

        /// <summary>
        /// A null, empty or unknown code gives "", not an exception.
        /// </summary>
        public static string EntityTypeToLabel(string TypeCodeToTranslate)
        {
            if (TypeCodeToTranslate == null || TypeCodeToTranslate == string.Empty)
                return string.Empty;

            switch (TypeCodeToTranslate)
            {
                case Persons: return PersonsLabel;
                case Contacts: return ContactsLabel;
                case PermApps: return PermAppsLabel;
                case Employees: return EmployeesLabel;
                case Contractors: return ContractorsLabel;
                case Temps: return TempsLabel;
                case Company: return CompanyLabel;
                case ComParent: return ComParentLabel;
                case ComDiv: return ComDivLabel;
                case ComRegion: return ComRegionLabel;
                case ComLevel: return ComLevelLabel;
                case Orders: return OrdersLabel;
                case Search: return SearchLabel;
                // The EntityLabel code maps to the "Entity Level" label, not to EntityLabel.
                case EntityLabel: return EntityLevelLabel;
                case Activity: return ActivityLabel;

                default:
                    return string.Empty;
            }
        }
        public static bool IsPersonsEntityType(string EntityTypeToTest)
        {
            if (EntityTypeToTest == null || EntityTypeToTest == string.Empty)
                return false;

            switch (EntityTypeToTest)
            {
                case Persons: return true;
                case Contacts: return true;
                case PermApps: return true;
                case Employees: return true;
                case Contractors: return true;
                case Temps: return true;

                default:
                    return false;
            }
        }
        public static bool IsCompanyEntityType(string EntityTypeToTest)
        {
            if (EntityTypeToTest == null || EntityTypeToTest == string.Empty)
                return false;

            switch (EntityTypeToTest)
            {
                case Company: return true;
                case ComParent: return true;
                case ComDiv: return true;
                case ComRegion: return true;
                case ComLevel: return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Every code listed above counts as valid. Add any new code here and in the matching group
        /// check.
        /// </summary>
        public static bool IsValidEntityType(string EntityTypeToTest)
        {
            if (EntityTypeToTest == null || EntityTypeToTest == string.Empty)
                return false;

            if (IsPersonsEntityType(EntityTypeToTest)) return true;
            if (IsCompanyEntityType(EntityTypeToTest)) return true;

            switch (EntityTypeToTest)
            {
                case Orders: return true;
                case Search: return true;
                case EntityLabel: return true;
                case Activity: return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Persons category numbers. 0 stands for AllPersons and is also the fallback for an unknown
    /// label.
    /// </summary>
    public sealed class WSCategories
    {
        public const int AllPersons = 0;
        public const int Contact = 1;
        public const int PermApp = 2;
        public const int Contractor = 3;
        public const int Temp = 4;
        public const int Employee = 5;
        public const int Other = 6;

        public const string AllPersonsLabel = "All Persons";
        public const string ContactLabel = "Contact";
        public const string PermAppLabel = "Perm Applicant";
        public const string ContractorLabel = "Contractor";
        public const string TempLabel = "Temporary";
        public const string EmployeeLabel = "Employee";
        public const string OtherLabel = "Other";

        /// <summary>
        /// AllPersonsLabel is not matched on its own; it, null and any unknown label all give 0,
        /// which is AllPersons.
        /// </summary>
        public static int ToConstant(string label)
        {
            if (label == ContactLabel) { return Contact; }
            else if (label == PermAppLabel) { return PermApp; }
            else if (label == ContractorLabel) { return Contractor; }
            else if (label == TempLabel) { return Temp; }
            else if (label == EmployeeLabel) { return Employee; }
            else if (label == OtherLabel) { return Other; }

            // default
            return 0;
        }

        /// <summary>
        /// AllPersons (0) and unknown values return "", not AllPersonsLabel, so ToString and
        /// ToConstant do not round-trip for 0.
        /// </summary>
        public static string ToString(int cat)
        {
            if (cat == Contact) { return ContactLabel; }
            else if (cat == PermApp) { return PermAppLabel; }
            else if (cat == Contractor) { return ContractorLabel; }
            else if (cat == Temp) { return TempLabel; }
            else if (cat == Employee) { return EmployeeLabel; }
            else if (cat == Other) { return OtherLabel; }

            // default
            return "";
        }
    }

    public sealed class NeverAlwaysPrompt
    {
        public const string Never = "Never";
        public const string Always = "Always";
        public const string Prompt = "Prompt";
    }

    /// <summary>
    /// Custom window message numbers for the product's windows; they must match the values the
    /// receiving code handles.
    /// </summary>
    public sealed class WSMsgs
    {
        public const int SP_NewMasterAndDeleteAtom = 0x4145;
        public const int SP_RunFormAndDeleteAtom = 0x4146;
        public const int SP_PersonsSearchWhere = 0x4147;
        public const int SP_CreateNewActivityFromOutlook = 0x4148;
    }

    public sealed class UDFDataTypes
    {
        public const int TypeString = 0;
        public const int TypeDate = 1;
        public const int TypeDecimal = 2;
        public const int TypeFloat = 3;
    }
} // end namespace WSCommon
