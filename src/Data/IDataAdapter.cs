using System.Management.Automation;

namespace SelviDor.Data
{
    /// <summary>
    /// The interface declaration of data adapter.
    /// </summary>
    interface IDataAdapter
    {
        /// <summary>
        /// The refresh operation on given source.
        /// </summary>
        /// <returns>AData value with either result or exception.</returns>
        /// <param name="oar">oar object.</param>
        AData Refresh(HPBIOSSSHConnectionRecord oar);

        /// <summary>
        /// Commite operation.
        /// </summary>
        /// <param name="oar">config SDO</param>
        AData Commit(HPBIOSSSHConnectionRecord oar);

        /// <summary>
        /// Select property of the dignostic action.
        /// </summary>
        /// <param name="oar">config SDO</param>
        /// <param name="selectString">select string.</param>
        /// <returns>AData value with either result or exception.</returns>
        AData Select(HPBIOSSSHConnectionRecord oar, string selectString);

        /// <summary>
        /// Update property of the dignostic action.
        /// </summary>
        /// <param name="oar">config SDO</param>
        /// <param name="selectString">select the target</param>
        /// <param name="inputValue">input value.</param>
        /// <returns>AData value with either result or exception.</returns>
        AData Update(HPBIOSSSHConnectionRecord oar, string selectString, string inputValue);
    }
}
