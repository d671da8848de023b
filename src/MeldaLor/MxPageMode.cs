/*
 * Grid layouts from ONEXONE to FOURXFOUR, numbered 0 to 3 in order.
 */
namespace MeldaLor
{
    public enum MxPageMode
    {
        ONEXONE,
        TWOXTWO,
        THREEXTHREE,
        FOURXFOUR
    }
}
