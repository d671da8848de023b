// Stand-in recorder (NVR/DVR) for DorriTor: recordings index (schedule, alarm, and alarm recordings around camera events), search, play stream ids and recorded streams.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;

namespace RecorderStandIn
{
    public sealed class Recording
    {
        public int mChannel, mType;
        public DateTime mStart, mEnd;
    }

    public sealed partial class Recorder
    {
        public const int MORE_DATA = 50, NO_RECORDS = 20, EOF_STATUS = 7, TYPE_MANUAL = 1, TYPE_ALARM = 2, TYPE_SCHEDULE = 4;
        private const string SEARCH_FMT = "ddMMyyyyHHmm", RECORD_FMT = "ddMMyyyyHHmmss";

        private sealed class PlayStream
        {
            public string mSession;
            public int mId, mConn;
            public volatile bool mPaused, mStop;
        }

        private readonly Dictionary<int, Recording> mStreamIds = new Dictionary<int, Recording>();
        private readonly Dictionary<string, List<Recording>> mLastSearch = new Dictionary<string, List<Recording>>();
        private readonly List<PlayStream> mPlays = new List<PlayStream>();
        private int mNextStreamId = 1;

        public int RecordDays { get; set; } = 3;

        /// <summary>
        /// The recordings index is computed from the current clock rather than from anything
        /// stored, unlike a real recorder, which lists what it actually recorded. Each of the last
        /// RecordDays days gets a 10-minute schedule clip every hour, offset by channel-1 minutes,
        /// and a 2-minute alarm clip at half past hours 1, 4, 7 and so on up to 22. A 3-minute
        /// alarm clip is added around each type-1 event whose details name the channel. Clips are
        /// cut at now, and those left shorter than 10 seconds are dropped.
        /// </summary>
        public List<Recording> Recordings(int channel)
        {
            DateTime now = DateTime.Now;
            List<Recording> list = new List<Recording>();
            for (DateTime day = now.Date.AddDays(1 - RecordDays); day <= now.Date; day = day.AddDays(1))
            {
                for (int h = 0; h < 24; h++)
                {
                    DateTime start = day.AddHours(h).AddMinutes(channel - 1);
                    list.Add(new Recording { mChannel = channel, mType = TYPE_SCHEDULE, mStart = start, mEnd = start.AddMinutes(10) });
                    if (h % 3 == 1) list.Add(new Recording { mChannel = channel, mType = TYPE_ALARM, mStart = day.AddHours(h).AddMinutes(30), mEnd = day.AddHours(h).AddMinutes(32) });
                }
            }
            lock (mLock)
                foreach (RecorderEvent e in mEvents.Where(e => e.mType == 1 && e.mDetails == channel.ToString()))
                {
                    DateTime at = e.mTime.AddTicks(-(e.mTime.Ticks % TimeSpan.TicksPerSecond));
                    list.Add(new Recording { mChannel = channel, mType = TYPE_ALARM, mStart = at.AddMinutes(-1), mEnd = at.AddMinutes(2) });
                }
            list.Sort((a, b) => a.mStart.CompareTo(b.mStart));
            foreach (Recording r in list) if (r.mEnd > now) r.mEnd = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond);
            return list.Where(r => r.mEnd - r.mStart >= TimeSpan.FromSeconds(10)).ToList();
        }

