using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WSCommon
{
    public sealed class WSMisc
    {
        private WSMisc() { }
        // routine that returns the name of the calling method
        static public string GetThisMethodsName()
        {
            // Frame 1 is the caller of this method. JIT inlining can shift the frames, and then a
            // different name is returned.
            StackFrame sf = new StackFrame(1, true);
            return (sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name);
        }
        static public string GetCallingMethodsName()
        {
            // Frame 2 is the caller's caller.
            StackFrame sf = new StackFrame(2, true);
            return (sf.GetMethod().ReflectedType.Name + "." + sf.GetMethod().Name);
        }
        /// <summary>
        /// Returns targetPath\baseFileName if that file is free. Otherwise it tries name_1.ext,
        /// name_2.ext and so on, and throws once attempts reaches 999, so at most 998 suffixed
        /// names are tried. The file is not created, so another process can take the name between
        /// this check and the caller's write.
        /// </summary>
        static public string GetUniqueFullFileName(string targetPath, string baseFileName)
        {
            int maxAttempts = 999;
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

                // A name without an extension is rejected, so "resume" fails while "resume.doc" is
                // accepted.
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

    public sealed class WSRegistry
    {
        private WSRegistry() { }

        /// <summary>
        /// Returns "" when the key or the WNSRCHDIR value is missing under HKCU.
        /// </summary>
        static public string GetIxroDorDir()
        {
            string sReturnVal = "";

            try
            {
                string sSubKey = "Software\\GarroNix\\IxroDor";
                string sValue = "WNSRCHDIR";

                Microsoft.Win32.RegistryKey rk = null;

                // The opened key is never disposed.
                rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sSubKey);

                if (rk == null)
                {
                    return sReturnVal;
                }

                string[] names = rk.GetValueNames();
                bool found = false;

                foreach (string aname in names)
                {
                    if (aname == sValue)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    object tobj = rk.GetValue(sValue);
                    sReturnVal = tobj.ToString();
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return sReturnVal;
        }
        /// <summary>
        /// True only when the Disabled value parses as an integer greater than 0. A non-numeric
        /// value throws a FormatException.
        /// </summary>
        static public bool IsAddinDisabled(string sAddinName)
        {
            string sSubKey = "Software\\GarroNix\\IxroDor\\" + sAddinName;
            string sValue = "Disabled";

            bool bReturnVal = false;

            try
            {

                Microsoft.Win32.RegistryKey rk = null;

                rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sSubKey);

                if (rk == null)
                {
                    return bReturnVal;
                }

                string[] names = rk.GetValueNames();
                bool found = false;

                foreach (string aname in names)
                {
                    if (aname == sValue)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    object tobj = rk.GetValue(sValue);
                    string ss = tobj.ToString();

                    int nn = Convert.ToInt32(ss);
                    if (nn > 0)
                        bReturnVal = true;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return bReturnVal;
        }

    }

    public sealed class WSDateTime
    {
        private WSDateTime() { }
        // WSDateTime data
        public static DateTime WSNull = new DateTime(1899, 01, 01, 0, 0, 0);
        // WSDateTime functions
        public static DateTime StripTimeComponent(DateTime dt)
        {
            DateTime dt2 = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            return dt2;
        }

        public static DateTime StripDateComponent(DateTime dt)
        {
            // we do not have a defined null date for datetime, so we must set it to the lowest 
            // value for a valid sql server datetime, which is 1/1/1899
            DateTime dt2 = new DateTime(1899, 1, 1, dt.Hour, dt.Minute, dt.Second);
            return dt2;
        }

        public static DateTime CombineDateTime(DateTime date, DateTime time)
        {
            DateTime dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            return dt;
        }

        // compare date to a base date within X seconds
        public static bool DateTimesRoughlyEqual(DateTime BaseDateTime, DateTime DateTimeToTest, int PlusMinusSeconds)
        {
            try
            {
                long lag = (long)Math.Abs((DateTimeToTest - BaseDateTime).TotalSeconds);
                return (lag < PlusMinusSeconds);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        // a calling sample:  DateTimesRoughlyEqual(t1, t2, 1, (60*60*24), ). // same time, within 1 seconds, ignore day

        public static bool DateTimesRoughlyEqual(DateTime BaseDateTime, DateTime DateTimeToTest, int PlusMinusSeconds, int RecurringPeriodSeconds)
        {
            // ignores times and days, i.e. is the test time within the range of test time in the base time (recuring)
            // e.g. the test time and date are (roughly) equal at midnight every day/week/month/year
            try
            {
                long lag = Math.Abs((long)(DateTimeToTest - BaseDateTime).TotalSeconds % RecurringPeriodSeconds);
                lag = lag > PlusMinusSeconds ? RecurringPeriodSeconds - lag : lag;
                return (Math.Abs(lag) < PlusMinusSeconds);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }

    public sealed class WSString
    {
        private WSString() { }

        //WSString functions
        public static int TrimAndCompress(ref string InOut)
        {			// compress all whitespace, including the newline, etc. to 1 space and strip leading and trailing spaces
            // The pattern is rebuilt on every call, because the null check always passes.
            string compressPattern = null;
            if (string.IsNullOrEmpty(compressPattern))
            {
                StringBuilder patternString = new StringBuilder();
                patternString.Append("(?:\\s{2,}|\\s|' '");   // sign-on message for server has a funny space - weird chr(255)
                // Adds \x01 through \x20 and \x7F as alternatives, so control characters and the
                // space itself become a single space.
                for (int i = 1; i < 0x21; i++)  // skip 00 - >> 20, control and extended charcters
                {
                    patternString.Append("|\\x");
                    patternString.Append(i.ToString("X").PadLeft(2, '0'));
                }
                patternString.Append("|\\x7F)");
                compressPattern = patternString.ToString();
            }

            // The second pass merges the runs of spaces left by the first pass. Example: "a \t\r\n
            // b" becomes "a b".
            InOut = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(InOut, compressPattern, " "), "(?:\\s{2,}|\\s)", " ");

            InOut = InOut.Trim();
            return InOut.Length;
        }

        /// <summary>
        /// A null string makes a StringBuilder over null, which is empty, so the result is "" and 0
        /// is returned.
        /// </summary>
        public static int StripLeadingWhiteSpace(ref string InOut)
        {
            try
            {
                StringBuilder sb = new StringBuilder(InOut);
                StripLeadingWhiteSpace(ref sb);
                InOut = sb.ToString();
                return InOut.Length;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static int StripLeadingWhiteSpace(ref StringBuilder InOut)
        {
            try
            {
                if (InOut == null || InOut.Length == 0)
                {
                    return 0;
                }

                while (InOut.Length > 0 && (Char.IsControl(InOut[0]) || Char.IsWhiteSpace(InOut[0])))
                {
                    InOut.Remove(0, 1);
                }

                return InOut.Length;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles each ' so the text can sit inside a SQL string literal. The returned length
        /// grows by one for each quote.
        /// </summary>
        public static int DoubleUpAllSingleQuotes(ref string InOut)
        {
            try
            {
                StringBuilder sb = new StringBuilder(InOut);
                DoubleUpAllSingleQuotes(ref sb);
                InOut = sb.ToString();
                return InOut.Length;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static int DoubleUpAllSingleQuotes(ref StringBuilder InOut)
        {
            try
            {
                if (InOut == null || InOut.Length == 0)
                {
                    return 0;
                }
                InOut.Replace("'", "''");
                return InOut.Length;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsStringNumeric(System.Text.StringBuilder In)
        {
            try
            {
                return (IsStringNumeric(In.ToString()));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsStringNumeric(string In)
        {
            try
            {
                if (In == null || In.Length == 0)
                {
                    return false;
                }

                for (int i = 0; i < In.Length; i++)
                {
                    // Char.IsNumber also accepts non-ASCII digits and numeric symbols, so a true
                    // result does not guarantee that int.Parse will succeed.
                    if (!Char.IsNumber(In, i))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static void AppendDelimitedString(ref string target, string delim, string source)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(target);
                // Capacity is reserved here so that the capacity check in the builder overload
                // does not skip the append.
                sb.EnsureCapacity(sb.Length + (delim ?? String.Empty).Length + (source ?? String.Empty).Length);
                AppendDelimitedString(ref sb, delim, source);
                target = sb.ToString();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public static void AppendDelimitedString(ref StringBuilder target, string delim, string source)
        {
            try
            {
                // null target string means do nothing
                if (target == null)
                {
                    return;
                }

                if (source == null)
                {
                    source = String.Empty;
                }
                if (delim == null)
                {
                    delim = String.Empty;
                }

                // When the builder lacks room for the delimiter and the source, nothing is
                // appended at all, with no error.
                if (target.Capacity < target.Length + delim.Length + source.Length)
                {
                    return;
                }

                // The delimiter goes in only between items, never before the first one.
                if (target.Length > 0 && delim != string.Empty)
                {
                    target.Append(delim);
                }

                if (source != string.Empty)
                {
                    target.Append(source);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works in place and keeps tab, CR and LF. Curly quotes, both the 145 to 148 codes and the
        /// Unicode quote marks, become straight quotes. Every other character of 127 or above,
        /// Unicode letters included, becomes a space.
        /// </summary>
        public static void ZapControlAndExtendedASCII(ref char[] cArray)
        {
            for (int i = 0; i < cArray.Length; i++)
            {
                if (cArray[i] < 32)
                {
                    // control char, except tab, carriage return, line feed
                    if (cArray[i] != 9 && cArray[i] != 13 && cArray[i] != 10)
                    {
                        cArray[i] = ' ';	// change to space
                    }
                }
                else
                    if (cArray[i] >= 127)
                    {
                        // extended ascii
                        // for now I think it's best to convert:
                        // 
                        //Shift +00ab, +00bb (Angled Double Quote Marks)  ??
                        //Shift +2018, +2019 (Single Quote Marks)  should be quote char
                        //Shift +201c, +201d (Double Quote Marks) also should be quote char
                        //to their ASCII equiv
                        //for all other cases 0x7F-0xFF should be converted to a whitespace
                        //either a char(32) or a tabchar(9)

                        if (cArray[i] == 145 || cArray[i] == 146 || cArray[i] == '\u2018' || cArray[i] == '\u2019')
                        {
                            cArray[i] = '\'';
                        }
                        else if (cArray[i] == 147 || cArray[i] == 148 || cArray[i] == '\u201C' || cArray[i] == '\u201D')
                        {
                            cArray[i] = '"';
                        }
                        else
                        {
                            cArray[i] = ' ';	// change all other ex-ascii to space
                        }
                    }
            }

        }

    }

    public class IniFile
    {
        public string path;
        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        //Write the ini key value
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WSProcWrapper.WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Values longer than 254 characters are truncated, and a missing key returns "".
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            WSProcWrapper.GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }

    }
}
