/*
 * Declares the native entry points that the managed code calls: Windows user32 and kernel32
 * functions, and exports of the companion DLLs named by the constants in WSProcWrapper, with the
 * structs and status codes those calls exchange. WSErrLog is a static log and working-directory
 * facility. InitializeWorkingDirsAndLogFile must run once, with a non-empty program name, before
 * anything else in it. Until then the path fields are null, so every log write returns without
 * doing anything. The remaining sealed classes hold small static helpers: caller names from the
 * stack, collision-free file names, reads from the HKEY_CURRENT_USER registry hive, and date and
 * time comparisons.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices; // for DLL Import

#pragma warning disable 1591 // ignore missing documentation comments
                             // ignore unused variable warnings
#pragma warning disable 168

namespace WSCommon
{
  // -------------------------------------------------------------------------
  public class WSAPIWrapper
  {
    //
    // -----  Kernel32.dll functions
    //
    // The runtime itself may call Windows between a P/Invoke and a later GetLastError P/Invoke,
    // so the error saved by a SetLastError = true import is read from the marshaller instead.
    public static UInt32 GetLastError() { return (UInt32)Marshal.GetLastWin32Error(); }

    //
    // -----  user32.dll functions
    //
    [DllImport("user32.dll")]
    public static extern UInt32 SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

    /// <summary>
    /// Unlike SendMessage, which waits until the target window has handled the message, PostMessage
    /// only queues the message and returns at once, so the caller gets no result from the window.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern UInt32 PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

    /// <summary>
    /// The ANSI entry point is named explicitly, so CharSet.Ansi is what matches it. The atom
    /// returned fits in 16 bits, so it is narrowed to UInt16 before it is handed to
    /// GlobalDeleteAtom below.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern UInt32 GlobalAddAtomA(String sAtom);

    /// <summary>
    /// The atom it takes is 16 bits.
    /// </summary>
    [DllImport("Kernel32.dll")]
    public static extern int GlobalDeleteAtom(UInt16 nAtom);

    /// <summary>
    /// Tells whether a handle still refers to an existing window. Handles obtained earlier can go
    /// stale when their window closes.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool IsWindow(IntPtr hWnd);
  }

  // -------------------------------------------------------------------------
  //
  //     WSProc.dll functions, DLL loading functions, and other misc. stuff
  //
  public class WSProcWrapper
  {
    /// <summary>
    /// These constants are used as DllImport library names. Windows resolves each one through its
    /// DLL search order the first time one of its functions is called, not when this class loads.
    /// SetDllDirectory below can add a folder to that search if it is called before that first
    /// call.
    /// </summary>
    public const string WSProcDLLName = "WSProc.dll";
    public const string WSParseDLLName = "WSParse.dll";
    public const string WSMapiDLLName = "WSMapi.dll";
    public const string WSSecDLLName = "WSSec.dll";
    public const string WSWordDLLName = "WSWord.dll";
    public const string WSOfficeUtilDLLName = "WSOfficeUtil.dll";
    public const string WinSrch32DLLName = "winsrch32.dll";

    // WSOfficeUtil.DLL functions

    [DllImport(WSOfficeUtilDLLName)]
    public static extern bool LoadWSWordLibraries();

    [DllImport(WSOfficeUtilDLLName)]
    public static extern bool LoadWSOutlookLibraries();

    [DllImport(WSOfficeUtilDLLName)]
    public static extern bool LoadWSCommonLibraries();

    // WSMapi.DLL functions

    [DllImport(WSMapiDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern
        bool SendMail(String Subject, String Body,
        String To, String CC, String BCC,
        String Attachments, String AttachmentsDisplayName);

    [DllImport(WSMapiDLLName)]
    public static extern bool MapiUnInit();

    /// <summary>
    /// CharSet.Auto marshals String parameters as wide (Unicode) strings on Windows NT-based
    /// systems, and lets the runtime also look for the W-suffixed export name. This holds for every
    /// import below that sets it.
    /// </summary>
    [DllImport(WSMapiDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool Logon(IntPtr hWnd,
        String ProfileName, String Password, String WSHome, String UserName);

    // WSProc.DLL functions

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int ImportFileToWSDataBase(ref ImpDoc imp,
        bool bKeepWordOpen, String emailtext);

    /// <summary>
    /// The ref parameters pass the address of the caller's variable, so the native side can write
    /// back into id and addopts. The caller sees those values after the call returns.
    /// </summary>
    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int ProcessDocuments(
            String lpDocuments, ref int id, ref AddPersonsOptions addopts,
            bool bKeepWordOpen, String emailtext);

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int ProcessClipboardText(ref ImpDoc imp,
        ref AddPersonsOptions addopts, String emailtext);

    [DllImport(WSProcDLLName)]
    public static extern bool CloseWord();

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool InitProgressCtrl(IntPtr hWnd, int nNumBars, String Caption);

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool SetProgressTotalBar1(int Total, String Msg);

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool SetProgressTotalBar2(int Total, String Msg);

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int StepProgressBar1(String Msg);

    [DllImport(WSProcDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int StepProgressBar2(String Msg);

    [DllImport(WSProcDLLName)]
    public static extern bool CloseProgressCtrl();

    // WSParse.DLL functions

    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern IntPtr GetApplicationWindowHandle();

    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int WSParseLogin(ref LoginDataStruct pLoginInfo);

    [DllImport(WSParseDLLName)]
    public static extern int CloseWSParseDLL();

    /// <summary>
    /// [In, Out] asks the marshaller to copy the native side's changes to pNameAddr back after the
    /// call. PhoneString is marshalled as a writable buffer of its current capacity, so it needs
    /// room for nMaxPhoneStringLen characters.
    /// </summary>
    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetNameAddrFromClipboard(
        [In, Out] NameAddr pNameAddr,
        StringBuilder PhoneString, int nMaxPhoneStringLen);

    [DllImport(WSParseDLLName)]
    public static extern int CheckForDuplicatesSimple(ref NameAddr pNameAddr,
        int mode, ref int actiontaken, ref ImpDoc impdoc);

    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int AddNewPersonToDBSimple(ref NameAddr pNameAddr,
        ref AddPersonsOptions addopts, string activitynotes);

    /// <summary>
    /// textout is filled as a character buffer, so its capacity should be at least MaxLen.
    /// </summary>
    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetTextStringFromClipboard(StringBuilder textout, int MaxLen);

    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int AutoLogEmailEvent(bool send, string header, string datetime,
      string addr, string subject, string emailtext);

    /// <summary>
    /// As with the clipboard call above, textout receives the native output and MaxLen bounds it.
    /// </summary>
    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int FindEmailAddrsses(String textin, StringBuilder textout, int MaxLen);

    [DllImport(WSParseDLLName)]
    public static extern int LookupRecordInDB(ref int nActionToBeTaken, ref ImpDoc imp);

    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int SaveNewWinReadText(ref WSResTextStruct restext, IntPtr hWnd);

    [DllImport(WSParseDLLName)]
    public static extern int CopyResumeToImportedDocs(ref ImpDoc imp);

    [DllImport(WSParseDLLName)]
    public static extern int GetWinRunDefaults(ref ImpDoc imp);

    [DllImport(WSParseDLLName)]
    public static extern bool GetGlobalLoginInfo(ref LoginDataStruct pGlobalLogin);

    /// <summary>
    /// Both arrays are marked [In, Out], so elements written by the native side are copied back
    /// into the managed arrays. The number of entries filled comes back through KWCount and
    /// SynCount.
    /// </summary>
    [DllImport(WSParseDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetKWsFromText(string text,
      [In, Out] KWResults[] kwResults, int KWListMax, ref int KWCount,
      [In, Out] SynResults[] synResults, int SynListMax, ref int SynCount);

    // WSSec.DLL functions

    [DllImport(WSSecDLLName)]
    public static extern bool GetLoginInfo(ref LoginDataStruct pLoginInfo);

    [DllImport(WSSecDLLName)]
    public static extern Int32 GetIxroDorHandle();

    [DllImport(WSSecDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool WSLogin(ref LoginDataStruct pGlobalLogin,
      IntPtr hWnd, bool bChangeLogin);

    [DllImport(WSSecDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool PopupInfoBalloon(String sInfo, String sTitle, UInt32 uTimeout);

    [DllImport(WSSecDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetConnectionString(StringBuilder sConnStr);

    /// <summary>
    /// InitActivationContexts fills handle. WSActivateActCtx then takes that handle and returns a
    /// cookie, and WSDeactivateActCtx needs the same handle and cookie pair. This mirrors the
    /// Windows activation-context calls, where the cookie from activation is what deactivation
    /// consumes.
    /// </summary>
    [DllImport(WSSecDLLName)]
    public static extern bool InitActivationContexts(ref int handle);

    [DllImport(WSSecDLLName)]
    public static extern bool WSActivateActCtx(int handle, ref int cookie);

    [DllImport(WSSecDLLName)]
    public static extern bool WSDeactivateActCtx(int handle, int cookie);

    /// <summary>
    /// No CharSet is given here, so both strings use the DllImport default, ANSI, unlike most of
    /// the string-taking imports in this class.
    /// </summary>
    [DllImport(WSSecDLLName)]
    public static extern bool WSAboutBox(IntPtr hWnd, String sWindowTitle, String sProgramInfo);

    /// <summary>
    /// The native side writes the directory into sWnsrchDir, so the builder's capacity should cover
    /// nBufferLength characters.
    /// </summary>
    [DllImport(WSSecDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool GetWnsrchDirFromRegistry(StringBuilder sWnsrchDir,
      int nBufferLength);

    // WSWord.DLL functions

    [DllImport(WSWordDLLName)]
    public static extern Int32 GetMSWordHandle();

    /// <summary>
    /// A bool passed by ref is marshalled by default as a 4-byte Win32 BOOL, so the native side
    /// sees a pointer to a 32-bit value for bShowForm.
    /// </summary>
    [DllImport(WSWordDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern
        Int32 ProcessDoc(String sDocName, ref Int32 nAction, ref bool bShowForm,
        Int32 nDupCheckOptions);

    [DllImport(WSWordDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern Int32 LookupRecsForProcess(String sDocName);

    [DllImport(WSWordDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern Int32 DuplicateDocument(String sDocName);

    [DllImport(WSWordDLLName, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern Int32 UpdateAddressInfo(String sDocName);

    [DllImport(WSWordDLLName)]
    public static extern Int32 ShowProcessOptions();

    [DllImport(WSWordDLLName)]
    public static extern Int32 GetWSMainHandle();

    [DllImport(WSWordDLLName)]
    public static extern int RunLogoWizard();

    [DllImport(WSWordDLLName)]
    public static extern bool CopyFromWSWordTemplate();

    // Kernel32.DLL functions

    [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern int SetDllDirectory(string sPathName);

    /// <summary>
    /// CharSet.Unicode selects the W versions of the INI-file API. SetLastError = true keeps the
    /// failure code, so WSAPIWrapper.GetLastError can report why a call failed.
    /// </summary>
    [DllImport("kernel32", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern long WritePrivateProfileString(
        string section, string key, string val, string filePath);

    /// <summary>
    /// def is copied into retVal when the key is missing. size is the capacity of retVal in
    /// characters, and the return value is the number of characters copied, not counting the
    /// terminator.
    /// </summary>
    [DllImport("kernel32", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern int GetPrivateProfileString(
        string section, string key, string def, StringBuilder retVal,
        int size, string filePath);

    // user32.dll functions

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string sClassName, string sWindowCaption);

  }

  // -------------------------------------------------------------------------
  //
  //     addpersonstatus.h
  //
  public class AddPersonStatus
  {
    /// <summary>
    /// Seven distinct int codes, 0 through 6, describing what happened to one person record. They
    /// are plain ints, so they compare directly with int results.
    /// </summary>
    public const int nCreatedPerson = 0;
    public const int nAddToExisting = 1;
    public const int nSkippedDuplicate = 2;
    public const int nSkippedNoResume = 3;
    public const int nSkippedProblem = 4;
    public const int nAddedTextToWSResume = 5;
    public const int nAddedWSResumeAndAttach = 6;
  }

  // -------------------------------------------------------------------------
  //
  //     WSSec.H   WSSec.DLL
  //
  [StructLayout(LayoutKind.Sequential)]
  public struct LoginDataStruct : ICloneable
  {
    /// <summary>
    /// ByValTStr embeds a fixed 32-character array in the struct, and the terminator counts toward
    /// it, so longer strings are cut to 31 characters. The struct declares no CharSet, so the array
    /// is ANSI and the four fields together take 128 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Server;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Database;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string UserName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Password;
    /// <summary>
    /// Copies the four string references into a new struct and returns it boxed. Strings are
    /// immutable, so the copy cannot be changed through the original.
    /// </summary>
    public object Clone()
    {
      LoginDataStruct l = new LoginDataStruct();
      l.Server = this.Server;
      l.Database = this.Database;
      l.UserName = this.UserName;
      l.Password = this.Password;
      return l;
    }
    /// <summary>
    /// Produces semicolon-separated key=value pairs. For example, Server "S1", Database "D",
    /// UserName "U" and Password "P" give "server=S1;database=D;user=U;password=P;". A null field
    /// formats as empty text.
    /// </summary>
    public override string ToString()
    {
      return string.Format("server={0};database={1};user={2};password={3};",
          Server, Database, UserName, Password);
    }
    /// <summary>
    /// The mask is always six '#' characters, whatever the password is, so its length is not shown
    /// either.
    /// </summary>
    public string ToStringMaskedPassword()
    {
      return (string.Format("server={0};database={1};user={2};password=######;", Server, Database, UserName));
    }
  }

  // -------------------------------------------------------------------------
  public class WSErrLog
  {
    //
    // --------------------------------------------------------------------
    //     Winsrch program access functions
    //     (To be called by any of the off-shoot programs, such as
    //      WSOutlook, WinPDB, WinRunAdmin, etc,,,)
    //
    //     These functions are exported from the WSCommon.DLL
    //
    //     The Initialize functions *MUST* be passed valid values in
    //     their parameters
    // --------------------------------------------------------------------
    //

    public static string MyAppsTemporaryDirectoryPath { get { return PrivateTempSubDirectoryPath; } }

    /// <summary>
    /// Null until InitializeWorkingDirsAndLogFile has created or verified the log file. Each write
    /// method tests LogFilePathAndName and returns if it is null, so logging before initialization,
    /// or after a failed one, is silently dropped.
    /// </summary>
    public static string MyAppsLogFilePathAndName { get { return LogFilePathAndName; } }

    private static string LogFilePathAndName = null;
    private static string PrivateTempSubDirectoryPath = null;
    /// <summary>
    /// The size limit is checked only during InitializeWorkingDirsAndLogFile, so within one run the
    /// file can grow past 65536 bytes.
    /// </summary>
    private static int MaxLogFileSizeK = 64;  // 64k
    private static string DividerLine = "________________________________________________________________" +
                                        "________";      // 72 character line

    /// <summary>
    /// Each directory level is stored separately. A failure at any level leaves that level and
    /// every level below it null.
    /// </summary>
    private static string WindowsTempDirectoryPath = null;
    private static string IxroDorTempDirectoryPath = null;
    private static string WindowsAppDataDirectoryPath = null;
    private static string TorleLioAppDataDirectoryPath = null;
    private static string IxroDorAppDataDirectoryPath = null;

    /// <summary>
    /// Appears in log lines, in the log and temp folder names, and in the warning box text. It
    /// stays null until initialization, so a message shown before then has an empty program name.
    /// </summary>
    private static string PrivateProgramName = null;


    // --------------------------------------------------------------------
    //     IxroDor public functions
    // --------------------------------------------------------------------
    //
    public static string GetIxroDorAppDataDirectoryPath()
    {
      // Returns null until initialization has created the whole application-data chain.
      return IxroDorAppDataDirectoryPath;
    }

    // =====================================================================
    //
    //     ExceptionHandler.  General error handling function.
    //     Called from the exception block, with the exception error.
    //     Writes the failing method's class and name, together with
    //     the exception details, to the log file.
    //
    // =====================================================================
    //
    public static void ExceptionHandler(Exception e)
    {
      // GetBaseException follows the InnerException chain to the innermost exception, so the
      // method named in the log is where the root failure arose. The e.ToString() output below
      // still records the full chain.
      Exception baseException = e.GetBaseException();

      // TargetSite can be null, for example on an exception that was never thrown; the class
      // and name are then left empty.
      System.Reflection.MethodBase mb = baseException.TargetSite;

      string smb = string.Format("Method Class.Name: {0}.{1}",
          mb?.DeclaringType, mb?.Name);

      string output = String.Format("\r\n\r\n{0}\r\n{1}\r\n", smb, e.ToString());

      // drawline and timestamp are both true, so the entry is a divider followed by a timestamped
      // line that carries the whole block.
      WriteMsgToLogFile(output, true, true);
    }

    // =====================================================================
    public static void WriteDividerLineToLogFile()
    {
      if (LogFilePathAndName == null)
      { return; }

      // File.AppendText creates the file if it is missing. The file is opened and closed on each
      // call, so it is never held open between writes. I/O exceptions are not caught here and
      // reach the caller.
      using (TextWriter tw = File.AppendText(LogFilePathAndName))
      {

        string s = "\r\n" + DividerLine + "\r\n";

        tw.Write(s);

        tw.Flush();
        tw.Close();
      }
    }

    // =====================================================================
    public static void WriteBlankLineToLogFile()
    {
      if (LogFilePathAndName == null)
      { return; }

      using (TextWriter tw = File.AppendText(LogFilePathAndName))
      {

        tw.Write("\r\n");

        tw.Flush();
        tw.Close();
      }
    }

    // =====================================================================
    public static void WriteStartupMsgToLogFile(string logmsg)
    {
      if (LogFilePathAndName == null)
      { return; }

      using (TextWriter tw = File.AppendText(LogFilePathAndName))
      {

        string s;

        // The date and time use the current culture's short date and long time formats. The
        // "******" marker sets startup lines apart from the four-blank indent used by ordinary
        // timestamped messages.
        s = System.DateTime.Now.ToShortDateString() + " " +
            System.DateTime.Now.ToLongTimeString() + " " +
            PrivateProgramName + ": ****** " +
            logmsg + "\r\n";

        tw.Write(s);

        tw.Flush();
        tw.Close();
      }
    }

    // =====================================================================
    public static void WriteMsgToLogFile(string logmsg)
    {
      // This overload drops null and empty messages. The three-argument overload writes an empty
      // line for String.Empty instead.
      if (logmsg == null || logmsg == String.Empty)
      { return; }

      WriteMsgToLogFile(logmsg, false, false);
    }

    // =====================================================================
    public static void WriteMsgToLogFile(string logmsg, bool drawline, bool timestamp)
    {
      if (LogFilePathAndName == null)
      { return; }
      // A null message with either flag set is still written: as a divider plus an empty line, or
      // as a timestamped line with no text.
      if (logmsg == null && drawline == false && timestamp == false)
      { return; }
      if (logmsg == null)
      { logmsg = String.Empty; }

      using (TextWriter tw = File.AppendText(LogFilePathAndName))
      {

        if (drawline == true)
        {
          tw.Write("\r\n" + DividerLine + "\r\n");
        }
        if (timestamp == true)
        {
          // The result looks like "<short date> <long time> <ProgramName>:    <message>".
          tw.Write(System.DateTime.Now.ToShortDateString() + " " +
              System.DateTime.Now.ToLongTimeString() + " " +
              PrivateProgramName + ":    " +    // 4 blanks indent
              logmsg + "\r\n");
        }
        else
        {
          tw.Write(logmsg + "\r\n");
        }

        tw.Flush();
        tw.Close();
      }
    }

    //     --------------------------------------------------------
    //
    //     Public function to initialize the working directories at
    //     program startup.
    //
    //     Program will not run if these directory creation calls
    //     are not executed, as *all* of the file access functions
    //     use these path variables.
    //
    //     Each program passes in a "unique" program name to this
    //     function so the log and temp files handled here don't
    //     get confused between the programs.  This way, a single
    //     log file under one Windows account per program works
    //     perfectly when the off-shoot filter programs are running
    //     simultaneously.
    //
    //     Also saves the programname in a "private" variable for
    //     the file access functions to use to create the log and
    //     temp files.
    //
    //     --------------------------------------------------------
    //
    public static void InitializeWorkingDirsAndLogFile(string ProgramName)
    {
      // Storage for the error string until we are completely done
      // creating the working directories and log file.

      string PostLogErrString = null;

      // A null or empty name returns before any state is set. Every path stays null, and all
      // logging and temp-folder use stays off.
      if (ProgramName == null)
      { return; }
      if (ProgramName == String.Empty)
      { return; }

      PrivateProgramName = ProgramName;

      //
      //  --------  Create (if necessary) the ixrodor "application data" directory
      //

      try
      {
        // ApplicationData is the per-user roaming folder, so each Windows account gets its own log
        // files.
        WindowsAppDataDirectoryPath = System.Environment.GetFolderPath(
            Environment.SpecialFolder.ApplicationData);

        if (WindowsAppDataDirectoryPath != null)
        {
          // The chain is ApplicationData\GarroNix\IxroDor; each level is tried only when the
          // one above it returned a path.
          TorleLioAppDataDirectoryPath = CreateSubDirectory(WindowsAppDataDirectoryPath,
              "GarroNix");
          if (TorleLioAppDataDirectoryPath != null)
          {
            IxroDorAppDataDirectoryPath = CreateSubDirectory(TorleLioAppDataDirectoryPath,
                "IxroDor");
            if (IxroDorAppDataDirectoryPath != null)
            {
              // --------------------------------------------------------
              //     Initialize the logfile
              // --------------------------------------------------------
              //

              try
              {
                // For a ProgramName of "Demo", the log is Demo.log inside the innermost
                // application-data folder.
                LogFilePathAndName = System.IO.Path.Combine(IxroDorAppDataDirectoryPath,
                    PrivateProgramName + ".log");

                System.IO.FileInfo fi = new System.IO.FileInfo(LogFilePathAndName);

                if (fi.Exists == true)
                {
                  // The limit is 64 * 1024 = 65536 bytes. A 70000-byte file is deleted and started
                  // afresh, while a file of exactly 65536 bytes is kept and appended to.
                  if (fi.Length > (MaxLogFileSizeK * 1024))
                  {
                    fi.Delete();    // We'll just re-create it below

                    // CreateLogFile writes a banner header and leaves the file closed, ready for
                    // the append calls.
                    CreateLogFile();
                  }
                }
                else
                {
                  CreateLogFile();
                }

                // We just created the log file - so check if it is there

                System.IO.FileInfo finfo = new System.IO.FileInfo(LogFilePathAndName);

                // A fresh FileInfo is used because fi cached its Exists value before the file was
                // created.
                if (finfo.Exists != true)
                {
                  throw new Exception("Error creating logfile for " + PrivateProgramName);
                }
              }
              catch (Exception e)
              {
                TempDirectoryErrorMsg(PrivateProgramName + " log file maintenance error!", e.ToString());
                // Clearing the path turns logging off for the rest of the run, instead of letting
                // later writes fail against a broken file.
                LogFilePathAndName = null;
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        // This outer handler resets the whole application-data chain and the log path. Later code
        // then sees null everywhere rather than a partial chain.
        TempDirectoryErrorMsg("Windows Application Data directory cannot be found/accessed!", e.ToString());
        WindowsAppDataDirectoryPath = null;
        IxroDorAppDataDirectoryPath = null;
        TorleLioAppDataDirectoryPath = null;
        LogFilePathAndName = null;
      }

      //
      //  ---------  Initialize the Temp directories
      //

      try
      {
        // GetTempPath returns the current user's temp folder path, ending in a backslash.
        WindowsTempDirectoryPath = System.IO.Path.GetTempPath();

        if (WindowsTempDirectoryPath != null)
        {
          // The temp chain is <temp>\IxroDor\<ProgramName>, one private folder per program so
          // programs running at the same time do not clear each other's files.
          IxroDorTempDirectoryPath = CreateSubDirectory(WindowsTempDirectoryPath, "IxroDor");
          if (IxroDorTempDirectoryPath != null)
          {
            PrivateTempSubDirectoryPath = CreateSubDirectory(IxroDorTempDirectoryPath,
                PrivateProgramName);

            if (PrivateTempSubDirectoryPath != null)
            {
              try
              {
                System.IO.DirectoryInfo diPrivateTemp = new System.IO.DirectoryInfo(PrivateTempSubDirectoryPath);

                // This clears the previous run's leftovers. Read-only attributes on the top-level
                // files are reset first, because DirectoryInfo.Delete(true) fails on read-only
                // files.
                if (diPrivateTemp.Exists == true)
                {
                  FileInfo[] files = diPrivateTemp.GetFiles();

                  for (int i = 0; i < files.Length; i++)
                  {
                    if ((files[i].Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                      files[i].Attributes = FileAttributes.Normal;
                    }
                  }
                  files = null;
                  diPrivateTemp.Delete(true);
                }
              }
              catch (Exception e2)
              {
                // A failed clean-up is not fatal. The error text is kept and logged at the end,
                // and the next block still tries to make sure the folder exists.
                PostLogErrString = e2.ToString();
              }

              try
              {
                // A new DirectoryInfo is used because the earlier instance's Exists value was
                // cached before the Delete.
                System.IO.DirectoryInfo diPrivateTemp = new System.IO.DirectoryInfo(PrivateTempSubDirectoryPath);

                if (diPrivateTemp.Exists == false)
                {
                  diPrivateTemp.Create();
                }
              }
              catch (Exception e)
              {
                TempDirectoryErrorMsg(PrivateProgramName +
                    " temporary directory cannot be created/accessed!", e.ToString());
                // With this null, MyAppsTemporaryDirectoryPath returns null to every caller for
                // the rest of the run.
                PrivateTempSubDirectoryPath = null;
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        TempDirectoryErrorMsg("Windows temporary directory cannot be found/accessed!", e.ToString());
        WindowsTempDirectoryPath = null;
        IxroDorTempDirectoryPath = null;
        PrivateTempSubDirectoryPath = null;
      }

      // This goes through the one-argument overload, so it is dropped without notice if the log
      // file could not be set up.
      if (PostLogErrString != null)
      {
        WriteMsgToLogFile(PostLogErrString);
      }
    }

    // =====================================================================
    private static string CreateSubDirectory(string rootpath, string newdir)
    {
      // Returns the combined path once the folder is known to exist, or null on any failure.
      // Failures are reported to the user in a message box and are never thrown to the caller.
      string newpath = null;

      try
      {
        newpath = System.IO.Path.Combine(rootpath, newdir);

        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(newpath);

        if (di.Exists == false)
        {
          di.Create();
        }

        // The folder state is read again through a new instance, because the first DirectoryInfo
        // cached Exists before Create ran.
        System.IO.DirectoryInfo diTest = new System.IO.DirectoryInfo(newpath);

        if (diTest.Exists == true)
        {
          return newpath;
        }
        else
        {
          throw new Exception("Error creating sub-directory");
        }
      }
      catch (Exception e)
      {
        // newpath is still null only when Path.Combine itself threw, so the path shown in the
        // message is joined by hand.
        if (newpath == null)
        {
          newpath = rootpath + "\\" + newdir;
        }
        TempDirectoryErrorMsg("IxroDor directory '" + newpath + "' cannot be created!", e.ToString());

        return null;
      }
    }

    // =====================================================================
    private static void TempDirectoryErrorMsg(string wmsg, string emsg)
    {
      // The modal box blocks the calling thread until OK is pressed, so initialization pauses at
      // every failure it reports.
      System.Windows.Forms.MessageBox.Show(
          "WARNING:  A problem occurred accessing one of the \"temporary\" directories needed by the " +
          PrivateProgramName + " program.  Read/Write access to these directories are necessary for the IxroDor " +
          PrivateProgramName + " to operate correctly!\n\n" +
          "Please contact your system administrator to resolve this problem.\n\n" +
          "The following information was reported by Windows and/or " +
          PrivateProgramName + " -\n\n" +
          "   WSOutlook:  " + wmsg + "\n\n" +
          "   Windows:    " + emsg,
          "IxroDor",
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Warning);
    }

    // =====================================================================
    private static void CreateLogFile()
    {
      // File.CreateText overwrites any existing file. That is what lets the size check in
      // InitializeWorkingDirsAndLogFile start a fresh log after deleting the old one.
      TextWriter tw = File.CreateText(LogFilePathAndName);

      tw.WriteLine("*****");
      tw.WriteLine("***** " + PrivateProgramName + ".log - Created " +
          System.DateTime.Now.ToLongDateString() + " at " +
          System.DateTime.Now.ToLongTimeString());
      tw.WriteLine("*****");
      tw.WriteLine("***** IxroDor " + PrivateProgramName + " Log File.");
      tw.WriteLine("***** This file will be automatically deleted and re-created");
      tw.WriteLine("***** when it's size exceeds " + MaxLogFileSizeK.ToString() + "k bytes.");
      tw.WriteLine("*****");
      tw.WriteLine("***** It is normal for this file to contain \"exception\" messages.");
      tw.WriteLine("***** These are NOT necessarily errors.");
      tw.WriteLine("***** It is NOT necessary to do anything with this file.");
      tw.WriteLine("***** This file may be freely deleted at any time.");
      tw.WriteLine("*****");
      tw.WriteLine("*****");
      tw.WriteLine("");

      tw.Flush();
      tw.Close();
    }

    // =====================================================================
    [Conditional("WSTEST")]
    public static void TraceToLogFile(string tracemsg)
    {
      // Because of Conditional("WSTEST"), calls compiled without the WSTEST symbol are removed,
      // and their argument expressions are not evaluated either.
      WriteMsgToLogFile("  TRACE: " + tracemsg);
    }

    // =====================================================================
    [Conditional("DEBUG")]
    public static void PopupDebugInfoBalloon(String msg, String title, UInt32 timeout)
    {
    }
  }

  // -------------------------------------------------------------------------
  //
  // Low level miscellaneous functions that have no business being in other
  // objects.
  //
  public sealed class WSMisc
  {
    /// <summary>
    /// Private constructor - declared like this to prevent instantiation
    /// </summary>
    private WSMisc() { }

    /// <summary>
    /// Returns the currently executing method of the
    /// assembly you call it from, as Class.Method
    /// </summary>
    /// <returns>A string containing the currently executing method</returns>
    public static string GetThisMethodsName()
    {
      // Frame 0 is this method and frame 1 is its caller. A call made from Form1.Save therefore
      // returns "Form1.Save".
      StackFrame sf = new StackFrame(1, true);

      return sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name;
    }

    /// <summary>
    /// Returns the Name of the method which called the current method,
    /// as Class.Method.
    /// </summary>
    /// <returns>A string containing the name of the calling method.</returns>
    public static string GetCallingMethodsName()
    {
      // Frame 2 is the caller's caller. If A.Run calls B.Save, and B.Save calls this method, the
      // result is "A.Run".
      StackFrame sf = new StackFrame(2, true);

      return sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name;
    }
    /// <summary>
    /// Returns targetPath\baseFileName if no file has that name. Otherwise it tries name_1.ext,
    /// name_2.ext and so on, returning the first name not taken. Invalid input and running out of
    /// tries raise exceptions.
    /// </summary>
    static public string GetUniqueFullFileName(string targetPath, string baseFileName)
    {
      int maxAttempts = 999;
      // attempts is post-incremented when each candidate is built, then tested after the existence
      // check. Candidates _1 through _998 are tried, and the exception is thrown once _998 is also
      // taken.
      int attempts = 1;

      try
      {
        if (string.IsNullOrEmpty(targetPath) || string.IsNullOrEmpty(baseFileName))
        {
          throw new Exception("GetUniqueFullFileName called with null or empty argument!");
        }

        DirectoryInfo di = new DirectoryInfo(targetPath);
        if (!di.Exists)
        {
          throw new Exception(string.Format("GetUniqueFullFileName() TargetPath not found: {0}!", targetPath));
        }

        string fileBaseName = Path.GetFileNameWithoutExtension(baseFileName);
        string fileExt = Path.GetExtension(baseFileName);

        // A name without an extension is rejected: "report" has an empty extension. So is a name
        // that is only an extension: ".txt" has an empty base name.
        if (string.IsNullOrEmpty(fileBaseName) || string.IsNullOrEmpty(fileExt))
        {
          throw new Exception(string.Format("GetUniqueFullFileName() Invalid baseFileName: {0}!", baseFileName));
        }

        string testPathName = Path.Combine(targetPath, baseFileName);
        if (!File.Exists(testPathName))
        {
          return testPathName;
        }

        while (true)
        {
          string newTestPathName = Path.Combine(targetPath, string.Format("{0}_{1}{2}", fileBaseName, attempts++, fileExt));
          if (!File.Exists(newTestPathName))
          {
            return newTestPathName;
          }

          if (attempts >= maxAttempts)
          {
            throw new Exception(string.Format("Too many attempts ({0}) to create unigue file name!", maxAttempts));
          }
        }

      }
      catch (System.Exception ex)
      {
        throw ex;
      }
    }
  }

  // -------------------------------------------------------------------------
  public sealed class WSRegistry
  {
    private WSRegistry()
    { // Private Constructor prevents instances of 'WSRegistry' ...
      // All of the methods are 'static' methods
    }

    /// <summary>
    /// Returns the WNSRCHDIR value from HKEY_CURRENT_USER as text. It returns an empty string when
    /// either the key or the value is missing.
    /// </summary>
    public static string GetIxroDorDir()
    {
      string sWnSrchDir = "";

      try
      {
        string sSubKey = @"Software\GarroNix\IxroDor";
        string sValName = "WNSRCHDIR";

        Microsoft.Win32.RegistryKey NewKey = null;

        // Reads only HKEY_CURRENT_USER. The key is closed once its value is read.
        NewKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sSubKey);

        if (NewKey == null)
        {
          // The IxroDor key doesn't exist ...

          return sWnSrchDir;
        }

        // Check if value exists ...

        string[] ValueNames = NewKey.GetValueNames();

        bool bValExists = false;

        // == compares ordinally and case-sensitively, so only a value named exactly WNSRCHDIR is
        // found.
        foreach (string s in ValueNames)
        {
          if (s == sValName)
          {
            bValExists = true;

            break;
          }
        }

        if (bValExists)
        {
          object Value = NewKey.GetValue(sValName);

          // GetValue returns an object, and ToString turns it into text. A string value comes back
          // unchanged, and a DWORD comes back as its decimal digits.
          sWnSrchDir = Value.ToString();
        }

        NewKey.Close();
      }
      catch (Exception e) { throw e; }

      return sWnSrchDir;
    }

    /// <summary>
    /// The add-in's own subkey sits under the IxroDor key, and a missing key or missing value
    /// means the add-in is enabled.
    /// </summary>
    public static bool IsAddinDisabled(string sAddinName)
    {
      string sSubKey = @"Software\GarroNix\IxroDor\" + sAddinName;
      string sValName = "Disabled";
      bool bIsDisabled = false;

      try
      {
        Microsoft.Win32.RegistryKey NewKey = null;

        NewKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sSubKey);

        if (NewKey == null)
        {
          // The Addin's  key doesn't exist ...

          return bIsDisabled;
        }

        // Check if value exists ...

        string[] ValueNames = NewKey.GetValueNames();

        bool bValExists = false;

        foreach (string s in ValueNames)
        {
          if (s == sValName)
          {
            bValExists = true;

            break;
          }
        }

        if (bValExists)
        {
          object Value = NewKey.GetValue(sValName);

          string sValue = Value.ToString();

          // A DWORD of 1 reads as "1", so the add-in counts as disabled. Zero or a negative number
          // leaves it enabled. Text that is not a number makes Convert.ToInt32 throw
          // FormatException, which reaches the caller.
          int nVal = Convert.ToInt32(sValue);

          if (nVal > 0)
          {
            bIsDisabled = true;
          }
        }

        NewKey.Close();
      }
      catch (Exception e) { throw e; }

      return bIsDisabled;
    }

  }

  // -------------------------------------------------------------------------
  public sealed class WSDateTime
  {
    /// <summary>
    /// The sentinel "no date" value. It is the same calendar date that StripDateComponent fills in.
    /// </summary>
    public static DateTime WSNull = new DateTime(1899, 1, 1, 0, 0, 0);

    private WSDateTime() { }     // no instantiation

    public static DateTime StripTimeComponent(DateTime dt)
    {
      // Hours, minutes and seconds are zeroed, and milliseconds and ticks are lost as well. The
      // result's Kind is Unspecified whatever the input's Kind was.
      return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
    }

    public static DateTime StripDateComponent(DateTime dt)
    {
      // Keeps the time of day to the whole second on the sentinel date, so milliseconds are
      // dropped.
      return new DateTime(1899, 1, 1, dt.Hour, dt.Minute, dt.Second);
    }

    public static DateTime CombineDateTime(DateTime date, DateTime time)
    {
      // The calendar date comes from date and the time of day from time. Milliseconds and Kind are
      // taken from neither.
      return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
    }

    // ---------------------------------------------------------------------------
    public static bool DateTimesRoughlyEqual(DateTime BaseDateTime,
        DateTime DateTimeToTest, int PlusMinusSeconds)
    {
      try
      {
        // The cast truncates toward zero before the strict comparison. With PlusMinusSeconds 5, a
        // difference of 4.9 s becomes 4 and matches, while 5.2 s becomes 5 and does not. A
        // tolerance of 0 never matches.
        long l = (long)Math.Abs((DateTimeToTest - BaseDateTime).TotalSeconds);

        return (l < PlusMinusSeconds);
      }
      catch (Exception e) { throw e; }
    }

    // ---------------------------------------------------------------------------

    public static bool DateTimesRoughlyEqual(DateTime BaseDateTime,
        DateTime DateTimeToTest, int PlusMinusSeconds, int RecurringPeriodSeconds)
    {
      // Return true if the DateTimeToTest is 'plus minus' some number of seconds away from
      // the base date (over some repeating period, like a month, or a year or ...)
      //
      // Note the BaseDateTime need not contain the repeating period elements; in fact,
      // the base date-time object generates the pattern, and can be totally arbitrary.

      try
      {
        // Remainder of the signed elapsed seconds, moved into [0, period): C# % keeps the
        // dividend's sign, so the period is added before the second %. Example: period 86400,
        // test 90 s after base gives 90; 100 s before gives 86300.
        long TotalSeconds = ((long)(DateTimeToTest - BaseDateTime).TotalSeconds % RecurringPeriodSeconds + RecurringPeriodSeconds) % RecurringPeriodSeconds;

        // A remainder above the tolerance is folded onto its distance to the next period boundary.
        // With period 86400 and tolerance 300, a remainder of 86300 becomes 100 and matches. A
        // remainder of 300 or less is left as it is.
        TotalSeconds = (TotalSeconds > PlusMinusSeconds) ? RecurringPeriodSeconds - TotalSeconds : TotalSeconds;

        // The comparison is strict, so a distance exactly equal to PlusMinusSeconds is not a
        // match. A RecurringPeriodSeconds of zero makes the % above throw DivideByZeroException.
        return (Math.Abs(TotalSeconds) < PlusMinusSeconds);
      }
      catch (Exception e) { throw e; }
    }
  }

}  // End namespace WSCommon
