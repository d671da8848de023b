namespace MeldaLor
{
    // Product variant codes (2-digit field of the V2 login reply) of the NVR X SP2 models
    public enum ProductVarient : int
    {
        /// <summary>
        /// isProductVeriantForNVRXSP2Support compares these numbers to the parsed variant. Changing
        /// one changes which devices qualify.
        /// </summary>
        NVR_08_SP2 = 20,
        NVR_16_SP2 = 21,
        NVR_32_SP2 = 22
    }
}
