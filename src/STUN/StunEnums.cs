namespace STUN
{
    /// <summary>
    /// A response sets 0x0100 on the request type, and an error response also sets 0x0010, as in
    /// 0x0001 to 0x0101 and 0x0111.
    /// </summary>
    public enum STUNMessageTypes : ushort
    {
        BindingRequest = 0x0001,
        BindingResponse = 0x0101,
        BindingErrorResponse = 0x0111,
        SharedSecretRequest = 0x0002,
        SharedSecretResponse = 0x0102,
        SharedSecretErrorResponse = 0x0112,
    }

    /// <summary>
    /// Values are the numeric STUN error codes; the class is the hundreds digit and the number the
    /// remainder, so 431 is class 4, number 31.
    /// </summary>
    public enum STUNErrorCodes : ushort
    {
        BadRequest = 400,
        Unauthorized = 401,
        UnknownAttribute = 420,
        StaleCredentials = 430,
        IntegrityCheckFailure = 431,
        MissingUsername = 432,
        UseTLS = 433,
        ServerError = 500,
        GloablFailure = 600
    }

    public enum NATTypeDetectionRFC
    {
        /// <summary>
        /// Detect NAT type based on RFC3489
        /// </summary>
        Rfc3489 = 0,
        /// <summary>
        /// Detect NAT type based on RFC5780
        /// </summary>
        Rfc5780 = 1,
    }

    /// <summary>
    /// Various NAT type detected by
    /// </summary>
    public enum STUNNATType
    {
        /// <summary>
        /// when stun Failed to detect NAT Type
        /// </summary>
        Unspecified,
        //RFC 3489 NAT Type
        /// <summary>
        /// Non natted public address or open internet scenario
        /// </summary>
        OpenInternet,
        /// <summary>
        /// full cone NAT
        /// </summary>
        FullCone,
        /// <summary>
        /// Address Restricted NAT
        /// </summary>
        Restricted,
        /// <summary>
        /// Port Restricted NAT
        /// </summary>
        PortRestricted,
        /// <summary>
        /// Symmetric NAT
        /// </summary>
        Symmetric,
        /// <summary>
        /// Nat with UDP blocked or Symmetric UDP ForeWall
        /// </summary>
        SymmetricUDPFirewall,
    }

    public enum STUNQueryProtocol : byte
    {
        TCP,
        UDP,
    }

    public enum STUNQueryType
    {
        /// <summary>
        /// Query for finding public IP only, it will be used in tcp case
        /// </summary>
        PublicIP,
        /// <summary>
        /// Query to check open NAT.
        /// Valid for UDP & TCP
        /// </summary>
        OpenNAT,
        /// <summary>
        /// Query for find NAT detail
        /// valid for UDP only
        /// </summary>
        ExactNAT
    }

    /// <summary>
    /// Mapping and filtering below follow the RFC 5780 split of NAT behaviour into two separate
    /// properties.
    /// </summary>
    public enum STUNNatMappingBehavior
    {
        EndpointIndependentMapping,
        AddressDependMapping,
        AddressAndPortDependMapping
    }

    public enum STUNNatFilteringBehavior
    {
        EndpointIndependentFiltering,
        AddressDependFiltering,
        AddressAndPortDependFiltering
    }

    /// <summary>
    /// Success is 0, so a default-initialised value reads as success.
    /// </summary>
    public enum STUNQueryError
    {
        Success,
        ServerError,
        BadResponse,
        BadTransactionID,
        Timedout,
        NotSupported,
        Failed
    }
}