        private static bool parseTime(string text, out DateTime time)
        {
            return DateTime.TryParseExact(text, new[] { SEARCH_FMT, RECORD_FMT }, CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
        }

        private string playbackCommand(string[] f, string sub)
        {
            string session = f[1];
            switch (sub)
            {
                case "SEARCH_RCD_DATA":
                    return searchRecordings(session, f);
                case "GET_PLY_STRM_ID":
                    Recording rec = null;
                    if (f.Length <= 5 && int.TryParse(arg(f, 3), out int index) && mLastSearch.TryGetValue(session, out List<Recording> last))
                        rec = index >= 1 && index <= last.Count ? last[index - 1] : null;
                    else if (parseTime(arg(f, 3), out DateTime start) && parseTime(arg(f, 4), out DateTime end) && channelArg(f, 5) > 0)
                        rec = Recordings(channelArg(f, 5)).FirstOrDefault(r => r.mStart <= start && r.mEnd >= start && end > start);
                    if (rec == null) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    int id = mNextStreamId++;
                    DateTime until = parseTime(arg(f, 4), out DateTime asked) && asked > rec.mStart && asked < rec.mEnd ? asked : rec.mEnd;
                    mStreamIds[id] = new Recording { mChannel = rec.mChannel, mType = rec.mType, mStart = rec.mStart, mEnd = until };
                    Log($"play stream id {id}: ch{rec.mChannel} {rec.mStart:dd-MM-yyyy HH:mm:ss} - {until:HH:mm:ss}");
                    return reply("RPL_CMD", OK, rec.mChannel.ToString(), id.ToString());
                case "PLY_RCD_STRM":
                    if (!int.TryParse(arg(f, 3), out int playId) || !mStreamIds.TryGetValue(playId, out Recording playRec)
                        || !int.TryParse(arg(f, 4), out int dir) || !parseTime(arg(f, 5), out DateTime playTime))
                        return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    bool audio = arg(f, 6) == "1";
                    int speed = int.TryParse(arg(f, 7), out int s) ? Math.Clamp(s, 0, 4) : 0;
                    foreach (PlayStream old in mPlays.Where(p => p.mId == playId)) old.mStop = true;
                    PlayStream play = new PlayStream { mSession = session, mId = playId, mConn = sConnection };
                    handOver(sink => streamRecording(play, playRec, sink, dir == 1, playTime, audio, speed));
                    return reply("RPL_CMD", OK);
                case "PAUSE_RCD_STRM":
                case "RSM_PLY_RCD_STRM":
                case "STP_RCD_STRM":
                case "CLR_PLY_STRM_ID":
                    if (!int.TryParse(arg(f, 3), out int streamId) || !mStreamIds.ContainsKey(streamId)) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    foreach (PlayStream p in mPlays.Where(p => p.mId == streamId))
                    {
                        p.mPaused = sub == "PAUSE_RCD_STRM";
                        p.mStop |= sub == "STP_RCD_STRM" || sub == "CLR_PLY_STRM_ID";
                    }
                    if (sub == "CLR_PLY_STRM_ID") mStreamIds.Remove(streamId);
                    return reply("RPL_CMD", OK);
            }
            return null;
        }

        private string searchRecordings(string session, string[] f)
        {
            int cam = arg(f, 3) == "00" ? 0 : channelArg(f, 3);
            if (cam < 0 || !int.TryParse(arg(f, 4), out int type) || !parseTime(arg(f, 5), out DateTime start) || !parseTime(arg(f, 6), out DateTime end))
                return reply("RPL_CMD", ERR_REQUEST_FAILED);
            if (!int.TryParse(arg(f, 7), out int count) || count <= 0) count = int.MaxValue;
            List<Recording> found = (cam == 0 ? Enumerable.Range(1, Channels).SelectMany(Recordings).OrderBy(r => r.mStart).ToList() : Recordings(cam)).Where(r => r.mEnd > start && r.mStart <= end && (type == 0 || (type & r.mType) != 0)).ToList();
            if (found.Count == 0) return reply("RPL_CMD", NO_RECORDS);
            List<Recording> page = found.Take(count).ToList();
            mLastSearch[session] = page;
            string[] items = page.Select((r, i) => SOI + string.Join(FSP, i + 1, r.mStart.ToString(RECORD_FMT), r.mEnd.ToString(RECORD_FMT), r.mChannel, r.mType, 0, 1) + FSP + EOI).ToArray();
            return reply("RPL_CMD", found.Count > count ? MORE_DATA : OK, items);
        }

        /// <summary>
        /// Every recording, channel and start time plays the same looped test clip; only the frame
        /// headers carry the recording's time and channel. A real recorder sends the footage stored
        /// for that time.
        /// </summary>
        private void streamRecording(PlayStream play, Recording rec, MediaSink sink, bool reverse, DateTime from, bool audio, int speed)
        {
            lock (mLock) mPlays.Add(play);
            int video = 0, audioFrames = 0;
            DateTime time = from < rec.mStart ? rec.mStart : from > rec.mEnd ? rec.mEnd : from;
            try
            {
                MediaSet media = Media;
                List<MediaUnit> keys = media.mMain.Where(u => u.mIsKey).ToList();
                Log($"#{play.mConn} playback id {play.mId} ch{rec.mChannel} from {time:HH:mm:ss} {(reverse ? "reverse" : "forward")} x{1 << speed}{(audio ? " with audio" : "")}");
                DateTime next = DateTime.UtcNow;
                int index = 0;
                while (mRunning && !play.mStop && (reverse ? time >= rec.mStart : time < rec.mEnd))
                {
                    if (play.mPaused)
                    {
                        System.Threading.Thread.Sleep(20);
                        next = DateTime.UtcNow;
                        continue;
                    }
                    MediaUnit unit = reverse ? keys[index % keys.Count] : media.mMain[index % media.mMain.Count];
                    index++;
                    byte[] bytes = frame(CODEC_H264, STREAM_VIDEO, unit.mIsKey, time, unit.mData, rec.mChannel, RES_MAIN);
                    sink.Write(bytes);
                    video++;
                    if (audio && speed == 0 && !reverse)
                    {
                        bytes = frame(CODEC_G711_ULAW, STREAM_AUDIO, true, time, audioChunk(audioFrames++), rec.mChannel);
                        sink.Write(bytes);
                    }
                    int stepMs = reverse ? 1000 : FRAME_MS;
                    time = time.AddMilliseconds(reverse ? -stepMs : stepMs);
                    pace(ref next, (double)stepMs / (1 << speed));
                }
                if (!play.mStop && mRunning)
                {
                    byte[] eof = frame(CODEC_H264, STREAM_VIDEO, true, time, null, rec.mChannel, RES_MAIN, EOF_STATUS);
                    sink.Write(eof);
                }
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is SocketException) { }
            catch (InvalidOperationException ex) { Log(ex.Message); }
            finally
            {
                lock (mLock) mPlays.Remove(play);
                Log($"#{play.mConn} playback id {play.mId} ended{(play.mStop ? " (stopped)" : " (end of recording)")}: {video} video frames, {audioFrames} audio frames, last {time:HH:mm:ss}");
            }
        }
    }
}
