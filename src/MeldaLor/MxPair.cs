/*
 * Holds one string key with any value; the parser nests these into key/value trees.
 */
using System;

namespace MeldaLor
{
    public class MxPair
    {
       public string mKey;
       public Object mObject;

        public MxPair(string key, object objParam)
        {
            this.mKey = key;
            this.mObject = objParam;
        }
    }
}
