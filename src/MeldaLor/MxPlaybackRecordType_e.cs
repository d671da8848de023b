/*
 * Record type filter: All is 0, and the rest count up to Motion at 5.
 */
namespace MeldaLor
{
    public enum MxPlaybackRecordType_e {
        All = 0,
        Manual,
        Alarm,
        Cosec,
        Schedule,
        Motion
    }
}
