/*
 * Implements IDisposable with an empty Dispose, so disposing it does nothing.
 */
using System;

namespace MeldaLor
{
    public class MxConnectivityTask : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
