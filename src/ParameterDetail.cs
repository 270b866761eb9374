/*
 * Holds one parameter's description and value; checkParameterValidity reads the length, range and
 * accepted-value settings, and InsertedHashTable.Add reads parameterValue.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    public class ParameterDetail
    {
        public string parameterName { get; set; }

        public object parameterValue { get; set; }


        public bool parameterIsSwitchParameter { get; set; }

        /// <summary>
        /// Keys are the accepted inputs, matched ignoring case, and each maps to the value that
        /// replaces the input after validation.
        /// </summary>
        public InsertedStringDictionary parameterValidateValues { get; set; }

        public List<String> parameterMapToConrepName { get; set; }

        public string parameterMapToRCUName { get; set; }

        public InsertedStringDictionary parameterMapConrepValueToRCUValues { get; set; }

        public bool parameterNeedInput { get; set; }

        public bool parameterFromCmd { get; set; }

        public bool parameterFromPipe { get; set; }

        public bool parameterIsPassword { get; set; }

        public int parameterMinLength { get; set; }

        /// <summary>
        /// Zero or less turns off the length check, including its parameterMinLength bound.
        /// </summary>
        public int parameterMaxLength { get; set; }

        public int parameterMinRange { get; set; }

        /// <summary>
        /// Compared against only when it differs from parameterMinRange and is non-zero.
        /// </summary>
        public int parameterMaxRange { get; set; }

       public  List<String> parameterAlias { get; set; }
    }
}
