/*
 * Defines fixed-layout structures that carry person, document, keyword, synonym and name/address
 * data across a native marshaling boundary, and a logger that also prepares per-program working
 * directories. Constructing WSLogFile creates two nested folders under the user's application data
 * folder and puts the program's log file there. It deletes the log and writes a new header when
 * the log has grown too big, then empties and re-creates the program's folder under the Windows
 * temp path. Every write method appends to the log by path and returns at once when setup left
 * that path null. Each setup failure shows a modal warning box instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Win32;


namespace WSCommon
{
   // This structure is also defined in CommonDupCheck.cs
   // ----------------------------------------------------------
   [StructLayoutAttribute(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=1)]
   public struct ImpDoc   // Person/doc package used in main duplicate
   {                      //   checking function.
      /// <summary>
      /// Sequential layout with Pack=1 places the fields in declaration order with no padding, so
      /// reordering, adding or resizing a field changes the bytes the receiving component reads.
      /// </summary>
      public int    hWndParent;
      public int    nEntID;
      public int    nReplicID;
      public int    nIsPrimary;
      /// <summary>
      /// ByValTStr embeds a fixed inline buffer of SizeConst characters that includes the
      /// terminator, so this path holds at most 260 characters and longer values are cut off when
      /// marshaled.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
      public string SourceNameAndPath;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
      public string ImportedNameAndPath;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
      public string Desc;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
      public string EntType;
      public int    nAddWSResume;
      public int    nProcessKW;
      /// <summary>
      /// A bool field marshals by default as a 4-byte Win32 BOOL, not a single byte.
      /// </summary>
      public bool   bIncludeFNInDesc;

   }  // ImpDoc
   // ----------------------------------------------------------

   public struct DupCheckOptions
   {                         // When calling the component to perform a
      /// <summary>
      /// The struct holds no instance data and is never marshaled; it only groups these named
      /// integer values.
      /// </summary>
      public const int Silent                    = 0;         // duplicate check, the first parameter passed
      public const int DialogWithDocOptions      = 1;         // is a bit mask to determine the type of
      public const int Insert                    = 2;         // duplicate check to be perform and whether
      public const int DialogWithoutDocOptions   = 3;         // there should be user input (dialogs).
      public const int DialogLookupWithDocOptions = 4;        // These constants are used to construct
      public const int DialogLookupWithoutDocOptions = 5;     // the bit mask.
      public const int DialogAddSkipCancel       = 6;
   }                                           // DupCheckOptions


   // This structure is also defined in CommonAddPersons.cs
   // ----------------------------------------------------------
   [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=1)]
   public struct AddPersonsOptions
   {
      /// <summary>
      /// With CharSet.Auto each character is two bytes on Unicode Windows, so a 31-character buffer
      /// such as StaffRep takes 62 bytes and holds at most 30 characters.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string StaffRep;
      public int                                           Category;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 61)] public string Status;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string Type;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string Class;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 121)]public string Source;
      public int                                            DupAction;
      public int                                            SourceCode;

   }  // AddPersonsOptions
   // ----------------------------------------------------------

   // When a the CommonAddPersons component is called, the
   // AddPersonsSourceCodes.* constants may be passed to
   // identify the source of the call and in turn, which database
   // addresses may be returned.
   public struct AddPersonsSourceCodes
   {
      /// <summary>
      /// Numbering starts at 1, so a zero SourceCode matches none of these names.
      /// </summary>
      public const int WSMain                 = 1;
      public const int WSResume               = 2;
      public const int WSProcessor            = 3;
      public const int WSWord                 = 4;
      public const int WSOutlook              = 5;
      public const int WSBatch                = 6;

   }  // AddPersonsSourceCodes

   // This structure is also defined in CommonProcessResume.cs
   // ----------------------------------------------------------
   [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=1)]
   public struct KWResults   // KWResults - Keyword element returned by ProcessResume component
   {
      /// <summary>
      /// The keyword holds up to 64 characters and the category up to 32, each buffer keeping one
      /// slot for the terminator.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 65)]     public string szKW;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 33)]     public string szCat;
      public int nThisHitCount;
      public int nSynHitCount;

   }  // KWResults
   // ----------------------------------------------------------


   // This structure is also defined in CommonProcessResume.cs
   // ----------------------------------------------------------
   [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto, Pack=1)]
   public struct SynResults   // SynResults - Synonym element returned by Processor component
   {
      /// <summary>
      /// Keyword and category use the same buffer sizes as KWResults, with an added 65-character
      /// synonym buffer between them.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 65)]     public string szKW;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 65)]     public string szSyn;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 33)]     public string szCat;
      public int nThisHitCount;

   }  // SynResults
   // ----------------------------------------------------------

   // Defines the object that enables a program to use the CommonProcessResume component
   // to extract the text from a resume document and return results of processing to the caller.
   // The caller is responsible for setting to the first group of data to a length sufficient
   // to contain the name and path of the resume document.
   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
   public struct WSResTextStruct
   {
      /// <summary>
      /// IntPtr is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one, so the byte offset of
      /// every later field depends on process bitness.
      /// </summary>
      public int    nPtrType;      // The type of pPtr. 0 = pointer to a NULL terminated string of TCHARs; 1 = pointer to a blob of bytes.
      public IntPtr pPtr;          // Pointer to the document information to be processed.
      public int    nID;           // The ID of the person.
      public int    nSrcCode;      // The representative.
      public int    nIsPrimary;    // The document indicator.
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 31)]  
      public string sCreatedBy;     // The created by value.
      /// <summary>
      /// The file name buffer keeps one of its 251 characters for the terminator, leaving room for
      /// 250.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=251)]
      public string sFileName;      // The extracted text file name. 
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst = 65)] 
      public string sDesc;          // The description to assign to the resume.
      public int    nReplicID;      // The expected Replication ID.

   }  // WSResTextStruct

   /// <summary>
   /// The ten inline buffers total 1174 characters (20+80+80+80+250+250+60+80+20+254), which is
   /// 2348 bytes when marshaled as Unicode.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
   public struct NameAddr
   {
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=20)]  
      public string Honorific;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=80)] 
      public string First;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=80)] 
      public string Middle;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=80)] 
      public string Last;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=250)]
      public string Addr1;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=250)]
      public string Addr2;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=60)] 
      public string City;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=80)] 
      public string State;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=20)] 
      public string Zip;
      [MarshalAs(UnmanagedType.ByValTStr,SizeConst=254)] 
      public string Email;

   }  // NameAddr


   /// <summary>
   /// The log file is reopened and closed on every write, so no file handle is held between calls
   /// and each entry is on disk once its call returns.
   /// </summary>
   public class WSLogFile
   {
      /// <summary>
      /// The argument serves as the program name, the log file's base name and the temp subfolder's
      /// name; a null or empty value leaves every path null, so all later writes do nothing.
      /// </summary>
      public WSLogFile(string LogFileNameBase)
      {
         InitializeWorkingDirsAndLogFile(LogFileNameBase);
      }

      /// <summary>
      /// Null here means logging is off; each write method checks it first and returns quietly.
      /// </summary>
      private string LogFilePathAndName;
      private string PrivateTempSubDirectoryPath;
      private string WindowsTempDirectoryPath;
      private string IxroDorTempDirectoryPath;
      private string WindowsAppDataDirectoryPath;
      private string TorleLioAppDataDirectoryPath;
      private string IxroDorAppDataDirectoryPath;
      private string PrivateProgramName;
      /// <summary>
      /// Used both as the reset threshold (512 × 1024 = 524288 bytes) and in the header text
      /// written by CreateLogFile, so changing it keeps the two in step.
      /// </summary>
      private int    MaxLogFileSizeK=512;
      private string DividerLine = "________________________________________________________________________";


      //--------------------------------------------------------------------------
      //   Public members
      //--------------------------------------------------------------------------
      public string MyAppsTemporaryDirectoryPath
      {
         // Null when the temp subfolder could not be created or checked during construction.
         get { return PrivateTempSubDirectoryPath; }
      }

      /// <summary>
      /// Null when logging could not be set up, for example when the application data folder was
      /// unreachable.
      /// </summary>
      public string MyAppsLogFilePathAndName
      {
         get { return LogFilePathAndName; }
      }

      //==========================================================================
      //  Exception Handler
      //
      public void ExceptionHandler(Exception e)
      {
         // The two leading line breaks plus the divider and timestamp added by the three-argument
         // overload set each exception apart from ordinary entries.
         string ExceptionToLog = "\r\n\r\n" + e.ToString() + "\r\n";
         WriteMsgToLogFile(ExceptionToLog, true, true);

      } // ExceptionHandler 



      public void WriteDividerLineToLogFile()
      {
         // Returns without writing when logging was not set up, matching the other write methods.
         if (LogFilePathAndName == null) return;

         // File.AppendText creates the file when it is missing, so a log deleted while the program
         // runs is re-created without the header.
         using (TextWriter LogFileStreamWriter = File.AppendText(LogFilePathAndName))
         {

            string MsgToLog = "\r\n" + DividerLine + "\r\n";
            LogFileStreamWriter.Write(MsgToLog);

            LogFileStreamWriter.Flush();
            LogFileStreamWriter.Close();
         }

      } // WriteDividerLineToLogFile

      //--------------------------------------------------
      // 
      //
      public void WriteBlankLineToLogFile()
      {
         if (LogFilePathAndName == null) return;

         using (TextWriter LogFileStreamWriter = File.AppendText(LogFilePathAndName))
         {
            LogFileStreamWriter.Write("\r\n");

            LogFileStreamWriter.Flush();
            LogFileStreamWriter.Close();
         }

      } // WriteBlankLineToLogFile


      // --------------------------------------------------
      // Used to write startup milestone messages to the
      // program log file. Log messages are appended with
      // the current date and time.
      //
      public void WriteStartupMsgToLogFile(string logmsg)
      {
         if (LogFilePathAndName == null) return;

         using (TextWriter LogFileStreamWriter = File.AppendText(LogFilePathAndName))
         {
         
            // The "******" marker sets startup milestones apart from ordinary timestamped entries,
            // which use spaces after the program name; date and time formats follow the current
            // culture.
            string MsgToLog =       DateTime.Now.ToShortDateString() + " " 
                                  + DateTime.Now.ToLongTimeString() + " " 
                                  + PrivateProgramName + ": ****** "
                                  + logmsg + "\r\n";
            LogFileStreamWriter.Write(MsgToLog);

            LogFileStreamWriter.Flush();
            LogFileStreamWriter.Close();
         }

      } // WriteStartupMsgToLogFile



      // --------------------------------------------------
      // 
      public void WriteMsgToLogFile(string logmsg)
      {
         // A null or empty message writes nothing here, whereas the three-argument overload writes
         // a bare line break for an empty message.
         if ( logmsg == null || logmsg == string.Empty ) return;
         WriteMsgToLogFile(logmsg, false, false);
      }



      // --------------------------------------------------
      // 
      public void WriteMsgToLogFile(string logmsg, bool drawline, bool timestamp)
      {
         if (LogFilePathAndName == null) return;
         // A null message with no divider and no timestamp has nothing to write, but a null
         // message with a divider still writes the divider.
         if (logmsg == null && drawline == false && timestamp == false) return;

         // Replacing null with an empty string lets the concatenations below run, so a
         // divider-only call writes the divider followed by a blank line.
         if (logmsg == null)
            logmsg = string.Empty;

         using (TextWriter LogFileStreamWriter = File.AppendText(LogFilePathAndName))
         {

            // The divider goes before the message so it heads the entry it introduces.
            if (drawline == true)
               LogFileStreamWriter.Write("\r\n" + DividerLine + "\r\n");

            if (timestamp == true)
            {
               // Example: with program name "App", a timestamped call writes the short date, long
               // time, "App:", four spaces and the message on one line.
               LogFileStreamWriter.Write( DateTime.Now.ToShortDateString() + " " 
                                          + DateTime.Now.ToLongTimeString() + " " + PrivateProgramName + ":    "
                                          + logmsg + "\r\n");
            }
            else
            {
               LogFileStreamWriter.Write(logmsg + "\r\n");
            }

            LogFileStreamWriter.Flush();
            LogFileStreamWriter.Close();
         }

      } // WriteMsgToLogFile

      //==========================================================================
      // 
      [Conditional("WSTEST")]
      public void TraceToLogFile( string tracemsg )
      {
         // Conditional("WSTEST") makes the compiler drop every call to this method unless WSTEST
         // is defined, so trace text is not even built in other builds.
         WriteMsgToLogFile("  TRACE: " + tracemsg);
      }

      //==========================================================================
      // 
      [Conditional("DEBUG")]
      public void PopupDebugInfoBalloon(string msg, string title, uint timeout )
      {
      } // PopupDebugInfoBalloon


      //==========================================================================
      //
      private void InitializeWorkingDirsAndLogFile( string ProgramName )
      {
         string SysErrMsg = null;

         // Leaves every path null, which turns all logging into no-ops and makes both public
         // properties return null.
         if (ProgramName == null) return;
         if (ProgramName == string.Empty) return;
         PrivateProgramName = ProgramName;

         // Setup main log directory - in the company folder
         //-------------------------------------------------------

         try
         {
            // Log setup runs before temp folder setup so that any error met while clearing the
            // temp folder can be written to the log at the end.
            WindowsAppDataDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if (WindowsAppDataDirectoryPath != null)
            {
               // Each nested folder is created only if its parent was; CreateSubDirectory returns
               // null after showing its own warning, which ends this chain with LogFilePathAndName
               // still null.
               TorleLioAppDataDirectoryPath = CreateSubDirectory(WindowsAppDataDirectoryPath, "GarroNix");
               if (TorleLioAppDataDirectoryPath != null)
               {
                  IxroDorAppDataDirectoryPath = CreateSubDirectory(TorleLioAppDataDirectoryPath, "IxroDor");
                  if (IxroDorAppDataDirectoryPath != null)
                  {
                     // Setup the program's log file
                     //-------------------------------

                     try
                     {
                        // The log is named after the program, so programs sharing these folders
                        // each keep a separate log file.
                        LogFilePathAndName = Path.Combine(IxroDorAppDataDirectoryPath, PrivateProgramName + ".log");

                        FileInfo LogFileInfo = new FileInfo(LogFilePathAndName);

                        // Reset log file if it's too big
                        if (LogFileInfo.Exists)
                        {
                           // Example: a 524289-byte log is deleted and re-created with a fresh
                           // header, while one of exactly 524288 bytes is kept and appended to.
                           if (LogFileInfo.Length > (MaxLogFileSizeK * 1024))
                           {
                              LogFileInfo.Delete();
                              CreateLogFile();
                           }
                        }
                        else
                        {
                           CreateLogFile();
                        }

                        // Checks that the file is on disk after creation; throwing here sends a
                        // failed creation to the catch below so logging is turned off with a
                        // warning.
                        FileInfo TestLogExists = new FileInfo(LogFilePathAndName);
                        if (!TestLogExists.Exists)
                           throw new Exception("Error creating logfile for " + PrivateProgramName);

                     }
                     catch (Exception e)
                     {
                        // Clearing the path after the warning turns every later write into a no-op
                        // rather than letting each one throw.
                        TempDirectoryErrorMsg(PrivateProgramName + " log file maintenance error!", e.ToString());
                        LogFilePathAndName = null;
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            TempDirectoryErrorMsg("Windows Application Data directory cannot be found/accessed!", e.ToString());
            WindowsAppDataDirectoryPath = null;
            IxroDorAppDataDirectoryPath = null;
            TorleLioAppDataDirectoryPath = null;
            LogFilePathAndName = null;
         }


         // Setup temporary directory paths
         //----------------------------------
         try
         {
            // Path.GetTempPath returns the current user's temp folder.
            WindowsTempDirectoryPath = Path.GetTempPath();
            if (WindowsTempDirectoryPath != null)
            {
               IxroDorTempDirectoryPath = CreateSubDirectory(WindowsTempDirectoryPath, "IxroDor");
               if (IxroDorTempDirectoryPath != null)
               {
                  // The program's subfolder sits inside a shared temp folder, so programs with
                  // different names do not clear each other's temp files.
                  PrivateTempSubDirectoryPath = CreateSubDirectory(IxroDorTempDirectoryPath, PrivateProgramName);
                  if (PrivateTempSubDirectoryPath != null)
                  {
                     // Now delete anything that might already exist here.
                     try
                     {
                        DirectoryInfo TempDirInfo = new DirectoryInfo(PrivateTempSubDirectoryPath);

                        if (TempDirInfo.Exists)
                        {
                           // Delete(true) can fail on read-only files, so the read-only flag is
                           // cleared on each file in the top level of the folder first.
                           FileInfo[] TempFiles = TempDirInfo.GetFiles();

                           for (int i = 0; i < TempFiles.Length; ++i)
                           if ((TempFiles[i].Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                              TempFiles[i].Attributes = FileAttributes.Normal;
                           TempFiles = null;
                           // Deletes the folder and everything in it, so each new instance starts
                           // with an empty temp folder and earlier temp files are lost.
                           TempDirInfo.Delete(true);
                        }
                     }
                     catch (Exception DirDeleteErr)
                     {
                        // A delete failure is only saved, with no message box, because the create
                        // step below may still succeed; the saved text is written to the log when
                        // setup ends.
                        SysErrMsg = DirDeleteErr.ToString();
                     }

                     try
                     {
                        // Create if it doesn't already exist.
                        DirectoryInfo TempDirInfo2 = new DirectoryInfo(PrivateTempSubDirectoryPath);
                        // Runs whether or not the delete succeeded, so a folder that could not be
                        // removed is reused with its old contents.
                        if (!TempDirInfo2.Exists)
                           TempDirInfo2.Create();
                     }
                     catch (Exception e)
                     {
                        TempDirectoryErrorMsg(PrivateProgramName + " temporary directory cannot be created/accessed!", 
                                              e.ToString());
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

         // Write out anything delete errors, etc..
         //
         if (SysErrMsg != null)
            WriteMsgToLogFile(SysErrMsg);
      }



      // Creates a sub-directory within the root path provided. Returns the
      // fully qualified path of the new directory, or null if directory not
      // created or it can't be verified to exist.
      //
      private string CreateSubDirectory(string rootpath, string newdir)
      {
         string NewDirectoryPath = null;

         try
         {
            // Path.Combine can throw on invalid path characters, which is why NewDirectoryPath may
            // still be null in the catch block.
            NewDirectoryPath = Path.Combine(rootpath, newdir);

            DirectoryInfo DirInfo = new DirectoryInfo(NewDirectoryPath);
            // Creating a folder that already exists is skipped, so repeated construction reuses
            // existing folders.
            if (!DirInfo.Exists)
               DirInfo.Create();

            // Now return the fully qualified path if directory exists.
            DirectoryInfo DirInfo2 = new DirectoryInfo(NewDirectoryPath);
            // A fresh DirectoryInfo is read because the first one cached its existence state
            // before Create ran; throwing on a missing folder routes to the same warning as any
            // other failure.
            if (DirInfo2.Exists)
               return NewDirectoryPath;
            else
               throw new Exception("Error creating sub-directory");

         }
         catch (Exception e)
         {
            // Builds a display-only path by plain concatenation so the warning can still name the
            // folder when Path.Combine itself failed.
            if (NewDirectoryPath == null) NewDirectoryPath = rootpath + "\\" + newdir;
            TempDirectoryErrorMsg("IxroDor directory '" + NewDirectoryPath + "' cannot be created!", e.ToString());
         }

         // Reached only after a warning has been shown; callers treat null as failure and stop
         // creating nested folders.
         return null;

      } // CreateSubDirectory


      private void TempDirectoryErrorMsg(string wmsg, string emsg)
      {
         // The message names the program three times and shows both the caller's description and
         // the exception text.
         string Msg = "WARNING:  A problem occurred accessing one of the \"temporary\" directories needed by the " +
                        PrivateProgramName + " program.  Read/Write access to these directories are necessary for the IxroDor " +
                        PrivateProgramName + " to operate correctly!" +
                        "\n\nPlease contact your system administrator to resolve this problem." +
                        "\n\nThe following information was reported by Windows and/or " + 
                        PrivateProgramName + " -" +
                        "\n\n   WSOutlook:  " + wmsg +
                        "\n\n   Windows:    " + emsg;
         
         // MessageBox.Show is modal, so construction blocks until the user dismisses each warning,
         // and several failures can show several boxes in a row.
         MessageBox.Show(Msg,"IxroDor",MessageBoxButtons.OK,MessageBoxIcon.Warning);

      } // TempDirectoryErrorMsg


      private void CreateLogFile()
      {
         // File.CreateText overwrites any existing file, so this call alone starts the log afresh.
         TextWriter NewLogStreamWriter = File.CreateText(LogFilePathAndName);
         NewLogStreamWriter.WriteLine("*****");
         NewLogStreamWriter.WriteLine("***** " + PrivateProgramName + ".log - Created " 
                                       + DateTime.Now.ToLongDateString() + " at " + DateTime.Now.ToLongTimeString());
         NewLogStreamWriter.WriteLine("*****");
         NewLogStreamWriter.WriteLine("***** IxroDor " + PrivateProgramName + " Log File.");
         NewLogStreamWriter.WriteLine("***** This file will be automatically deleted and re-created");
         // The header states the size limit taken from MaxLogFileSizeK, which is 512 as set here.
         NewLogStreamWriter.WriteLine("***** when it's size exceeds " + MaxLogFileSizeK.ToString() + "k bytes.");
         NewLogStreamWriter.WriteLine("*****");
         NewLogStreamWriter.WriteLine("*****");
         NewLogStreamWriter.WriteLine("");
         NewLogStreamWriter.Flush();
         NewLogStreamWriter.Close();
      }


   }  // WSLogFile

}  // WSCommon
