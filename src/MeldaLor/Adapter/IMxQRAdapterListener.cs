/*
 * Declares the callback that passes back a MAC address string or an error message, adding it to
 * the base adapter listener.
 */
using System;

namespace MeldaLor.Adapter
{
    public interface IMxQRAdapterListener : IMxBaseAdapterListener
    {
        void onQRScannedData(String macAddress, String errorMsg);
    }
}
