/*
 * Each value equals its hour count, so casting to int gives the span directly; for example,
 * Hour_Formate_6 is 6.
 */
namespace MeldaLor
{
    public enum Seekbar_Hour_Formate_e
    {
        Hour_Formate_24 = 24,
        Hour_Formate_12 = 12,
        Hour_Formate_6  = 6,
        Hour_Formate_3  = 3,
    }
}
