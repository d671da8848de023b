// Stand-in for FFmpegKit's Com.Arthenica.Ffmpegkit namespace (commands handed on to Debian's ffmpeg program).
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Com.Arthenica.Ffmpegkit
{
    public enum Signal { Sigint = 2, Sigquit = 3, Sigpipe = 13, Sigterm = 15, Sigxcpu = 24 }

    public class ReturnCode : Java.Lang.Object
    {
        public const int Success = 0;
        public const int Cancel = 255;
        public ReturnCode(int value) { Value = value; }
        public int Value { get; }
        public static bool IsSuccess(ReturnCode returnCode) => returnCode != null && returnCode.Value == Success;
        public override string ToString() => Value.ToString();
    }

    public class FFmpegSession : Java.Lang.Object
    {
        internal FFmpegSession(string[] arguments) { Arguments = arguments; }
        public string[] Arguments { get; }
        public ReturnCode ReturnCode { get; internal set; }
        public string Output { get; internal set; }
        public override string ToString() => "FFmpegSession{arguments=" + string.Join(" ", Arguments) + ", returnCode=" + ReturnCode + "}";
    }

    public class FFmpegKitConfig : Java.Lang.Object
    {
        internal static readonly HashSet<Signal> sIgnoredSignals = new HashSet<Signal>();
        // the native libraries of FFmpegKit that this stand-in replaces (the app loads them at start)
        internal static readonly string[] sReplacedLibraries = { "ffmpegkit_abidetect", "ffmpegkit" };
        /// <summary>
        /// The signal is only recorded in the set, and signal handling does not change in this
        /// stub.
        /// </summary>
        public static void IgnoreSignal(Signal signal) { lock (sIgnoredSignals) sIgnoredSignals.Add(signal); }

        internal static string[] parseArguments(string command)
        {
            List<string> args = new List<string>();
            StringBuilder current = new StringBuilder();
            bool inArg = false;
            char quote = '\0';
            foreach (char c in command ?? string.Empty)
            {
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                    else current.Append(c);
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                    inArg = true;
                }
                else if (char.IsWhiteSpace(c))
                {
                    if (inArg) { args.Add(current.ToString()); current.Clear(); inArg = false; }
                }
                else
                {
                    current.Append(c);
                    inArg = true;
                }
            }
            if (inArg)
                args.Add(current.ToString());
            return args.ToArray();
        }
    }

    public class FFmpegKit : Java.Lang.Object
    {
        public static FFmpegSession Execute(string command)
        {
            FFmpegSession session = new FFmpegSession(FFmpegKitConfig.parseArguments(command));
            // Runs the ffmpeg program found on PATH as a child process, with -nostdin and
            // -hide_banner ahead of the command's arguments, where FFmpegKit runs ffmpeg inside
            // the app's own process.
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
            info.ArgumentList.Add("-nostdin");
            info.ArgumentList.Add("-hide_banner");
            foreach (string arg in session.Arguments)
                info.ArgumentList.Add(arg);
            try
            {
                using (Process process = Process.Start(info))
                {
                    process.StandardInput.Close();
                    var stdout = process.StandardOutput.ReadToEndAsync();
                    string stderr = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    session.Output = stdout.Result + stderr;
                    session.ReturnCode = new ReturnCode(process.ExitCode);
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // If ffmpeg cannot be started, the session gets return code 1 and the exception's
                // message as its output, and no exception reaches the caller.
                session.Output = e.Message;
                session.ReturnCode = new ReturnCode(1);
            }
            return session;
        }
    }
}
