/*
 * Test-HPBIOSConnection cmdlet. It takes an optional connection object, aliased conn, at position
 * 0 or from the pipeline, registers it as its only parameter with HPBIOSCmdletBase, marks it as
 * needing input and sets its CmdletType for the base class.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using SelviDor.Common;

namespace SelviDor
{
    [Cmdlet(VerbsDiagnostic.Test, "HPBIOSConnection")]
    public class TestHPBIOSConnection : HPBIOSCmdletBase
    {
        [Parameter(Position = 0,
                   ValueFromPipeline = true,
                   ValueFromPipelineByPropertyName = true,
                   Mandatory = false)]
        [Alias(new string[] { "conn" })]
        public Object Connection
        {
            get { return m_Connection; }
            set { m_Connection = value; }
        }

        #region Override Function

        public TestHPBIOSConnection()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_TESTHPBIOSCONNECTION;
        }
        protected override void InitAllParameters()
        {
            AddParameterList(new List<string>()
            {
                "Connection",
            });
        }

        protected override void InitParameterProperties()
        {
            // The cast assumes m_InputData already holds a ParameterDetail under "Connection", as
            // registered in InitAllParameters.
            ParameterDetail myParameterDetail = (ParameterDetail)m_InputData["Connection"];
            myParameterDetail.parameterAlias = new List<string>() { "conn" };
            myParameterDetail.parameterNeedInput = true;
        }
        #endregion

        private Object m_Connection;

    }
}
