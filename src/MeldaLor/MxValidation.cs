/*
 * Static checks for user-entered text: IPv4 addresses, ports, host and device names, MAC
 * addresses, user names, passwords and clip names. Most checks run a regex, and some add length or
 * first/last-character rules. Almost every check catches its own exceptions and returns false, so
 * null or malformed input gives false instead of throwing. The two IP checks first require a
 * dotted quad of byte values. The private-address check then uses getNetworkType, which reads the
 * range lists on MxApplication.mSharedInstance and fills them on first use.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MeldaLor
{
   /// <summary>
   /// Has no instance state, so callers use the static members directly.
   /// </summary>
   public class MxValidation
    {
        // Constructor
        public MxValidation()
        {
            return;
        }

        // Destructor
        ~MxValidation()
        {
            return;
        }

        // Public Methods
       
        public static bool checkIPAddress(string strIP)
        {
            try
            {
                string[] ipParts = strIP.Split('.');
                if (ipParts.Length < 4)
                {
                    return false;
                }

                if (ipParts.Length == 4)
                {
                    foreach (string part in ipParts)
                    {
                        byte thebyte = 0;
                        if (!Byte.TryParse(part, out thebyte))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }


        public static bool checkPrivateIPAddress(string strIP)
        {

            try
            {
                string[] ipParts = strIP.Split('.');

                if (ipParts.Length < 4)
                {
                    return false;
                }

                if (ipParts.Length == 4)
                {
                    foreach (string part in ipParts)
                    {
                        byte thebyte = 0;
                        if (!Byte.TryParse(part, out thebyte))
                        {
                            return false;
                        }
                    }
                    // IPAddress.Parse runs only after the dotted-quad check passes, and any parse
                    // exception falls to the catch and returns false.
                    return MxNetworkType.PRIVATE == getNetworkType(IPAddress.Parse(strIP)) ? true : false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;

        }

        public static MxNetworkType getNetworkType(IPAddress iPAddress)
        {
            // PUBLIC is the default result: it is returned when no range matches and also when any
            // exception is swallowed below.
            MxNetworkType networkType = MxNetworkType.PUBLIC;
            try
            {
                byte[] ip1bytes = iPAddress.GetAddressBytes();

                // Fills the shared range lists on first use; later calls reuse them.
                if (MxApplication.mSharedInstance.mIPAddressStartRangeList == null)
                {
                    MxApplication.mSharedInstance.initIPAddressRangeList();
                }




                // Start and end lists are read at the same index i, so both must have the same
                // length and order, with each start paired with its end.
                for (int i = 0; i < MxApplication.mSharedInstance.mIPAddressStartRangeList.Count; i++)
                {
                    byte[] iPAddressStartRangeBytes = MxApplication.mSharedInstance.mIPAddressStartRangeList[i].GetAddressBytes();
                    byte[] iPAddressEndRangeBytes = MxApplication.mSharedInstance.mIPAddressEndRangeList[i].GetAddressBytes();

                    int ipStartRange = BitConverter.ToInt32(iPAddressStartRangeBytes.Reverse().ToArray(), 0);
                    int ipEndRange = BitConverter.ToInt32(iPAddressEndRangeBytes.Reverse().ToArray(), 0);

                    int ipAddress = BitConverter.ToInt32(ip1bytes.Reverse().ToArray(), 0);

                    if (ipAddress >= ipStartRange && ipAddress <= ipEndRange)
                    {
                        return MxNetworkType.PRIVATE;
                    }

                }
                // Reached only when no range matched, so it always logs PUBLIC.
                System.Console.WriteLine("Resolved networkType ::::   " + networkType.ToString());
                return networkType;
            }
            catch (Exception)
            {

            }
            return networkType;


        }

        public static bool checkPortAddress(string strPort)
        {

            try
            {
                bool bCheck = false;
                // Null, empty or whitespace-only input is rejected before any parsing.
                if (string.IsNullOrWhiteSpace(strPort))
                {
                    return bCheck;
                }
                else
                {
                    int port = 0;
                    bool parsed = Int32.TryParse(strPort, out port);
                    // All three conditions must hold. The digits-only regex rejects "-1" and
                    // "+80", and the range check rejects "99999". "8080" passes and gives true.
                    bCheck |= Regex.IsMatch(strPort, REGEX_PORT, RegexOptions.IgnoreCase) && parsed && (port > -1 && port < 65536);
                    return bCheck;
                }

            }
            catch (Exception)
            {
                return false;
            }

        }

        public static bool isValidIPEnter(string ipStr)
        {
            try
            {
                // Allows only digits and dots. An empty string also matches, since the pattern
                // uses *.
                return Regex.IsMatch(ipStr, REGEX_IP, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool isValidDeviceName(string ipStr)
        {
            try
            {
                // A null argument makes Regex.IsMatch throw ArgumentNullException, which is logged
                // below; the method then returns false.
                return Regex.IsMatch(ipStr, REGEX_DEVICE_NAME, RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                // Just trace and stop
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return false;
        }

        public static bool isValidHostName(string hostname)
        {
            bool bCheck = false;
            try
            {
                bCheck = Regex.IsMatch(hostname, REGEX_HOST_NAME, RegexOptions.IgnoreCase);
                if (bCheck)
                {
                    // An empty string passes the regex, and Substring then throws. The catch turns
                    // this into false.
                    string first = hostname.Substring(0, 1); ;
                    string last = hostname.Substring(hostname.Length - 1, 1);
                    // Rejects names such as ".host" or "host@" that start or end with '.' or '@'.
                    if (first.Equals(".") || first.Equals("@") || last.Equals(".") || last.Equals("@"))
                    {
                        bCheck = false; //". and @ cannot exist at start and end"
                    }

                }

                return bCheck;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool isValidMDNSHostName(string mdnsHostName)
        {
            try
            {
                return Regex.IsMatch(mdnsHostName, REGEX_MDNSHOST_NAME, RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return false;
        }

        public static bool isValidMacAddress(string macAddress)
        {

            bool bCheck = false;
            try
            {
                // Accepts only six colon-separated hex pairs, such as "AA:bb:01:23:45:67". The
                // hyphen form "AA-BB-01-23-45-67" gives false.
                bCheck = Regex.IsMatch(macAddress, REGEX_MAC2, RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return bCheck;
        }

        public static bool isValidUserName(string strUserName)
        {

            bool bCheck = false;
            try
            {
                bCheck = Regex.IsMatch(strUserName, REGEX_USER_NAME_PASSWD, RegexOptions.IgnoreCase);
                if (bCheck)
                {
                    string first = strUserName.Substring(0, 1); ;
                    string last = strUserName.Substring(strUserName.Length - 1, 1);
                    // Example: "john_" ends with '_' and gives false. A 25-character name gives
                    // false even if its characters are allowed.
                    if (first.Equals(".") || first.Equals("_") || last.Equals(".") || last.Equals("_") || (strUserName.Length > 24))
                    {
                        bCheck = false; // ._ at start and end not allowed, also length should not exceed 24
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return bCheck;
        }



        public static bool isValidPassword(string strPassword)
        {

            bool bCheck = false;
            try
            {
                bCheck = Regex.IsMatch(strPassword, REGEX_USER_NAME_PASSWD, RegexOptions.IgnoreCase);
                if (bCheck)
                {
                    // Length limits are inclusive: "abc" (3) and a 17-character password give
                    // false, while 4 to 16 characters are kept.
                    if (strPassword.Length < 4 || strPassword.Length > 16)
                        bCheck = false;
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return bCheck;
        }



        public static bool isValidMyViewText(string strMyView)
        {
            try
            {
                // The pattern is anchored, so every character must be a word character or one of
                // the listed punctuation marks. An empty string matches.
                return Regex.IsMatch(strMyView, REGEX_USERNAME_PWD_MyView, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool isEmpty(string value)
        {
            return String.IsNullOrWhiteSpace(value);
        }

        public static bool isValidClipName(string str)
        {
            // The anchors and + require at least one letter, digit or underscore and nothing else.
            // There is no try, so a null argument throws to the caller.
            return Regex.IsMatch(str, CLIP_NAME_REGEX, RegexOptions.IgnoreCase);
        }

        public static String RemoveSpecialCharacters(String str)
        {
            // Replaces each character that is not a word character with '_'. For example, "my
            // clip!" becomes "my_clip_". A null argument throws.
            return Regex.Replace(str, @"[^\w\d]", "_");
        }


        /// <summary>
        /// Anchored pattern used by isValidMyViewText. Inside the brackets, '$', '*', '/', '\' and
        /// '[' ']' are escaped, and the trailing '-' is a literal hyphen.
        /// </summary>
        private static readonly String REGEX_USERNAME_PWD_MyView = @"^[\w+.,():@!#\[\]\$\*\/\\-]*$";
        /// <summary>
        /// Digits only, anchored. checkPortAddress checks the numeric range separately.
        /// </summary>
        private static readonly String REGEX_PORT = @"^[0-9]*$";
        public static readonly int RANGE_USER_PWD_MyView = 50;
        public static readonly String REGEX_IP = @"^[0-9.]*$";
        private static readonly String REGEX_DEVICE_NAME = @"[0-9a-zA-Z ]*";
        private static readonly String REGEX_HOST_NAME = @"[a-zA-Z0-9.@]*";
        /// <summary>
        /// Hyphen-separated MAC form, six pairs of hex digits.
        /// </summary>
        private static readonly String REGEX_MAC1 = @"^([0-9a-fA-F]{2}-[0-9a-fA-F]{2}-[0-9a-fA-F]{2}-[0-9a-fA-F]{2}-[0-9a-fA-F]{2}-[0-9a-fA-F]{2})$";
        /// <summary>
        /// Colon-separated MAC form, used by isValidMacAddress.
        /// </summary>
        private static readonly String REGEX_MAC2 = @"^([0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2})$";
        private static readonly String REGEX_MDNSHOST_NAME = @"[a-zA-Z0-9_]*";
        /// <summary>
        /// Used by both isValidUserName and isValidPassword; each adds its own length and
        /// edge-character rules after the match.
        /// </summary>
        private static readonly String REGEX_USER_NAME_PASSWD = @"[0-9a-zA-Z-_.,()\[\]\\:@!#$*+/]*";
        private static readonly String CLIP_NAME_REGEX = @"^[a-zA-Z0-9_]+$";
    }
}
