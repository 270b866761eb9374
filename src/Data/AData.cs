/*
 * Carries one adapter call's outcome: a status code, a list of messages and a list of result
 * objects that the adapter methods fill in.
 */
using System.Collections.Generic;

namespace SelviDor.Data
{
    /// <summary>
    /// The data class for AData
    /// </summary>
    internal class AData
    {
        private ADataReCode status;

        public ADataReCode Status
        {
            get { return status; }
            set { status = value; }
        }

        private List<string> msg;

        public List<string> Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        private List<object> dataObjects;

        public List<object> DataObjects
        {
            get { return dataObjects; }
            set { dataObjects = value; }
        }
        /// <summary>
        /// The status starts as UNKNOWN and both lists start empty, not null, so callers can Add
        /// messages and results without checking first.
        /// </summary>
        public AData()
        {
            status = ADataReCode.UNKNOWN;
            dataObjects = new List<object>();
            msg = new List<string>();
        }
    }
}
