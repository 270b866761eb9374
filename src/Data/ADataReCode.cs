namespace SelviDor.Data
{
    /// <summary>
    /// The enum value to be reported by the data adapter.
    /// </summary>
    enum ADataReCode
    {
        /// <summary>
        /// unknown
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// success
        /// </summary>
        SUCCESS,

        /// <summary>
        /// failed
        /// </summary>
        FAILURE,
    }
}
