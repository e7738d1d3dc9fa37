using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WSCommon
{
    public class WSProcWrapper
    {
        public const string WSProcDLLName = "WSProc.dll";
        public const string WSParseDLLName = "WSParse.dll";
        public const string WSMapiDLLName = "WSMapi.dll";
        public const string WSSecDLLName = "WSSec.dll";
        public const string WSWordDLLName = "WSWord.dll";
        public const string WSOfficeUtilDLLName = "WSOfficeUtil.dll";
        public const string WinSrch32DLLName = "winsrch32.dll";
		/// <summary>
		/// Declarations for the product's native modules and the Win32 calls used by the helpers
		/// below; each call loads the named DLL from the process's DLL search path on first use.
		/// </summary>
		[DllImport(WSProcWrapper.WSOfficeUtilDLLName, CallingConvention=CallingConvention.StdCall)]
        public static extern bool LoadWSWordLibraries();
        [DllImport(WSProcWrapper.WSOfficeUtilDLLName, CallingConvention=CallingConvention.StdCall)]
        public static extern bool LoadWSOutlookLibraries();
        [DllImport(WSProcWrapper.WSOfficeUtilDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool LoadWSCommonLibraries();

        /// <summary>
        /// No CharSet is given on these imports, so string arguments are marshalled as ANSI by
        /// default.
        /// </summary>
        [DllImport(WSProcWrapper.WSMapiDLLName)]
        public static extern bool SendMail(string Subject, string Body, string To, string CC, string BCC, string Attachments, string AttachmentsDisplayName);
        [DllImport(WSProcWrapper.WSMapiDLLName)]
        public static extern bool MapiUnInit();
        [DllImport(WSProcWrapper.WSMapiDLLName)]
        public static extern bool Logon(IntPtr hWnd, string ProfileName, string Password, string WSHome, string UserName);

        /// <summary>
        /// The ImpDoc and AddPersonsOptions structs are passed by reference, so their managed
        /// layout has to match the native layout field for field.
        /// </summary>
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern int ImportFileToWSDataBase(ref ImpDoc imp, bool bKeepWordOpen, string emailtext);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern int ProcessDocuments(string lpDocuments, ref int id, ref AddPersonsOptions addopts, bool bKeepWordOpen, string emailtext);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern int ProcessClipboardText(ref ImpDoc imp, ref AddPersonsOptions addopts, string emailtext);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern bool CloseWord();
        /// <summary>
        /// The progress calls share one dialog: open it with InitProgressCtrl, set each bar's
        /// total, step it, then close it with CloseProgressCtrl.
        /// </summary>
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern bool InitProgressCtrl(IntPtr hWnd, int nNumBars, string Caption);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern bool SetProgressTotalBar1(int Total, string Msg);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern bool SetProgressTotalBar2(int Total, string Msg);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern int StepProgressBar1(string Msg);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern int StepProgressBar2(string Msg);
        [DllImport(WSProcWrapper.WSProcDLLName)]
        public static extern bool CloseProgressCtrl();

        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern IntPtr GetApplicationWindowHandle();
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int WSParseLogin(ref LoginDataStruct pLoginInfo);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int CloseWSParseDLL();
        /// <summary>
        /// NameAddr is passed as [In, Out] so the native side can fill it. The PhoneString builder
        /// needs at least nMaxPhoneStringLen characters of capacity, because that value is the
        /// limit the native code is told.
        /// </summary>
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int GetNameAddrFromClipboard([In, Out]NameAddr pNameAddr, StringBuilder PhoneString, int nMaxPhoneStringLen);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int CheckForDuplicatesSimple(ref NameAddr pNameAddr, int mode, ref int actiontaken, ref ImpDoc impdoc);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int AddNewPersonToDBSimple(ref NameAddr pNameAddr, ref AddPersonsOptions addopts, string activitynotes);
        /// <summary>
        /// MaxLen should not exceed the capacity of textout, or the native write can run past the
        /// buffer.
        /// </summary>
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int GetTextStringFromClipboard(StringBuilder textout, int MaxLen);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int AutoLogEmailEvent(bool send, string header, string datetime, string addr, string subject, string emailtext);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int FindEmailAddrsses(string textin, StringBuilder textout, int MaxLen);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int LookupRecordInDB(ref int nActionToBeTaken, ref ImpDoc imp);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int SaveNewWinReadText(ref WSResTextStruct restext, IntPtr hWnd);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int CopyResumeToImportedDocs(ref ImpDoc imp);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int GetWinRunDefaults(ref ImpDoc imp);
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern bool GetGlobalLoginInfo(ref LoginDataStruct pGlobalLogin);
        /// <summary>
        /// Each results array must be allocated with at least KWListMax or SynListMax elements. The
        /// ref counts return how many entries were filled.
        /// </summary>
        [DllImport(WSProcWrapper.WSParseDLLName)]
        public static extern int GetKWsFromText(string text, [In, Out]KWResults[] kwResults, int KWListMax, ref int KWCount,
            [In, Out]SynResults[] synResults, int SynListMax, ref int SynCount);

        // WSSec.dll funtions
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool GetLoginInfo(ref LoginDataStruct pLoginInfo);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern int GetIxroDorHandle();
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool WSLogin(ref LoginDataStruct pGlobalLogin, IntPtr hWnd, bool bChangeLogin);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool PopupInfoBalloon(string sInfo, string sTitle, uint uTimeout);
        /// <summary>
        /// The StringBuilder passed here carries no length, so it must be allocated large enough
        /// for the connection string before the call.
        /// </summary>
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern int GetConnectionString(System.Text.StringBuilder sConnStr);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool InitActivationContexts(ref int handle);
        /// <summary>
        /// The cookie from WSActivateActCtx is passed back to WSDeactivateActCtx with the same
        /// handle; the two calls are made in pairs.
        /// </summary>
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool WSActivateActCtx(int handle, ref int cookie);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool WSDeactivateActCtx(int handle, int cookie);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool WSAboutBox(System.IntPtr hWnd, string sWindowTitle, string sProgramInfo);
        [DllImport(WSProcWrapper.WSSecDLLName)]
        public static extern bool GetWnsrchDirFromRegistry(System.Text.StringBuilder sWnsrchDir, int nBufferLength);

        // WSWord.dll funtions
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int GetMSWordHandle();
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int ProcessDoc(string sDocName, ref int nAction, ref bool bShowForm, int nDupCheckOptions);
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int LookupRecsForProcess(string sDocName);
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int DuplicateDocument(string sDocName);
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int UpdateAddressInfo(string sDocName);
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int ShowProcessOptions();
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int GetWSMainHandle();
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern int RunLogoWizard();
        [DllImport(WSProcWrapper.WSWordDLLName)]
        public static extern bool CopyFromWSWordTemplate();

        // IniFile functions
        [DllImport("Kernel32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int SetDllDirectory(string sPathName);
        /// <summary>
        /// With a null key the whole section is removed, and with a null value the key is removed.
        /// </summary>
        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// Copies at most size-1 characters plus a terminator into retVal, so the builder's
        /// capacity must be at least size.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string sClassName, string sWindowCaption);
    }

    /// <summary>
    /// Result codes from the add-person calls.
    /// </summary>
    public class AddPersonStatus
    {        
        /// <summary>
        /// return codes from the add person functions
        /// </summary>
        public const int nCreatedPerson = 0;
        public const int nAddToExisting = 1;
        public const int nSkippedDuplicate = 2;
        public const int nSkippedNoResume = 3;
        public const int nSkippedProblem = 4;
        public const int nAddedTextToWSResume = 5;	// added with hard coded resume
        public const int nAddedWSResumeAndAttach = 6;	// added as file, in the imp docs
    }

    /// <summary>
    /// Sequential ANSI layout, with each field a fixed 32-byte inline buffer, 128 bytes in total.
    /// Longer strings are truncated when marshalled, to 31 characters plus the terminator.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct LoginDataStruct : ICloneable
	{
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Server;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Database;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string UserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Password;

        public Object Clone()
        {
            LoginDataStruct cpy = new LoginDataStruct
            {
                Server = this.Server,
                Database = this.Database,
                UserName = this.UserName,
                Password = this.Password
            };

            return cpy;
        }
        /// <summary>
        /// This output includes the password in plain text; use ToStringMaskedPassword for anything
        /// that is logged or displayed.
        /// </summary>
        public override string ToString()
        {
            return (string.Format("server={0};database={1};user={2};password={3};", Server, Database, UserName, Password));
        }
        public string ToStringMaskedPassword()
        {
            return (string.Format("server={0};database={1};user={2};password=######;", Server, Database, UserName));
        }

    }
}
