// Stand-in recorder (NVR/DVR) for DorriTor: answers the text protocol on 127.0.0.1.
using System;
using System.Linq;

namespace RecorderStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Recorder recorder = new Recorder { HttpPort = 80, LoginV2 = true };
            P2PTunnel tunnel = new P2PTunnel(recorder);
            Cloud cloud = new Cloud();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": recorder.Port = int.Parse(value); break;
                    case "--user": recorder.User = value; break;
                    case "--password": recorder.Password = value; break;
                    case "--channels": recorder.Channels = int.Parse(value); break;
                    case "--model": recorder.Model = value; break;
                    case "--mac": recorder.Mac = value; break;
                    case "--login": recorder.LoginV2 = value != "v1"; break;
                    case "--host-name": recorder.HostName = value; break;
                    case "--http-port": recorder.HttpPort = int.Parse(value); break;
                    case "--cloud-port": cloud.Port = int.Parse(value); break;
                    case "--p2p-port": tunnel.Port = int.Parse(value); break;
                    case "--relay-port": tunnel.RelayPort = int.Parse(value); break;
                    case "--p2p-direct": tunnel.DirectReachable = value != "off"; break;
                    case "--cloud-refuse": tunnel.RefuseReason = int.Parse(value); break;
                    default:
                        Console.Error.WriteLine("usage: Recorder [--port 8000] [--user admin] [--password admin] [--channels 4] [--model N-M3-16] [--mac 00:1B:09:AA:BB:CC] [--login v2|v1] [--host-name NAME] [--http-port 80 (-1 = off)] [--cloud-port 5555 (-1 = off)] [--p2p-port 0] [--relay-port 0] [--p2p-direct on|off] [--cloud-refuse REASON]");
                        return 2;
                }
            }
            recorder.Start();
            if (cloud.Port >= 0)
            {
                tunnel.Start();
                cloud.Register(tunnel);
                cloud.Start();
            }
            Console.WriteLine("type: event TYPE CHANNEL [EVENT [STATE]]   (TYPE: " + string.Join(", ", Recorder.EVENT_TYPES.Skip(1)) + " or 1-9), events, quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (words.Length == 0) continue;
                    if (words[0] == "quit") break;
                    if (words[0] == "events")
                        foreach (RecorderEvent e in recorder.Events)
                            Console.WriteLine($"{e.mTime:dd-MM-yyyy HH:mm:ss} {Recorder.EVENT_TYPES[e.mType]} event {e.mEvent} state {e.mState} channel {e.mDetails}");
                    else if (words[0] == "event" && words.Length >= 3)
                        recorder.RaiseEvent(words[1], int.Parse(words[2]), words.Length > 3 ? int.Parse(words[3]) : 1, words.Length > 4 ? int.Parse(words[4]) : 1);
                    else
                        Console.WriteLine("unknown: " + line);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            cloud.Stop();
            tunnel.Stop();
            recorder.Stop();
            return 0;
        }
    }
}
