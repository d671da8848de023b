using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    /// <summary>
    /// Singleton lookup table that maps device and connection error codes to the message shown for
    /// them. Codes are held as their decimal text, e.g. 138 as "138" and -16 as "-16". Positive and
    /// negative codes share one dictionary, and the minus sign keeps "16" and "-16" apart.
    /// </summary>
    public class MxErrorCodeHelper
    {
        /// <summary>
        /// The constructor leaves this null, and only initDataSource assigns and fills it. An
        /// instance is therefore usable only after getSharedInstance has run the fill.
        /// </summary>
        private Dictionary<string, string> dictAllErrorCodes;
        
        /// <summary>
        /// Holds the one shared instance and stays null until the first getSharedInstance call.
        /// </summary>
        private static MxErrorCodeHelper objErrorCodeHandler;

        #region Error_Codes


        #region Device_Error_Codes 

        /// <summary>
        /// Error code for device error code: 1
        /// Connection Failure
        /// </summary>
        private readonly string ERROR_CODE_1 = "1";

        /// <summary>
        /// Error code for device error code: 2
        /// Device need some time to init. Cant process request
        /// </summary>
        private readonly string ERROR_CODE_2 = "2";

        /// <summary>
        /// Error code for device error code: 3
        /// 
        /// </summary>
        private readonly string ERROR_CODE_3 = "3";
        /// <summary>
        /// Error code for device error code: 4
        /// 
        /// </summary>
        private readonly string ERROR_CODE_4 = "4";
        /// <summary>
        /// Error code for device error code: 5
        /// 
        /// </summary>
        private readonly string ERROR_CODE_5 = "5";
        /// <summary>
        /// Error code for device error code: 6
        /// 
        /// </summary>
        private readonly string ERROR_CODE_6 = "6";

        /// <summary>
        /// Error code for device error code: 7
        /// 
        /// </summary>
        private readonly string ERROR_CODE_7 = "7";

        /// <summary>
        /// Error code for device error code: 8
        /// 
        /// </summary>
        private readonly string ERROR_CODE_8 = "8";

        /// <summary>
        /// Error code for device error code: 9
        /// 
        /// </summary>
        private readonly string ERROR_CODE_9 = "9";
        /// <summary>
        /// Error code for device error code: 10
        /// 
        /// </summary>
        private readonly string ERROR_CODE_10 = "10";

        /// <summary>
        /// Error code for device error code: 11
        /// 
        /// </summary>
        private readonly string ERROR_CODE_11 = "11";

        /// <summary>
        /// Error code for device error code: 12
        /// 
        /// </summary>
        private readonly string ERROR_CODE_12 = "12";

        /// <summary>
        /// Error code for device error code: 13
        /// 
        /// </summary>
        private readonly string ERROR_CODE_13 = "13";
        /// <summary>
        /// Error code for device error code: 14
        /// 
        /// </summary>
        private readonly string ERROR_CODE_14 = "14";
        /// <summary>
        /// Error code for device error code: 15
        /// 
        /// </summary>
        private readonly string ERROR_CODE_15 = "15";
        /// <summary>
        /// Error code for device error code: 16
        /// 
        /// </summary>
        private readonly string ERROR_CODE_16 = "16";

        /// <summary>
        /// Error code for device error code: 17
        /// 
        /// </summary>
        private readonly string ERROR_CODE_17 = "17";

        /// <summary>
        /// Error code for device error code: 18
        /// 
        /// </summary>
        private readonly string ERROR_CODE_18 = "18";
        /// <summary>
        /// Error code for device error code: 19
        /// 
        /// </summary>
        private readonly string ERROR_CODE_19 = "19";
        /// <summary>
        /// Error code for device error code: 20
        /// 
        /// </summary>
        private readonly string ERROR_CODE_2O = "20";

        /// <summary>
        /// Error code for device error code: 21
        /// 
        /// </summary>
        private readonly string ERROR_CODE_21 = "21";
        /// <summary>
        /// Error code for device error code: 22
        /// 
        /// </summary>
        private readonly string ERROR_CODE_22 = "22";
        /// <summary>
        /// Error code for device error code: 23
        /// 
        /// </summary>
        private readonly string ERROR_CODE_23 = "23";
        /// <summary>
        /// Error code for device error code: 24
        /// 
        /// </summary>
        private readonly string ERROR_CODE_24 = "24";
        /// <summary>
        /// Error code for device error code: 25
        /// 
        /// </summary>
        private readonly string ERROR_CODE_25 = "25";
        /// <summary>
        /// Error code for device error code: 26
        /// 
        /// </summary>
        private readonly string ERROR_CODE_26 = "26";
        /// <summary>
        /// Error code for device error code: 27
        /// 
        /// </summary>
        private readonly string ERROR_CODE_27 = "27";
        /// <summary>
        /// Error code for device error code: 28
        /// 
        /// </summary>
        private readonly string ERROR_CODE_28 = "28";
        /// <summary>
        /// Error code for device error code: 29
        /// 
        /// </summary>
        private readonly string ERROR_CODE_29 = "29";
        /// <summary>
        /// Error code for device error code: 30
        /// 
        /// </summary>
        private readonly string ERROR_CODE_3O = "30";
        /// <summary>
        /// Error code for device error code: 31
        /// 
        /// </summary>
        private readonly string ERROR_CODE_31 = "31";
        /// <summary>
        /// Error code for device error code: 32
        /// 
        /// </summary>
        private readonly string ERROR_CODE_32 = "32";
        /// <summary>
        /// Error code for device error code: 33
        /// 
        /// </summary>
        private readonly string ERROR_CODE_33 = "33";
        /// <summary>
        /// Error code for device error code: 34
        /// 
        /// </summary>
        private readonly string ERROR_CODE_34 = "34";
        /// <summary>
        /// Error code for device error code: 35
        /// 
        /// </summary>
        private readonly string ERROR_CODE_35 = "35";
        /// <summary>
        /// Error code for device error code: 36
        /// 
        /// </summary>
        private readonly string ERROR_CODE_36 = "36";
        /// <summary>
        /// Error code for device error code: 37
        /// 
        /// </summary>
        private readonly string ERROR_CODE_37 = "37";
        /// <summary>
        /// Error code for device error code: 38
        /// 
        /// </summary>
        private readonly string ERROR_CODE_38 = "38";

        /// <summary>
        /// Error code for device error code: 39
        /// 
        /// </summary>
        private readonly string ERROR_CODE_39 = "39";

        /// <summary>
        /// Error code for device error code: 40
        /// 
        /// </summary>
        private readonly string ERROR_CODE_40 = "40";

        /// <summary>
        /// Error code for device error code: 41
        /// 
        /// </summary>
        private readonly string ERROR_CODE_41 = "41";
        /// <summary>
        /// Error code for device error code: 42
        /// 
        /// </summary>
        private readonly string ERROR_CODE_42 = "42";
        /// <summary>
        /// Error code for device error code: 43
        /// 
        /// </summary>
        private readonly string ERROR_CODE_43 = "43";
        /// <summary>
        /// Error code for device error code: 44
        /// 
        /// </summary>
        private readonly string ERROR_CODE_44 = "44";
        /// <summary>
        /// Error code for device error code: 45
        /// 
        /// </summary>
        private readonly string ERROR_CODE_45 = "45";
        /// <summary>
        /// Error code for device error code: 46
        /// 
        /// </summary>
        private readonly string ERROR_CODE_46 = "46";

        /// <summary>
        /// Error code for device error code: 47
        /// 
        /// </summary>
        private readonly string ERROR_CODE_47 = "47";

        /// <summary>
        /// Error code for device error code: 48
        /// 
        /// </summary>
        private readonly string ERROR_CODE_48 = "48";

        /// <summary>
        /// Error code for device error code: 49
        /// 
        /// </summary>
        private readonly string ERROR_CODE_49 = "49";

        /// <summary>
        /// Error code for device error code: 50
        /// 
        /// </summary>
        private readonly string ERROR_CODE_50 = "50";

        /// <summary>
        /// Error code for device error code: 51
        /// 
        /// </summary>
        private readonly string ERROR_CODE_51 = "51";

        /// <summary>
        /// Error code for device error code: 52
        /// 
        /// </summary>
        private readonly string ERROR_CODE_52 = "52";

        /// <summary>
        /// Error code for device error code: 53
        /// 
        /// </summary>
        private readonly string ERROR_CODE_53 = "53";
        /// <summary>
        /// Error code for device error code: 54
        /// 
        /// </summary>
        private readonly string ERROR_CODE_54 = "54";
        /// <summary>
        /// Error code for device error code: 55
        /// 
        /// </summary>
        private readonly string ERROR_CODE_55 = "55";
        /// <summary>
        /// Error code for device error code: 56
        /// 
        /// </summary>
        private readonly string ERROR_CODE_56 = "56";
        /// <summary>
        /// Error code for device error code: 57
        /// 
        /// </summary>
        private readonly string ERROR_CODE_57 = "57";
        /// <summary>
        /// Error code for device error code: 58
        /// 
        /// </summary>
        private readonly string ERROR_CODE_58 = "58";

        /// <summary>
        /// Error code for device error code: 59
        /// 
        /// </summary>
        private readonly string ERROR_CODE_59 = "59";

        /// <summary>
        /// Error code for device error code: 60
        /// 
        /// </summary>
        private readonly string ERROR_CODE_60 = "60";

        /// <summary>
        /// Error code for device error code: 61
        /// 
        /// </summary>
        private readonly string ERROR_CODE_61 = "61";
        /// <summary>
        /// Error code for device error code: 62
        /// 
        /// </summary>
        private readonly string ERROR_CODE_62 = "62";
        /// <summary>
        /// Error code for device error code: 63
        /// 
        /// </summary>
        private readonly string ERROR_CODE_63 = "63";
        /// <summary>
        /// Error code for device error code: 64
        /// 
        /// </summary>
        private readonly string ERROR_CODE_64 = "64";
        /// <summary>
        /// Error code for device error code: 65
        /// 
        /// </summary>
        private readonly string ERROR_CODE_65 = "65";

        /// <summary>
        /// Error code for device error code: 66
        /// 
        /// </summary>
        private readonly string ERROR_CODE_66 = "66";
        /// <summary>
        /// Error code for device error code: 67
        /// 
        /// </summary>
        private readonly string ERROR_CODE_67 = "67";
        /// <summary>
        /// Error code for device error code: 68
        /// 
        /// </summary>
        private readonly string ERROR_CODE_68 = "68";
        /// <summary>
        /// Error code for device error code: 69
        /// 
        /// </summary>
        private readonly string ERROR_CODE_69 = "69";
        /// <summary>
        /// Error code for device error code: 70
        /// 
        /// </summary>
        private readonly string ERROR_CODE_7O = "70";

        /// <summary>
        /// Error code for device error code: 71
        /// 
        /// </summary>
        private readonly string ERROR_CODE_71 = "71";

        /// <summary>
        /// Error code for device error code: 72
        /// 
        /// </summary>
        private readonly string ERROR_CODE_72 = "72";

        /// <summary>
        /// Error code for device error code: 73
        /// 
        /// </summary>
        private readonly string ERROR_CODE_73 = "73";
        /// <summary>
        /// Error code for device error code: 74
        /// 
        /// </summary>
        private readonly string ERROR_CODE_74 = "74";
        /// <summary>
        /// Error code for device error code: 75
        /// 
        /// </summary>
        private readonly string ERROR_CODE_75 = "75";
        /// <summary>
        /// Error code for device error code: 76
        /// 
        /// </summary>
        private readonly string ERROR_CODE_76 = "76";
        /// <summary>
        /// Error code for device error code: 77
        /// 
        /// </summary>
        private readonly string ERROR_CODE_77 = "77";
        /// <summary>
        /// Error code for device error code: 78
        /// 
        /// </summary>
        private readonly string ERROR_CODE_78 = "78";

        /// <summary>
        /// Error code for device error code: 79
        /// 
        /// </summary>
        private readonly string ERROR_CODE_79 = "79";

        /// <summary>
        /// Error code for device error code: 80
        /// 
        /// </summary>
        private readonly string ERROR_CODE_80 = "80";

        /// <summary>
        /// Error code for device error code: 81
        /// 
        /// </summary>
        private readonly string ERROR_CODE_81 = "81";
        /// <summary>
        /// Error code for device error code: 82
        /// 
        /// </summary>
        private readonly string ERROR_CODE_82 = "82";
        /// <summary>
        /// Error code for device error code: 83
        /// 
        /// </summary>
        private readonly string ERROR_CODE_83 = "83";
        /// <summary>
        /// Error code for device error code: 84
        /// 
        /// </summary>
        private readonly string ERROR_CODE_84 = "84";
        /// <summary>
        /// Error code for device error code: 85
        /// 
        /// </summary>
        private readonly string ERROR_CODE_85 = "85";

        /// <summary>
        /// Error code for device error code: 86
        /// 
        /// </summary>
        private readonly string ERROR_CODE_86 = "86";

        /// <summary>
        /// Error code for device error code: 87
        /// 
        /// </summary>
        private readonly string ERROR_CODE_87 = "87";

        /// <summary>
        /// Error code for device error code: 88
        /// 
        /// </summary>
        private readonly string ERROR_CODE_88 = "88";

        /// <summary>
        /// Error code for device error code: 89
        /// 
        /// </summary>
        private readonly string ERROR_CODE_89 = "89";

        /// <summary>
        /// Error code for device error code: 90
        /// 
        /// </summary>
        private readonly string ERROR_CODE_90 = "90";

        /// <summary>
        /// Error code for device error code: 91
        /// 
        /// </summary>
        private readonly string ERROR_CODE_91 = "91";

        /// <summary>
        /// Error code for device error code: 92
        /// 
        /// </summary>
        private readonly string ERROR_CODE_92 = "92";

        /// <summary>
        /// Error code for device error code: 93
        /// 
        /// </summary>
        private readonly string ERROR_CODE_93 = "93";

        /// <summary>
        /// Error code for device error code: 94
        /// 
        /// </summary>
        private readonly string ERROR_CODE_94 = "94";

        /// <summary>
        /// Error code for device error code: 95
        /// 
        /// </summary>
        private readonly string ERROR_CODE_95 = "95";
        /// <summary>
        /// Error code for device error code: 96
        /// 
        /// </summary>
        private readonly string ERROR_CODE_96 = "96";
        /// <summary>
        /// Error code for device error code: 97
        /// 
        /// </summary>
        private readonly string ERROR_CODE_97 = "97";

        /// <summary>
        /// Error code for device error code: 98
        /// 
        /// </summary>
        private readonly string ERROR_CODE_98 = "98";
        /// <summary>
        /// Error code for device error code: 99
        /// 
        /// </summary>
        private readonly string ERROR_CODE_99 = "99";

        /// <summary>
        /// Error code for device error code: 100
        /// 
        /// </summary>
        private readonly string ERROR_CODE_100 = "100";


        /// <summary>
        /// Error code for device error code: 101
        /// 
        /// </summary>
        private readonly string ERROR_CODE_101 = "101";
        /// <summary>
        /// Error code for device error code: 102
        /// 
        /// </summary>
        private readonly string ERROR_CODE_102 = "102";
        /// <summary>
        /// Error code for device error code: 103
        /// 
        /// </summary>
        private readonly string ERROR_CODE_103 = "103";
        /// <summary>
        /// Error code for device error code: 104
        /// 
        /// </summary>
        private readonly string ERROR_CODE_104 = "104";


        /// <summary>
        /// Error code for device error code: 105
        /// 
        /// </summary>
        private readonly string ERROR_CODE_105 = "105";

        /// <summary>
        /// Error code for device error code: 106
        /// 
        /// </summary>
        private readonly string ERROR_CODE_106 = "106";

        /// <summary>
        /// Error code for device error code: 107
        /// 
        /// </summary>
        private readonly string ERROR_CODE_107 = "107";


        /// <summary>
        /// Error code for device error code: 108
        /// 
        /// </summary>
        private readonly string ERROR_CODE_108 = "108";

        /// <summary>
        /// Error code for device error code: 109
        /// 
        /// </summary>
        private readonly string ERROR_CODE_109 = "109";
        /// <summary>
        /// Error code for device error code: 110
        /// 
        /// </summary>
        private readonly string ERROR_CODE_110 = "110";
        /// <summary>
        /// Error code for device error code: 111
        /// 
        /// </summary>
        private readonly string ERROR_CODE_111 = "111";
        /// <summary>
        /// Error code for device error code: 112
        /// 
        /// </summary>
        private readonly string ERROR_CODE_112 = "112";
        /// <summary>
        /// Error code for device error code: 113
        /// 
        /// </summary>
        private readonly string ERROR_CODE_113 = "113";
        /// <summary>
        /// Error code for device error code: 114
        /// 
        /// </summary>
        private readonly string ERROR_CODE_114 = "114";
        /// <summary>
        /// Error code for device error code: 115
        /// 
        /// </summary>
        private readonly string ERROR_CODE_115 = "115";
        /// <summary>
        /// Error code for device error code: 116
        /// 
        /// </summary>
        private readonly string ERROR_CODE_116 = "116";
        /// <summary>
        /// Error code for device error code: 117
        /// 
        /// </summary>
        private readonly string ERROR_CODE_117 = "117";
        /// <summary>
        /// Error code for device error code: 118
        /// 
        /// </summary>
        private readonly string ERROR_CODE_118 = "118";
        /// <summary>
        /// Error code for device error code: 119
        /// 
        /// </summary>
        private readonly string ERROR_CODE_119 = "119";
        /// <summary>
        /// Error code for device error code: 120
        /// 
        /// </summary>
        private readonly string ERROR_CODE_120 = "120";
        /// <summary>
        /// Error code for device error code: 121
        /// 
        /// </summary>
        private readonly string ERROR_CODE_121 = "121";
        /// <summary>
        /// Error code for device error code: 122
        /// 
        /// </summary>
        private readonly string ERROR_CODE_122 = "122";
        /// <summary>
        /// Error code for device error code: 123
        /// 
        /// </summary>
        private readonly string ERROR_CODE_123 = "123";
        /// <summary>
        /// Error code for device error code: 124
        /// 
        /// </summary>
        private readonly string ERROR_CODE_124 = "124";
        /// <summary>
        /// Error code for device error code: 125
        /// 
        /// </summary>
        private readonly string ERROR_CODE_125 = "125";
        /// <summary>
        /// Error code for device error code: 126
        /// 
        /// </summary>
        private readonly string ERROR_CODE_126 = "126";
        /// <summary>
        /// Error code for device error code: 127
        /// 
        /// </summary>
        private readonly string ERROR_CODE_127 = "127";
        /// <summary>
        /// Error code for device error code: 128
        /// 
        /// </summary>
        private readonly string ERROR_CODE_128 = "128";
        /// <summary>
        /// Error code for device error code: 129
        /// 
        /// </summary>
        private readonly string ERROR_CODE_129 = "129";
        /// <summary>
        /// Error code for device error code: 130
        /// 
        /// </summary>
        private readonly string ERROR_CODE_130 = "130";
        /// <summary>
        /// Error code for device error code: 131
        /// 
        /// </summary>
        private readonly string ERROR_CODE_131 = "131";
        /// <summary>
        /// Error code for device error code: 132
        /// 
        /// </summary>
        private readonly string ERROR_CODE_132 = "132";
        /// <summary>
        /// Error code for device error code: 133
        /// 
        /// </summary>
        private readonly string ERROR_CODE_133 = "133";
        /// <summary>
        /// Error code for device error code: 134
        /// 
        /// </summary>
        private readonly string ERROR_CODE_134 = "134";

        /// <summary>
        /// Error code for device error code: 135
        /// 
        /// </summary>
        private readonly string ERROR_CODE_135 = "135";

        /// <summary>
        /// Error code for device error code: 136
        /// 
        /// </summary>
        private readonly string ERROR_CODE_136 = "136";
        /// <summary>
        /// Error code for device error code: 137
        /// 
        /// </summary>
        private readonly string ERROR_CODE_137 = "137";

        /// <summary>
        /// Error code for device error code: 138
        /// 
        /// </summary>
        private readonly string ERROR_CODE_138 = "138";

        /// <summary>
        /// Error code for device error code: 1026
        /// Disconnected For Multiple Login
        /// </summary>
        private readonly string ERROR_CODE_1026 = "1026";


        /// <summary>
        /// Error code for device error code: 1027
        /// Push Notification Disabled
        /// </summary>
        private readonly string ERROR_CODE_1027 = "1027";


        #endregion


        #region Connection_Error_Codes

        /// <summary>
        /// Error Code: -1
        /// Connection Failed: “Error while connecting
        /// </summary>
        private readonly string NEG_ERROR_CODE_1 = "-1";


        /// <summary>
        /// Error Code: -2
        /// No Data
        /// </summary>
        private readonly string NEG_ERROR_CODE_2 = "-2";


        /// <summary>
        /// Error Code: -3
        /// Invalid Start Index
        /// </summary>
        private readonly string NEG_ERROR_CODE_3 = "-3";

        /// <summary>
        /// Error Code: -4
        /// Invalid Request URL
        /// </summary>
        private readonly string NEG_ERROR_CODE_4 = "-4";

        /// <summary>
        /// Error Code: -5
        /// User Connect Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_5 = "-5";

        /// <summary>
        /// Error Code: -6
        /// Get Subscriber Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_6 = "-6";

        /// <summary>
        /// Error Code: -7
        /// Get Notification Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_7 = "-7";

        /// <summary>
        /// Error Code: -8
        /// Subscribe Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_8 = "-8";

        /// <summary>
        /// Error Code: -9 
        /// GCM Key Already Exists in db
        /// </summary>
        private readonly string NEG_ERROR_CODE_9 = "-9";


        /// <summary>
        /// Error Code: -10
        /// Subscribe - Scheduler Started Service Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_10 = "-10";


        /// <summary>
        /// Error Code: -11
        /// Wrong Password Received
        /// </summary>
        private readonly string NEG_ERROR_CODE_11 = "-11";
        /// <summary>
        /// Error Code: -12
        /// Wrong User Name Received
        /// </summary>
        private readonly string NEG_ERROR_CODE_12 = "-12";

        /// <summary>
        /// Error Code: -13
        /// Sent Wrong Device Info
        /// </summary>
        private readonly string NEG_ERROR_CODE_13 = "-13";


        /// <summary>
        /// Error Code: -14
        /// Wrong Key Received
        /// </summary>
        private readonly string NEG_ERROR_CODE_14 = "-14";


        /// <summary>
        /// Error Code: -15
        /// Wrong Extra Key Received
        /// </summary>
        private readonly string NEG_ERROR_CODE_15 = "-15";

        /// <summary>
        /// Error Code: -16
        /// Operation Failed Try Again(DB|Backup|FormatError) -
        /// </summary>
        private readonly string NEG_ERROR_CODE_16 = "-16";


        /// <summary>
        /// Error Code: -17
        /// Sent Wrong Image
        /// </summary>
        private readonly string NEG_ERROR_CODE_17 = "-17";



        /// <summary>
        /// Error Code: -18
        /// Wrong Device IP 
        /// </summary>
        private readonly string NEG_ERROR_CODE_18 = "-18";


        /// <summary>
        /// Error Code: -19
        /// Sent Wrong Content-Type
        /// </summary>
        private readonly string NEG_ERROR_CODE_19 = "-19";


        /// <summary>
        /// Error Code: -20
        /// Get Subscriber failed Sent Wrong APT_ID
        /// </summary>
        private readonly string NEG_ERROR_CODE_20 = "-20";

        /// <summary>
        /// Error Code: -21
        /// User Registration Failed Please Contact Customer Care
        /// </summary>
        private readonly string NEG_ERROR_CODE_21 = "-21";

        /// <summary>
        /// Error Code: -22
        /// Operational Failed - Received IO Exception 
        /// </summary>
        private readonly string NEG_ERROR_CODE_22 = "-22";

        /// <summary>
        /// Error Code: -23
        /// Error Occured !!! - Log Contains Backup Related Error 
        /// </summary>
        private readonly string NEG_ERROR_CODE_23 = "-23";

        /// <summary>
        /// Error Code: -24
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_24 = "-24";

        /// <summary>
        /// Error Code: -25
        /// Synchronization Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_25 = "-25";

        /// <summary>
        /// Error Code: -26
        /// Rename Of Camera Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_26 = "-26";


        /// <summary>
        /// Error Code: -27 
        /// Get Notification For Fence Box E Mail Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_27 = "-27";

        /// <summary>
        /// Error Code: -28
        /// Trigger Email Failed Please Contact Customer Care 
        /// </summary>
        private readonly string NEG_ERROR_CODE_28 = "-28";


        /// <summary>
        /// Error Code: -29
        /// ". Modified Details Saving Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_29 = "-29";

        /// <summary>
        /// Error Code: -30
        /// Operation Completed But Resetting of event filter failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_30 = "-30";


        /// <summary>
        /// Error Code: -31
        /// Operation Completed But Set Property Exception
        /// </summary>
        private readonly string NEG_ERROR_CODE_31 = "-31";

        /// <summary>
        /// Error Code: -32
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_32 = "-32";

        /// <summary>
        /// Error Code: -33
        /// Ping Failed !!! Device May Be Changed
        /// </summary>
        private readonly string NEG_ERROR_CODE_33 = "-33";


        /// <summary>
        /// Error Code: -34
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_34 = "-34";

        /// <summary>
        /// Error Code: -35
        /// No Connectivity
        /// </summary>
        private readonly string NEG_ERROR_CODE_35 = "-35";

        /// <summary>
        /// Error Code: -36
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_36 = "-36";

        /// <summary>
        /// Error Code: -37
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_37 = "-37";

        /// <summary>
        /// Error Code: -38
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_38 = "-38";

        /// <summary>
        /// Error Code: -39
        /// Executed Execute Before - Get Camera Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_39 = "-39";

        /// <summary>
        /// Error Code: -42
        /// Executed Execute Before - Cleanup Failed
        /// </summary>
        private readonly string NEG_ERROR_CODE_42 = "-42";


        /// <summary>
        /// Error Code: -43
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_43 = "-43";


        /// <summary>
        /// Error Code: -44
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_44 = "-44";

        /// <summary>
        /// Error Code: -45
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_45 = "-45";

        /// <summary>
        /// Error Code: -46 
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_46 = "-46";

        /// <summary>
        /// Error Code: -47
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_47 = "-47";

        /// <summary>
        /// Error Code: -48 
        /// License Expired
        /// </summary>
        private readonly string NEG_ERROR_CODE_48 = "-48";

        /// <summary>
        /// Error Code: -49 
        /// 
        /// </summary>
        private readonly string NEG_ERROR_CODE_49 = "-49";

        /// <summary>
        /// Error Code: -50 
        /// Device is not Responding
        /// </summary>
        private readonly string NEG_ERROR_CODE_50 = "-50";

        /// <summary>
        /// Error Code: -51
        /// Cannot Connect To Server
        /// </summary>
        private readonly string NEG_ERROR_CODE_51 = "-51";


        /// <summary>
        /// Error Code: -53
        /// Failed to Check,Try Again
        /// </summary>
        private readonly string NEG_ERROR_CODE_53 = "-53";


        /// <summary>
        /// Error Code: -54
        /// Failed to Get the Cloud Server Details
        /// </summary>
        private readonly string NEG_ERROR_CODE_54 = "-54";

        /// <summary>
        /// Error Code: -501
        /// Login Failed - No Internet Connectivity
        /// </summary>
        private readonly string NEG_ERROR_CODE_501 = "-501";

        /// <summary>
        /// Error Code: -505
        /// No Connection Could Be Established
        /// </summary>
        private readonly string NEG_ERROR_CODE_505 = "-505";



        #endregion

        #endregion



        /// <summary>
        /// The constructor is private, so the only way to get an instance is getSharedInstance,
        /// which also fills the table.
        /// </summary>
        private MxErrorCodeHelper()
        {
        }

        /// <summary>
        /// Method to get MxErrorCodeHelper instance
        /// </summary>
        /// <returns>object</returns>
        public static MxErrorCodeHelper getSharedInstance()
        {
            // This is true only on the first call, when the instance is created and filled.
            if (objErrorCodeHandler == null)
            {
                objErrorCodeHandler = new MxErrorCodeHelper();
                // The instance is stored in objErrorCodeHandler before its table is filled, and
                // this fill happens only on the first call. Every later call sees a non-null field
                // and skips both steps, so initDataSource runs once for the shared instance.
                objErrorCodeHandler.initDataSource();
            }
            // Every call returns the same instance, so all callers read the same table.
            return objErrorCodeHandler;
        }

        /// <summary>
        /// Get Error Code Msg for error code
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns>error message</returns>
        public string getErrorMsg(string errorCode)
        {
            // Any code missing from the table, and any exception during lookup, gives the caller
            // this default text instead of a table entry.
            string szErrMsg = MxConstants.OUT_RANGE_ERROR_MSG;

            try
            {
                // The lookup is an exact, case-sensitive match on the key text, so " 5", "05" or
                // "+5" find nothing and get the default message. A null errorCode makes
                // ContainsKey throw ArgumentNullException, which the catch below turns into that
                // same default.
                if (dictAllErrorCodes.ContainsKey(errorCode) == false)
                {
                    return szErrMsg;
                }
                // This runs only after ContainsKey found the key, and only initDataSource writes
                // to the dictionary. So the indexer here does not throw KeyNotFoundException.
                return dictAllErrorCodes[errorCode];

            }
            catch (Exception exception)
            {
                // The log line names the declaring type and this method through reflection, e.g.
                // "MeldaLor.MxErrorCodeHelper - getErrorMsg, <exception message>".
                MxLogger.printLine(
                    MxLogger.LOG_TAG.EXCEPTION,
                    string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType,
                            MethodBase.GetCurrentMethod().Name, exception.Message));
            }

            // This is reached only when the try block threw, since the try returns on both of its
            // own paths.
            return szErrMsg;
        }

        /// <summary>
        /// Method to init error code list.
        /// </summary>
        private void initDataSource()
        {
            // A new dictionary is created here. getSharedInstance is the only caller, and only on
            // the first call.
            dictAllErrorCodes = new Dictionary<string, string>();

            // Several codes share one text. Codes 1 to 3 all read "Error while connecting.", 12 to
            // 17 read "Configuration mismatch.", and 60 to 62 read "File transfer failed." Codes 5
            // and 73 carry the same login message.
            string device_ERROR0_CODE_1 = "Error while connecting.";
            string device_ERROR0_CODE_2 = "Error while connecting.";
            string device_ERROR0_CODE_3 = "Error while connecting.";
            string device_ERROR_CODE_4 = "IP address is blocked.";
            string device_ERROR_CODE_5 = "Incorrect User Name or Password.";
            string device_ERROR_CODE_6 = "User Disabled.";
            string device_ERROR_CODE_7 = "User Blocked.";
            string device_ERROR_CODE_8 = "Multi-login is not allowed.";
            string device_ERROR_CODE_9 = "Maximum session limit reached.";
            string device_ERROR_CODE_10 = "Resource not available.";
            string device_ERROR_CODE_11 = "You do not have permissions for this operation";
            string device_ERROR_CODE_12 = "Configuration mismatch.";
            string device_ERROR_CODE_13 = "Configuration mismatch.";
            string device_ERROR_CODE_14 = "Configuration mismatch.";
            string device_ERROR_CODE_15 = "Configuration mismatch.";
            string device_ERROR_CODE_16 = "Configuration mismatch.";
            string device_ERROR_CODE_17 = "Configuration mismatch.";
            string device_ERROR_CODE_18 = "Maximum Stream Limit reached.";
            string device_ERROR_CODE_19 = "PTZ interface not configured.";
            string device_ERROR_CODE_20 = "No records found.";
            string device_ERROR_CODE_21 = "Schedule tour active. Please try later.";
            string device_ERROR_CODE_22 = "Recording. Please try later.";
            string device_ERROR_CODE_23 = "Max buffer limit reached.";
            string device_ERROR_CODE_24 = "Processing Error";
            string device_ERROR_CODE_25 = "Testing.";
            string device_ERROR_CODE_26 = "Network Drive Disabled";
            string device_ERROR_CODE_27 = "No modem found.";
            string device_ERROR_CODE_28 = "Error in SIM registration.";
            string device_ERROR_CODE_29 = "Cannot establish connection.";
            string device_ERROR_CODE_30 = "Server Disabled.";
            string device_ERROR_CODE_31 = "Error in connection. Please try later.";
            string device_ERROR_CODE_32 = "No ‘Write’ permission on FTP.";
            string device_ERROR_CODE_33 = "Incorrect file name.";
            string device_ERROR_CODE_34 = "Channel disabled.";
            string device_ERROR_CODE_35 = "Channel blocked.";
            string device_ERROR_CODE_36 = "Sub-stream disabled.";
            string device_ERROR_CODE_37 = "Back-up already in progress.";
            string device_ERROR_CODE_38 = "Alarm output disabled.";
            string device_ERROR_CODE_39 = "Manual PTZ tour not configured.";
            string device_ERROR_CODE_40 = "Manual recording disabled.";
            string device_ERROR_CODE_41 = "No disk found.";
            string device_ERROR_CODE_42 = "No Events found.";
            string device_ERROR_CODE_43 = "‘Admin’ user cannot be blocked.";
            string device_ERROR_CODE_44 = "Address already in use.";
            string device_ERROR_CODE_45 = "Firmware Upgrade failed.";
            string device_ERROR_CODE_46 = "Firmware Upgrade failed. File not found.";
            string device_ERROR_CODE_47 = "Request already in process.";




            string device_ERROR_CODE_50 = "More records available.";
            string device_ERROR_CODE_51 = "More events available. " +
                                          "Please change the filter to view more logs.";
            string device_ERROR_CODE_52 = "Audio disabled. Check “Channel Settings”.";
            string device_ERROR_CODE_53 = "Save “Mode of Update” as ‘Manual’.";
            string device_ERROR_CODE_54 = "Failed – Live Stream already ON";
            string device_ERROR_CODE_55 = "Failed – Playback already ON";
            string device_ERROR_CODE_56 = "Manual Recording already ON.";
            string device_ERROR_CODE_57 = "Manual Tour already ON.";
            string device_ERROR_CODE_58 = "Manual Recording already OFF.";
            string device_ERROR_CODE_59 = "Manual Tour already OFF.";
            string device_ERROR_CODE_60 = "File transfer failed.";
            string device_ERROR_CODE_61 = "File transfer failed.";
            string device_ERROR_CODE_62 = "File transfer failed.";
            string device_ERROR_CODE_63 = "File transfer failed. File size too large.";
            string device_ERROR_CODE_64 = "Firmware upgrade in progress. Please try later.";
            string device_ERROR_CODE_65 = "Disk being formatted. Please try later.";
            string device_ERROR_CODE_66 = "DDNS update failed.";
            string device_ERROR_CODE_67 = "Another request in process. Please try later.";
            string device_ERROR_CODE_68 = "Feature not supported by Camera";
            string device_ERROR_CODE_69 = "Stream not available from camera.";
            string device_ERROR_CODE_70 = "Request failed.";
            string device_ERROR_CODE_71 = "Camera disconnected.";
            // The message holds a carriage return, so whatever displays it gets two sentences
            // split by "\r".
            string device_ERROR_CODE_72 = "Request Failed! No Action Configured!\rThe USB device is currently in use.";
            string device_ERROR_CODE_73 = "Incorrect User Name or Password.";




            string device_ERROR_CODE_74 = "Back-up not in Process";
            string device_ERROR_CODE_75 = "Manual Trigger already ON";
            string device_ERROR_CODE_76 = "Manual Trigger already OFF";
            string device_ERROR_CODE_77 = "RestoringConfiguration. Please try later.";






            string device_ERROR_CODE_78 = "‘Destination Address’ should not be in the Subnet of LAN or Broadband.";
            string device_ERROR_CODE_79 = "Destination Address’ should be the network Address.";
            string device_ERROR_CODE_80 =
                "Another disk is being formatted. Please try again later";
            string device_ERROR_CODE_81 = "LAN 1 & LAN 2 IP should not be in the same" +
                                          " Subnet.";


            string device_ERROR_CODE_82 = "Snapshot Upload Failed.";



            string device_ERROR_CODE_83 = "Server Disabled";
            string device_ERROR_CODE_84 = "Error in connection. Please try again.";
            string device_ERROR_CODE_85 = "No ‘Write’ Permission. Snapshot Upload Failed.";
            string device_ERROR_CODE_86 = "Request failed. Camera parameters not configured.";
            string device_ERROR_CODE_87 = "Camera Communication Failed. Please try again later.";
            string device_ERROR_CODE_88 = "Camera parameter cannot be changed.";
            string device_ERROR_CODE_89 = "License key is invalid. Please enter valid license activation key.";
            string device_ERROR_CODE_90 = "License key already installed.";
            string device_ERROR_CODE_91 = "SMS User account has expired.";
            string device_ERROR_CODE_92 = "Insufficient balance.";
            string device_ERROR_CODE_93 = "Mobile number does not exist.";
            string device_ERROR_CODE_94 = "Disk being initialized. Please try later.";
            string device_ERROR_CODE_95 = "Please configure Preset positions and try again.";
            string device_ERROR_CODE_96 = "Unable to resolve Host Name.";
            string device_ERROR_CODE_97 = "Downgrading to previous version is not supported.";
            string device_ERROR_CODE_98 = "Host Name is already assigned to another device.";
            string device_ERROR_CODE_99 = "Registration failed.";
            string device_ERROR_CODE_100 = "Max IP cameras configured.";
            string device_ERROR_CODE_101 = "Invalid credentials";
            string device_ERROR_CODE_102 = "Device image upload rate cannot exceed 60.";
            string device_ERROR_CODE_103 = "Recording media is busy. Please try later.";
            string device_ERROR_CODE_104 = "Recording media is full.";
            string device_ERROR_CODE_105 = "Sub stream not supported for IP camera.";
            string device_ERROR_CODE_106 = "LAN1 & LAN2 IP address should not be same.";
            string device_ERROR_CODE_107 = "Mismatch in camera Brand & Model.";
            string device_ERROR_CODE_108 = "IP Address and Default gateway should be in the same subnet.";

            string device_ERROR_CODE_109 = "Playback stopped as HDD is formatting.";
            string device_ERROR_CODE_110 = "Generic Camera. Stream Configuration not supported.";
            string device_ERROR_CODE_111 = "Unidentified Camera. Stream Configuration not supported.";
            string device_ERROR_CODE_112 = "Sub Stream not supported for camera.";
            string device_ERROR_CODE_113 = "Maximum cameras are already configured.";
            string device_ERROR_CODE_114 = "10 GB Free Space is Required to Format Network Drive";
            string device_ERROR_CODE_115 = "Searching Failed as configured Record Format is AVI";
            string device_ERROR_CODE_116 = "Your Allowed Access Time elapsed.";
            string device_ERROR_CODE_117 = "RecordsUnavailable.";
            string device_ERROR_CODE_118 = "Failed to set the configuration. Please try again later";
            string device_ERROR_CODE_119 = "Request to change IP address failed for Camera at Index";
            string device_ERROR_CODE_120 = "Please reboot the camera manually to update the IP address of Camera at index.";
            string device_ERROR_CODE_123 = "Active tour paused.";
            string device_ERROR_CODE_125 = "Camera(s) should be auto configured in " +
                                           "same subnet as device.";

            string device_ERROR_CODE_133 = "Request failed. Change Audio Out priority";
            string device_ERROR_CODE_134 = "Audio channel busy";
            string device_ERROR_CODE_135 = "No Audio Out port available";
            string device_ERROR_CODE_136 = "Audio sending request failed";
            string device_ERROR_CODE_137 = "Audio sending stopped. Processing local " +
                                           "client request";
            string device_ERROR_CODE_138 = "Clip Downloading Failed.";


            string device_ERROR_CODE_1026 = "Push Notifications are not allowed for this user";
            string device_ERROR_CODE_1027 = "Push Notifications are not enabled";





            #region Connection_Error_Code

            // -16 is declared first and has its own text. Every code from -1 to -47 other than -2,
            // -16 and -42 shares "Internal communication error."
            string connection_NegErrorCode_16 = "Device not responding.";
            string connection_NegErrorCode_1 = "Internal communication error.";
            string connection_NegErrorCode_2 = "Login Failed. Unable to Connect to Server.";
            string connection_NegErrorCode_3 = "Internal communication error.";
            string connection_NegErrorCode_4 = "Internal communication error.";
            string connection_NegErrorCode_5 = "Internal communication error.";
            string connection_NegErrorCode_6 = "Internal communication error.";
            string connection_NegErrorCode_7 = "Internal communication error.";
            string connection_NegErrorCode_8 = "Internal communication error.";
            string connection_NegErrorCode_9 = "Internal communication error.";
            string connection_NegErrorCode_10 = "Internal communication error.";
            string connection_NegErrorCode_11 = "Internal communication error.";
            string connection_NegErrorCode_12 = "Internal communication error.";
            string connection_NegErrorCode_13 = "Internal communication error.";
            string connection_NegErrorCode_14 = "Internal communication error.";
            string connection_NegErrorCode_15 = "Internal communication error.";
            string connection_NegErrorCode_17 = "Internal communication error.";
            string connection_NegErrorCode_18 = "Internal communication error.";
            string connection_NegErrorCode_19 = "Internal communication error.";
            string connection_NegErrorCode_20 = "Internal communication error.";
            string connection_NegErrorCode_21 = "Internal communication error.";
            string connection_NegErrorCode_22 = "Internal communication error.";
            string connection_NegErrorCode_23 = "Internal communication error.";
            string connection_NegErrorCode_24 = "Internal communication error.";
            string connection_NegErrorCode_25 = "Internal communication error.";
            string connection_NegErrorCode_26 = "Internal communication error.";
            string connection_NegErrorCode_27 = "Internal communication error.";
            string connection_NegErrorCode_28 = "Internal communication error.";
            string connection_NegErrorCode_29 = "Internal communication error.";
            string connection_NegErrorCode_30 = "Internal communication error.";
            string connection_NegErrorCode_31 = "Internal communication error.";
            string connection_NegErrorCode_32 = "Internal communication error.";
            string connection_NegErrorCode_33 = "Internal communication error.";
            string connection_NegErrorCode_34 = "Internal communication error.";
            string connection_NegErrorCode_35 = "Internal communication error.";
            string connection_NegErrorCode_36 = "Internal communication error.";
            string connection_NegErrorCode_37 = "Internal communication error.";
            string connection_NegErrorCode_38 = "Internal communication error.";
            string connection_NegErrorCode_39 = "Internal communication error.";
            string connection_NegErrorCode_43 = "Internal communication error.";
            string connection_NegErrorCode_44 = "Internal communication error.";
            string connection_NegErrorCode_45 = "Internal communication error.";
            string connection_NegErrorCode_46 = "Internal communication error.";
            string connection_NegErrorCode_47 = "Internal communication error.";
            string connection_NegErrorCode_48 = "Your Device is not registered with Service";
            string connection_NegErrorCode_50 = "Unable to reach the Device";
            string connection_NegErrorCode_51 = "Unable to connect to Service";
            string connection_NegErrorCode_53 = "Failed to check, Please try again";
            string connection_NegErrorCode_54 = "Failed to get Vantorel Cloud Server details";
            string connection_NegErrorCode_501 = "Unable to Connect to Server.";
            string connection_NegErrorCode_42 = "Download Failed";
            string connection_NegErrorCode_505 = "Device is not Connected";

            #endregion



            #region Device_Error_Code

            //Device Error Code 
            dictAllErrorCodes.Add(ERROR_CODE_1, device_ERROR0_CODE_1);
            // Dictionary.Add throws ArgumentException for a key that is already present, and
            // nothing in initDataSource catches it. Each code may therefore be added only once. A
            // repeated key would stop the fill at that line, leave every later code without a
            // message, and make the exception leave getSharedInstance.
            dictAllErrorCodes.Add(ERROR_CODE_2, device_ERROR0_CODE_2);
            dictAllErrorCodes.Add(ERROR_CODE_3, device_ERROR0_CODE_3);

            dictAllErrorCodes.Add(ERROR_CODE_4, device_ERROR_CODE_4);
            dictAllErrorCodes.Add(ERROR_CODE_5, device_ERROR_CODE_5);
            dictAllErrorCodes.Add(ERROR_CODE_6, device_ERROR_CODE_6);
            dictAllErrorCodes.Add(ERROR_CODE_7, device_ERROR_CODE_7);
            dictAllErrorCodes.Add(ERROR_CODE_8, device_ERROR_CODE_8);
            dictAllErrorCodes.Add(ERROR_CODE_9, device_ERROR_CODE_9);
            dictAllErrorCodes.Add(ERROR_CODE_10, device_ERROR_CODE_10);
            dictAllErrorCodes.Add(ERROR_CODE_11, device_ERROR_CODE_11);
            dictAllErrorCodes.Add(ERROR_CODE_12, device_ERROR_CODE_12);
            dictAllErrorCodes.Add(ERROR_CODE_13, device_ERROR_CODE_13);
            dictAllErrorCodes.Add(ERROR_CODE_14, device_ERROR_CODE_14);
            dictAllErrorCodes.Add(ERROR_CODE_15, device_ERROR_CODE_15);
            dictAllErrorCodes.Add(ERROR_CODE_16, device_ERROR_CODE_16);
            dictAllErrorCodes.Add(ERROR_CODE_17, device_ERROR_CODE_17);
            dictAllErrorCodes.Add(ERROR_CODE_18, device_ERROR_CODE_18);
            dictAllErrorCodes.Add(ERROR_CODE_19, device_ERROR_CODE_19);
            dictAllErrorCodes.Add(ERROR_CODE_2O, device_ERROR_CODE_20);
            dictAllErrorCodes.Add(ERROR_CODE_21, device_ERROR_CODE_21);
            dictAllErrorCodes.Add(ERROR_CODE_22, device_ERROR_CODE_22);
            dictAllErrorCodes.Add(ERROR_CODE_23, device_ERROR_CODE_23);
            dictAllErrorCodes.Add(ERROR_CODE_24, device_ERROR_CODE_24);
            dictAllErrorCodes.Add(ERROR_CODE_25, device_ERROR_CODE_25);
            dictAllErrorCodes.Add(ERROR_CODE_26, device_ERROR_CODE_26);
            dictAllErrorCodes.Add(ERROR_CODE_27, device_ERROR_CODE_27);
            dictAllErrorCodes.Add(ERROR_CODE_28, device_ERROR_CODE_28);
            dictAllErrorCodes.Add(ERROR_CODE_29, device_ERROR_CODE_29);
            dictAllErrorCodes.Add(ERROR_CODE_3O, device_ERROR_CODE_30);
            dictAllErrorCodes.Add(ERROR_CODE_31, device_ERROR_CODE_31);
            dictAllErrorCodes.Add(ERROR_CODE_32, device_ERROR_CODE_32);
            dictAllErrorCodes.Add(ERROR_CODE_33, device_ERROR_CODE_33);
            dictAllErrorCodes.Add(ERROR_CODE_34, device_ERROR_CODE_34);
            dictAllErrorCodes.Add(ERROR_CODE_35, device_ERROR_CODE_35);
            dictAllErrorCodes.Add(ERROR_CODE_36, device_ERROR_CODE_36);
            dictAllErrorCodes.Add(ERROR_CODE_37, device_ERROR_CODE_37);
            dictAllErrorCodes.Add(ERROR_CODE_38, device_ERROR_CODE_38);
            dictAllErrorCodes.Add(ERROR_CODE_39, device_ERROR_CODE_39);
            dictAllErrorCodes.Add(ERROR_CODE_40, device_ERROR_CODE_40);
            dictAllErrorCodes.Add(ERROR_CODE_41, device_ERROR_CODE_41);
            dictAllErrorCodes.Add(ERROR_CODE_42, device_ERROR_CODE_42);
            dictAllErrorCodes.Add(ERROR_CODE_43, device_ERROR_CODE_43);
            dictAllErrorCodes.Add(ERROR_CODE_44, device_ERROR_CODE_44);
            dictAllErrorCodes.Add(ERROR_CODE_45, device_ERROR_CODE_45);
            dictAllErrorCodes.Add(ERROR_CODE_46, device_ERROR_CODE_46);
            dictAllErrorCodes.Add(ERROR_CODE_47, device_ERROR_CODE_47);
            // Codes "48" and "49" get no entry, so getErrorMsg returns the default message for
            // them.
            dictAllErrorCodes.Add(ERROR_CODE_50, device_ERROR_CODE_50);
            dictAllErrorCodes.Add(ERROR_CODE_51, device_ERROR_CODE_51);
            dictAllErrorCodes.Add(ERROR_CODE_52, device_ERROR_CODE_52);
            dictAllErrorCodes.Add(ERROR_CODE_53, device_ERROR_CODE_53);
            dictAllErrorCodes.Add(ERROR_CODE_54, device_ERROR_CODE_54);
            dictAllErrorCodes.Add(ERROR_CODE_55, device_ERROR_CODE_55);
            dictAllErrorCodes.Add(ERROR_CODE_56, device_ERROR_CODE_56);
            dictAllErrorCodes.Add(ERROR_CODE_57, device_ERROR_CODE_57);
            dictAllErrorCodes.Add(ERROR_CODE_58, device_ERROR_CODE_58);
            dictAllErrorCodes.Add(ERROR_CODE_59, device_ERROR_CODE_59);
            dictAllErrorCodes.Add(ERROR_CODE_60, device_ERROR_CODE_60);
            dictAllErrorCodes.Add(ERROR_CODE_61, device_ERROR_CODE_61);
            dictAllErrorCodes.Add(ERROR_CODE_62, device_ERROR_CODE_62);
            dictAllErrorCodes.Add(ERROR_CODE_63, device_ERROR_CODE_63);
            dictAllErrorCodes.Add(ERROR_CODE_64, device_ERROR_CODE_64);
            dictAllErrorCodes.Add(ERROR_CODE_65, device_ERROR_CODE_65);
            dictAllErrorCodes.Add(ERROR_CODE_66, device_ERROR_CODE_66);
            dictAllErrorCodes.Add(ERROR_CODE_67, device_ERROR_CODE_67);
            dictAllErrorCodes.Add(ERROR_CODE_68, device_ERROR_CODE_68);
            dictAllErrorCodes.Add(ERROR_CODE_69, device_ERROR_CODE_69);
            dictAllErrorCodes.Add(ERROR_CODE_7O, device_ERROR_CODE_70);
            dictAllErrorCodes.Add(ERROR_CODE_71, device_ERROR_CODE_71);
            dictAllErrorCodes.Add(ERROR_CODE_72, device_ERROR_CODE_72);
            dictAllErrorCodes.Add(ERROR_CODE_73, device_ERROR_CODE_73);
            dictAllErrorCodes.Add(ERROR_CODE_74, device_ERROR_CODE_74);
            dictAllErrorCodes.Add(ERROR_CODE_75, device_ERROR_CODE_75);
            dictAllErrorCodes.Add(ERROR_CODE_76, device_ERROR_CODE_76);
            dictAllErrorCodes.Add(ERROR_CODE_77, device_ERROR_CODE_77);
            dictAllErrorCodes.Add(ERROR_CODE_78, device_ERROR_CODE_78);
            dictAllErrorCodes.Add(ERROR_CODE_79, device_ERROR_CODE_79);
            dictAllErrorCodes.Add(ERROR_CODE_80, device_ERROR_CODE_80);
            dictAllErrorCodes.Add(ERROR_CODE_81, device_ERROR_CODE_81);
            dictAllErrorCodes.Add(ERROR_CODE_82, device_ERROR_CODE_82);
            dictAllErrorCodes.Add(ERROR_CODE_83, device_ERROR_CODE_83);
            dictAllErrorCodes.Add(ERROR_CODE_84, device_ERROR_CODE_84);
            dictAllErrorCodes.Add(ERROR_CODE_85, device_ERROR_CODE_85);
            dictAllErrorCodes.Add(ERROR_CODE_86, device_ERROR_CODE_86);
            dictAllErrorCodes.Add(ERROR_CODE_87, device_ERROR_CODE_87);
            dictAllErrorCodes.Add(ERROR_CODE_88, device_ERROR_CODE_88);
            dictAllErrorCodes.Add(ERROR_CODE_89, device_ERROR_CODE_89);
            dictAllErrorCodes.Add(ERROR_CODE_90, device_ERROR_CODE_90);
            dictAllErrorCodes.Add(ERROR_CODE_91, device_ERROR_CODE_91);
            dictAllErrorCodes.Add(ERROR_CODE_92, device_ERROR_CODE_92);
            dictAllErrorCodes.Add(ERROR_CODE_93, device_ERROR_CODE_93);
            dictAllErrorCodes.Add(ERROR_CODE_94, device_ERROR_CODE_94);
            dictAllErrorCodes.Add(ERROR_CODE_95, device_ERROR_CODE_95);
            dictAllErrorCodes.Add(ERROR_CODE_96, device_ERROR_CODE_96);
            dictAllErrorCodes.Add(ERROR_CODE_97, device_ERROR_CODE_97);
            dictAllErrorCodes.Add(ERROR_CODE_98, device_ERROR_CODE_98);
            dictAllErrorCodes.Add(ERROR_CODE_99, device_ERROR_CODE_99);
            dictAllErrorCodes.Add(ERROR_CODE_100, device_ERROR_CODE_100);
            dictAllErrorCodes.Add(ERROR_CODE_101, device_ERROR_CODE_101);
            dictAllErrorCodes.Add(ERROR_CODE_102, device_ERROR_CODE_102);
            dictAllErrorCodes.Add(ERROR_CODE_103, device_ERROR_CODE_103);
            dictAllErrorCodes.Add(ERROR_CODE_104, device_ERROR_CODE_104);
            dictAllErrorCodes.Add(ERROR_CODE_105, device_ERROR_CODE_105);
            dictAllErrorCodes.Add(ERROR_CODE_106, device_ERROR_CODE_106);
            dictAllErrorCodes.Add(ERROR_CODE_107, device_ERROR_CODE_107);
            dictAllErrorCodes.Add(ERROR_CODE_108, device_ERROR_CODE_108);
            dictAllErrorCodes.Add(ERROR_CODE_109, device_ERROR_CODE_109);
            dictAllErrorCodes.Add(ERROR_CODE_110, device_ERROR_CODE_110);
            dictAllErrorCodes.Add(ERROR_CODE_111, device_ERROR_CODE_111);
            dictAllErrorCodes.Add(ERROR_CODE_112, device_ERROR_CODE_112);
            dictAllErrorCodes.Add(ERROR_CODE_113, device_ERROR_CODE_113);
            dictAllErrorCodes.Add(ERROR_CODE_114, device_ERROR_CODE_114);
            dictAllErrorCodes.Add(ERROR_CODE_115, device_ERROR_CODE_115);
            dictAllErrorCodes.Add(ERROR_CODE_116, device_ERROR_CODE_116);
            dictAllErrorCodes.Add(ERROR_CODE_117, device_ERROR_CODE_117);
            dictAllErrorCodes.Add(ERROR_CODE_118, device_ERROR_CODE_118);
            dictAllErrorCodes.Add(ERROR_CODE_119, device_ERROR_CODE_119);
            dictAllErrorCodes.Add(ERROR_CODE_120, device_ERROR_CODE_120);
            dictAllErrorCodes.Add(ERROR_CODE_123, device_ERROR_CODE_123);
            dictAllErrorCodes.Add(ERROR_CODE_125, device_ERROR_CODE_125);
            // Codes "121", "122", "124" and "126" to "132" get no entry, so getErrorMsg returns
            // the default message for them.
            dictAllErrorCodes.Add(ERROR_CODE_133, device_ERROR_CODE_133);
            dictAllErrorCodes.Add(ERROR_CODE_134, device_ERROR_CODE_134);
            dictAllErrorCodes.Add(ERROR_CODE_135, device_ERROR_CODE_135);
            dictAllErrorCodes.Add(ERROR_CODE_136, device_ERROR_CODE_136);
            dictAllErrorCodes.Add(ERROR_CODE_137, device_ERROR_CODE_137);
            dictAllErrorCodes.Add(ERROR_CODE_138, device_ERROR_CODE_138);
            dictAllErrorCodes.Add(ERROR_CODE_1026, device_ERROR_CODE_1026);	//Multiple Login error
            dictAllErrorCodes.Add(ERROR_CODE_1027, device_ERROR_CODE_1027);	//Push Notification disable error

            #endregion







            //Connection Error code
            dictAllErrorCodes.Add(NEG_ERROR_CODE_16, connection_NegErrorCode_16);
            // Entries are added out of numeric order, starting with -16. Dictionary lookup does
            // not depend on insertion order, so moving a line here changes nothing.
            dictAllErrorCodes.Add(NEG_ERROR_CODE_1, connection_NegErrorCode_1);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_2, connection_NegErrorCode_2);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_3, connection_NegErrorCode_3);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_4, connection_NegErrorCode_4);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_5, connection_NegErrorCode_5);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_6, connection_NegErrorCode_6);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_7, connection_NegErrorCode_7);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_8, connection_NegErrorCode_8);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_9, connection_NegErrorCode_9);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_10, connection_NegErrorCode_10);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_11, connection_NegErrorCode_11);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_12, connection_NegErrorCode_12);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_13, connection_NegErrorCode_13);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_14, connection_NegErrorCode_14);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_15, connection_NegErrorCode_15);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_17, connection_NegErrorCode_17);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_18, connection_NegErrorCode_18);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_19, connection_NegErrorCode_19);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_20, connection_NegErrorCode_20);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_21, connection_NegErrorCode_21);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_22, connection_NegErrorCode_22);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_23, connection_NegErrorCode_23);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_24, connection_NegErrorCode_24);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_25, connection_NegErrorCode_25);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_26, connection_NegErrorCode_26);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_27, connection_NegErrorCode_27);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_28, connection_NegErrorCode_28);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_29, connection_NegErrorCode_29);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_30, connection_NegErrorCode_30);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_31, connection_NegErrorCode_31);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_32, connection_NegErrorCode_32);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_33, connection_NegErrorCode_33);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_34, connection_NegErrorCode_34);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_35, connection_NegErrorCode_35);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_36, connection_NegErrorCode_36);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_37, connection_NegErrorCode_37);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_38, connection_NegErrorCode_38);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_39, connection_NegErrorCode_39);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_43, connection_NegErrorCode_43);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_44, connection_NegErrorCode_44);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_45, connection_NegErrorCode_45);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_46, connection_NegErrorCode_46);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_47, connection_NegErrorCode_47);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_48, connection_NegErrorCode_48);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_50, connection_NegErrorCode_50);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_51, connection_NegErrorCode_51);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_53, connection_NegErrorCode_53);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_54, connection_NegErrorCode_54);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_501, connection_NegErrorCode_501);
            dictAllErrorCodes.Add(NEG_ERROR_CODE_42, connection_NegErrorCode_42);//Download operation
            dictAllErrorCodes.Add(NEG_ERROR_CODE_505, connection_NegErrorCode_505);			//No Connection error
        }

        /// <summary>
        /// Check for Clip Download Error
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool isClipDownloadError(string errorCode)
        {
            // This compares against "138" alone and never looks at the dictionary. errorCode must
            // not be null, because calling Equals on a null reference throws
            // NullReferenceException and nothing here catches it. The comparison is ordinal, so
            // "0138" or " 138" is not a match.
            return errorCode.Equals(ERROR_CODE_138);
        }
    }
}
