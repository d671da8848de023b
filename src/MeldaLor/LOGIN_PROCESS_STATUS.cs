namespace MeldaLor
{
    // Created for notification process. LOGIN_PROCESS_STATUS defined for use in notification module only, not belongs to local technical console
    public enum LOGIN_PROCESS_STATUS : byte
    {
        /// <summary>
        /// Values are implicit from NONE = 0, so inserting a member shifts every later value;
        /// append new members if values are stored or compared numerically.
        /// </summary>
        NONE,
        NO_INTERNET_CONNECTION,

        // Server connection
        INIT_SERVER_CONNECTION,
        SERVER_CONNECTION_SUCCESS,
        SERVER_CONNECTION_FAIL,

        // Device details receiving
        WAITING_FOR_DEVICE_DETAILS,
        DEVICE_DETAILS_RECEIVED,
        DEVICE_DETAILS_NOT_RECEIVED,

        // Hole punch
        TRYING_DEVICE_CONNECTION, // Attempting hole punch
        DEVICE_LOGIN_SUCCESS,
        DEVICE_LOGIN_FAIL,
        CONNECTION_FAIL_WITH_AUTHENTICATION,

        // History
        TRYING_HOLE_PUNCH, // Attempting hole punch(in history)
        HOLE_PUNCH_SUCCESS,
        HOLE_PUNCH_FAIL,
        REQUEST_HANDSHAKE,
        HANDSHAKE_SUCESS,
        HANDSHAKE_FAIL,
        ATTEMPTING_LOGIN,
        LOGIN_SUCCESS,
        LOGIN_FAIL,

        // Fallback login
        FALLBACK_TO_RELAY,

        // Cloud relay connection
        CLOUD_CONNECTION_FAIL,
        CLOUD_CONNECTION_SUCCESS,
        // Relay device details
        WAITING_FOR_RELAY_DEVICE_DETAILS,
        RELAY_DEVICE_DETAILS_RECEIVED,
        RELAY_DEVICE_DETAILS_NOT_RECEIVED,
        // Relay login
        CONNECTION_FAILED,
        ATTEMPTING_RELAY_LOGIN,
        RELAY_LOGIN_SUCCESS,
        RELAY_LOGIN_FAIL,
        // For testing only
        SENDING_HEARTBEAT,
        /// <summary>
        /// The byte base caps this enum at 256 members, values 0 to 255.
        /// </summary>
        HEARTBEAT_ACKNOWLEDGED
    }
}
