/*
 * Checks shared static helpers against fixed tables: date writing and parsing, an inclusive time
 * range, text validators for network and account fields, and error-code messages. Each theory row
 * goes through a single call and is compared with the expected value. The class belongs to the
 * "AppData" collection and asks for AppDataFixture, so the fixture is built before these tests
 * run.
 */
using System;
using MeldaLor;
using Xunit;
using Fmt = MeldaLor.MxDateTimeUtil.Mx_DateTime_Formate_e;

namespace DorriTor.Tests
{
    [Collection("AppData")]
    public class RulesTests
    {
        /// <summary>
        /// The fixture is not used in the body; taking it as a parameter is enough for xUnit to set
        /// it up first.
        /// </summary>
        public RulesTests(AppDataFixture fixture) { }

        [Theory]
        [InlineData(Fmt.ddMMyyyy, "05032024")]
        [InlineData(Fmt.ddMMyyyyHHmmss, "05032024140709")]
        [InlineData(Fmt.ddMMyyyyHHmm, "050320241407")]
        [InlineData(Fmt.HHmm, "14:07")]
        [InlineData(Fmt.ddMMM, "05 Mar")]
        [InlineData(Fmt.dd_MMM_yyyy, "05 Mar, 2024")]
        [InlineData(Fmt.dd_MMMM_yyyy, "05 March, 2024")]
        [InlineData(Fmt.dd_MM_yyyy_HHmmss, "05-03-2024 14:07:09")]
        [InlineData(Fmt.yyyyMMddHHmmssfff, "20240305140709123")]
        public void DatesAreWrittenInTheDeviceAndScreenFormats(Fmt format, string expected)
        {
            // Every row formats the same instant, 2024-03-05 14:07:09.123, so each row shows which
            // fields its format writes. For example, yyyyMMddHHmmssfff ends in the 123
            // milliseconds, while HHmm is written as "14:07" with a colon.
            Assert.Equal(expected, MxDateTimeUtil.getStringFromDateWithFormate(new DateTime(2024, 3, 5, 14, 7, 9, 123), format));
        }

        [Theory]
        [InlineData("05032024140709", "ddMMyyyyHHmmss", "2024-03-05 14:07:09")]
        [InlineData("32132024140709", "ddMMyyyyHHmmss", "0001-01-01 00:00:00")]
        public void DeviceDatesAreReadOrFallBackToMinimum(string text, string format, string expected)
        {
            // All three parsers must agree. For "32132024140709" (day 32, month 13) each one
            // returns DateTime.MinValue instead of throwing, and it prints as 0001-01-01 00:00:00.
            Assert.Equal(expected, MxDateTimeUtil.getDateTime(text, format).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal(expected, MxDateTimeUtil.getDateFromStringFormat(text, format).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal(expected, MxDateTimeUtil.getDateTimeFromString(text, format).ToString("yyyy-MM-dd HH:mm:ss"));
        }

        [Theory]
        [InlineData("2024-03-05 10:00", true)]
        [InlineData("2024-03-05 12:00", true)]
        [InlineData("2024-03-05 09:59", false)]
        [InlineData("2024-03-05 12:01", false)]
        public void TimeRangeIncludesBothEnds(string when, bool expected)
        {
            // The range runs from 10:00 to 12:00 on the same day. Both 10:00 and 12:00 count as
            // inside, while 09:59 and 12:01 fall outside, so both ends are inclusive.
            Assert.Equal(expected, MxDateTimeUtil.isDateInTimeRange(new DateTime(2024, 3, 5, 10, 0, 0), new DateTime(2024, 3, 5, 12, 0, 0), DateTime.Parse(when)));
        }

        [Theory]
        [InlineData("ip", "192.168.1.10", true)]
        [InlineData("ip", "192.168.1", false)]
        [InlineData("ip", "256.1.1.1", false)]
        [InlineData("ip", "1.2.3.4.5", false)]
        [InlineData("private", "10.1.2.3", true)]
        [InlineData("private", "172.31.255.255", true)]
        [InlineData("private", "172.32.0.1", false)]
        [InlineData("private", "192.168.0.7", true)]
        [InlineData("private", "8.8.8.8", false)]
        [InlineData("port", "65535", true)]
        [InlineData("port", "65536", false)]
        [InlineData("port", " ", false)]
        [InlineData("host", "nvr.example.com", true)]
        [InlineData("host", ".nvr", false)]
        [InlineData("host", "nvr@", false)]
        [InlineData("mac", "00:1b:2C:3d:4E:5f", true)]
        [InlineData("mac", "00-1B-2C-3D-4E-5F", false)]
        [InlineData("mac", "00:1B:2C:3D:4E", false)]
        [InlineData("user", "admin.2", true)]
        [InlineData("user", "_admin", false)]
        [InlineData("user", "admin.", false)]
        [InlineData("user", "abcdefghijklmnopqrstuvwxy", false)]
        [InlineData("password", "1234", true)]
        [InlineData("password", "123", false)]
        [InlineData("clip", "clip_1", true)]
        [InlineData("clip", "---", false)]
        public void InputsAreValidated(string rule, string value, bool expected)
        {
            // Any rule name not matched here, "clip" included, goes to isValidClipName, so a
            // misspelled rule in a row would quietly test clip names.
            Func<string, bool> check = rule switch
            {
                "ip" => MxValidation.checkIPAddress,
                "private" => MxValidation.checkPrivateIPAddress,
                "port" => MxValidation.checkPortAddress,
                "host" => MxValidation.isValidHostName,
                "mac" => MxValidation.isValidMacAddress,
                "user" => MxValidation.isValidUserName,
                "password" => MxValidation.isValidPassword,
                _ => MxValidation.isValidClipName,
            };
            Assert.Equal(expected, check(value));
        }

        [Theory]
        [InlineData("5", "Incorrect User Name or Password.")]
        [InlineData("4242", "Server Error.")]
        public void ErrorCodesGiveTheirMessage(string code, string expected)
        {
            // Code "5" maps to its own message, while a code such as "4242" is expected to return
            // the general "Server Error." text.
            Assert.Equal(expected, MxErrorCodeHelper.getSharedInstance().getErrorMsg(code));
        }
    }
}
