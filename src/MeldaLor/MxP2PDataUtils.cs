/*
 * Derives the key and salt strings, plaintext payloads and encrypted or decrypted session values
 * used to set up a peer-to-peer session, and finds a local IPv4 address to advertise. Every
 * encrypt or decrypt method first builds a key from two ports and a timestamp with
 * generateP2PEncryptDecryptPwdString and a salt from the device id with
 * generateP2PEncryptDecryptSaltKey, then passes both to MxP2PCryptoParser. Both ends of an
 * exchange must supply the same ports, timestamp and device id for a value to round-trip. Cloud
 * exchanges pair the client's public port with the cloud port, and device exchanges pair it with
 * the device's public port. Every method catches and logs its own exceptions instead of throwing,
 * so an empty string from a string method usually signals failure.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;
using Android.Content;
using Android.OS;
using Java.Net;
using static MeldaLor.MxLogger;

namespace MeldaLor
{
    internal static class MxP2PDataUtils
    {
        /// <summary>
        /// Tries up to three passes and stops at the first that yields an address. If every pass
        /// finds nothing, or a step throws, the empty string is returned.
        /// </summary>
        public static string getLocalIPAddress()
        {
            string ipaddress = string.Empty;

            try
            {
                var connectivityManager = (Android.Net.ConnectivityManager)DorriTor.SightApplication.ecmsApp.GetSystemService(Context.ConnectivityService);

                bool ethernetFlag = false;
                // Below API level Q the flag stays false, so the .NET interface pass is skipped
                // and lookup starts with the Java enumeration.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    var network = connectivityManager.ActiveNetwork;
                    var networkCapabilities = connectivityManager.GetNetworkCapabilities(network);
                    // The flag is set only when the active network reports Wi-Fi transport. Null
                    // capabilities, as with no active network, leave it false.
                    ethernetFlag = networkCapabilities != null && networkCapabilities.HasTransport(Android.Net.TransportType.Wifi);
                }


                if (ethernetFlag == true)
                {
                    // First pass: takes the first IPv4 address of the first interface, in
                    // enumeration order, that is up and not loopback.
                    foreach (System.Net.NetworkInformation.NetworkInterface netInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if ((netInterface.OperationalStatus == OperationalStatus.Up) &&
                            (netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                        {
                            foreach (UnicastIPAddressInformation addr in netInterface.GetIPProperties().UnicastAddresses)
                            {
                                if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    ipaddress = addr.Address.MapToIPv4().ToString();
                                    // This break leaves only the address loop. The check below
                                    // ends the interface loop once an address has been set.
                                    break;
                                }
                            }

                        }
                        if (string.IsNullOrEmpty(ipaddress) == false)
                        {
                            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Ethernet IP : " + ipaddress);
                            break;
                        }
                    }
                }


                if (string.IsNullOrEmpty(ipaddress) == true)
                {
                    // Second pass: accepts only an IPv4 address that is neither loopback nor
                    // site-local. A public address is therefore preferred over a private range
                    // such as 10.x.x.x or 192.168.x.x.
                    var enNetInterfaces = Java.Net.NetworkInterface.NetworkInterfaces;
                    while (enNetInterfaces.HasMoreElements == true)
                    {

                        Java.Net.NetworkInterface netInterface = enNetInterfaces.NextElement() as Java.Net.NetworkInterface;
                        var addresses = netInterface.InetAddresses;
                        while (addresses.HasMoreElements == true)
                        {
                            Java.Net.InetAddress inetAddress = addresses.NextElement() as Java.Net.InetAddress;
                            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Address : " + inetAddress.HostAddress);
                            // The exact type comparison accepts only Inet4Address instances, so
                            // IPv6 entries are skipped here.
                            if (inetAddress.IsLoopbackAddress == false && inetAddress.IsSiteLocalAddress == false && inetAddress.GetType() == typeof(Inet4Address))
                            {
                                string ip = inetAddress.HostAddress;
                                MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} - {1}, Ip Address : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ip));
                                if (ip.Contains(":") == false)
                                {
                                    ipaddress = ip;
                                    break;
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(ipaddress) == false)
                        {
                            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Ethernet IP : " + ipaddress);
                            break;
                        }

                    }
                }

                if (string.IsNullOrEmpty(ipaddress) == true)
                {

                    // Third pass repeats the second without the site-local test, so a private LAN
                    // address is returned when no public one exists.
                    var enNetInterfaces = Java.Net.NetworkInterface.NetworkInterfaces;
                    while (enNetInterfaces.HasMoreElements == true)
                    {

                        Java.Net.NetworkInterface netInterface = enNetInterfaces.NextElement() as Java.Net.NetworkInterface;
                        var addresses = netInterface.InetAddresses;
                        while (addresses.HasMoreElements == true)
                        {
                            Java.Net.InetAddress inetAddress = addresses.NextElement() as Java.Net.InetAddress;
                            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Address : " + inetAddress.HostAddress);
                            if (inetAddress.IsLoopbackAddress == false && inetAddress.GetType() == typeof(Inet4Address))
                            {
                                string ip = inetAddress.HostAddress;
                                MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} - {1}, Ip Address : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ip));
                                if (ip.Contains(":") == false)
                                {
                                    ipaddress = ip;
                                    break;
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(ipaddress) == false)
                        {
                            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Ethernet IP : " + ipaddress);
                            break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            MxLogger.printLine(LOG_TAG.DEBUG_INTERNAL, "Ethernet IP : " + ipaddress);
            return ipaddress;
        }

        /// <summary>
        /// Reverses generateEncryptedP2PSessionIdForCloud and needs the same client port, cloud
        /// port, timestamp and device id that produced the ciphertext. The argument order here puts
        /// timeStamp before deviceId, unlike the encrypting method.
        /// </summary>
        public static string getDecryptedSessionIdFromCloud(string encryptedSessionId, int clientPublicPort, string timeStamp, string deviceId, int cloudPort)
        {
            string sessionId = string.Empty;

            try
            {
                string pwd = generateP2PEncryptDecryptPwdString(clientPublicPort, cloudPort, timeStamp);
                string salt = generateP2PEncryptDecryptSaltKey(deviceId);

                sessionId = MxP2PCryptoParser.decryptData(encryptedSessionId, pwd, salt, true);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return sessionId;
        }

        /// <summary>
        /// Builds a plaintext from the session id, the client's public endpoint and the device id,
        /// then encrypts it with the same cloud key and salt that the session id methods use.
        /// </summary>
        public static string generateP2PAuthenticationPassword(string sessionId, string deviceId, string clientPublicIp, int clientPublicPort, string timeStamp, int cloudPort)
        {
            string actualPassword = string.Empty;

            try
            {
                // The last 10 characters of the session id are used. sessionId needs at least 10
                // characters and deviceId at least 8, or Substring throws and the exception is
                // logged.
                string data1 = sessionId.Substring(sessionId.Length - 10);

                string data2 = string.Format(clientPublicIp + clientPublicPort, new object[] { }).Replace(".", "");

                // For a device id "aa:bb:cc:dd:ee:ff", the last 8 characters are "dd:ee:ff", which
                // become "ddeeff" once the colons are removed.
                string data3 = deviceId.Substring(deviceId.Length - 8);
                if (data3.Contains(":") == true)
                {
                    data3 = data3.Replace(":", "");
                }
                else
                {
                    data3 = data3.Replace("-", "");
                }

                string d31 = data3.Substring(0, 2);
                d31 = d31.ToLower();

                string d32 = data3.Substring(2, 2);
                d32 = d32.ToUpper();

                string d33 = data3.Substring(4, 2);
                d33 = d33.ToLower();

                // The pairs are joined first, third, second. With the example, "dd", "EE" and "ff"
                // give "ddffEE", so the plaintext starts "ddffEE100058080".
                data3 = string.Format(d31 + d33 + d32, new object[] { });

                // The concatenation is used as a format string with no arguments. A brace in any
                // piece makes string.Format throw, and the method then returns the still-empty
                // result.
                actualPassword = string.Format(data3 + data2 + data1, new object[] { });

                string encDecKey = generateP2PEncryptDecryptPwdString(clientPublicPort, cloudPort, timeStamp);
                string encDecSalt = generateP2PEncryptDecryptSaltKey(deviceId);

                actualPassword = MxP2PCryptoParser.encryptData(actualPassword, encDecKey, encDecSalt);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return actualPassword;
        }

        /// <summary>
        /// Shared key builder for every encrypt and decrypt here. For timestamp "1234567890123456"
        /// and ports 5000 and 6000, it yields "12345678" + "50006000" + "456" + "901234".
        /// </summary>
        public static string generateP2PEncryptDecryptPwdString(int clientPublicPort, int port, string timeStamp)
        {
            string actualPassword = string.Empty;

            try
            {
                // timeStamp needs at least 14 characters for the slice at offset 8. A shorter one
                // throws, and the empty string is returned.
                string datepart = timeStamp.Substring(0, 8);

                // Both ports are written in decimal with no separator, so swapping the two
                // arguments produces a different key.
                string port21 = string.Format(clientPublicPort + port.ToString(), new object[] { });

                string timePart3 = timeStamp.Substring(timeStamp.Length - 3);

                string timePart9 = timeStamp.Substring(8, 6);

                actualPassword = string.Format(datepart + port21 + timePart3 + timePart9, new object[] { });

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return actualPassword;
        }

        /// <summary>
        /// Shared salt builder. The device id is stripped of separators, then four two-character
        /// slices are taken with fixed cases and reordered.
        /// </summary>
        public static string generateP2PEncryptDecryptSaltKey(string deviceId)
        {
            string actualSalt = string.Empty;

            try
            {
                // Colons are stripped whenever any colon is present. Otherwise only hyphens are
                // stripped.
                if (deviceId.Contains(":") == true)
                {
                    actualSalt = deviceId.Replace(":", "");
                }
                else
                {
                    actualSalt = deviceId.Replace("-", "");
                }

                // The slices below read up to index 11, so the stripped id needs at least 12
                // characters.
                string s2 = actualSalt.Substring(2, 2);
                s2 = s2.ToLower();


                string s4 = actualSalt.Substring(4, 2);
                s4 = s4.ToUpper();

                string s8 = actualSalt.Substring(8, 2);
                s8 = s8.ToUpper();

                string s10 = actualSalt.Substring(10, 2);
                s10 = s10.ToLower();

                // For "aa:bb:cc:dd:ee:ff" the stripped id is "aabbccddeeff", with slices "bb",
                // "CC", "EE" and "ff", so the salt is "CCffEEbb".
                actualSalt = string.Format(s4 + s10 + s8 + s2, new object[] { });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return actualSalt;
        }

        /// <summary>
        /// Encrypts the session id unchanged with the cloud key and salt.
        /// getDecryptedSessionIdFromCloud reverses it when given the same ports, timestamp and
        /// device id.
        /// </summary>
        public static string generateEncryptedP2PSessionIdForCloud(string sessionId, int clientPublicPort, string deviceId, string timeStamp, int cloudPort)
        {

            string resultId = string.Empty;
            try
            {
                string encDecKey = generateP2PEncryptDecryptPwdString(clientPublicPort, cloudPort, timeStamp);
                string encDecSalt = generateP2PEncryptDecryptSaltKey(deviceId);

                resultId = MxP2PCryptoParser.encryptData(sessionId, encDecKey, encDecSalt);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultId;

        }

        /// <summary>
        /// Uses the same key and salt as getDecryptedSessionIdFromCloud, so a token encrypted under
        /// those cloud inputs decrypts here.
        /// </summary>
        public static string getDecryptedDeviceToken(string deviceToken, int clientPublicPort, string timeStamp, string deviceId,int cloudPort)
        {
            string token = string.Empty;

            try
            {
                string pwd = generateP2PEncryptDecryptPwdString(clientPublicPort, cloudPort, timeStamp);
                string salt = generateP2PEncryptDecryptSaltKey(deviceId);

                token = MxP2PCryptoParser.decryptData(deviceToken, pwd, salt, true);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return token;
        }

        /// <summary>
        /// The plaintext comes from getP2PSessionIDTextToEncryptForDevice. The key pairs the
        /// client's public port with the device's public port, not the cloud port, and
        /// getDecryptedP2PSessionIdFromDevice reverses the result when given the same inputs.
        /// </summary>
        public static string generateEncryptedP2PSessionIdForDevice(string token, int clientPublicPort, int devicePublicPort, string timeStamp, string deviceId, MxP2PClientType clientType)
        {
            string resultId = string.Empty;
            try
            {
                resultId = getP2PSessionIDTextToEncryptForDevice(token, deviceId, clientType);
                string encDecKey = generateP2PEncryptDecryptPwdString(clientPublicPort, devicePublicPort, timeStamp);
                string encDecSalt = generateP2PEncryptDecryptSaltKey(deviceId);

                resultId = MxP2PCryptoParser.encryptData(resultId, encDecKey, encDecSalt);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultId;
        }
        public static string getP2PSessionIDTextToEncryptForDevice(string token, string deviceId, MxP2PClientType clientType)
        {
            string resultId = string.Empty;
            try
            {
                // token needs at least 10 characters and deviceId at least 8, or Substring throws.
                string data1 = token.Substring(token.Length - 10);
                string dataT3 = deviceId.Substring(deviceId.Length - 8);

                if (dataT3.Contains(":") == true)
                {
                    dataT3 = dataT3.Replace(":", "");
                }
                else
                {
                    dataT3 = dataT3.Replace("-", "");
                }

                string data31 = dataT3.Substring(0, 2);
                data31 = data31.ToLower();

                string data32 = dataT3.Substring(2, 2);
                data32 = data32.ToUpper();

                string data33 = dataT3.Substring(4, 2);
                data33 = data33.ToLower();

                // The client type is written as its decimal byte value, followed by the pairs in
                // second, first, third order around the token tail. For example, type 2, token
                // ending "0123456789" and device "aa:bb:cc:dd:ee:ff" give "2EEdd0123456789ff".
                resultId = string.Format(((byte)clientType).ToString() + data32 + data31 + data1 + data33, new object[] { });

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultId;
        }

        /// <summary>
        /// Decrypts with the key from the client and device public ports, so the device side must
        /// have used the same ports, timestamp and device id.
        /// </summary>
        public static string getDecryptedP2PSessionIdFromDevice(string sessionId, int clientPublicPort, int devicePublicPort, string timeStamp, string deviceId)
        {
            string decryptedId = string.Empty;

            try
            {
                string encDecKey = generateP2PEncryptDecryptPwdString(clientPublicPort, devicePublicPort, timeStamp);
                string encDecSalt = generateP2PEncryptDecryptSaltKey(deviceId);

                decryptedId = MxP2PCryptoParser.decryptData(sessionId, encDecKey, encDecSalt, true);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return decryptedId;
        }

        public static bool isP2PDeviceActive(DateTime dt1)
        {
            bool isActive = false;

            try
            {
                DateTime dt2 = DateTime.Now;

                TimeSpan tsp = dt2.Subtract(dt1);

                // The elapsed minutes are truncated, so 10.9 minutes counts as 10 and is still
                // active while 11 is not. A dt1 in the future gives a negative span and also
                // counts as active.
                isActive = (int)tsp.TotalMinutes <= 10 ? true : false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return isActive;
        }
    }
}
