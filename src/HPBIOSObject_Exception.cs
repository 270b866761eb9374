/*
 * Defines the exceptions raised by the HPBIOS cmdlets and a parser that turns one section element
 * of a conrep XML document into a typed description. The constructors that take ip and hostname
 * build a message of the form "Failed for <ip> <hostname>:<message>", dropping either part when it
 * is an empty string. ConrepSection picks its kind from child elements: a format child makes it a
 * text field with a length, otherwise value children make it an enumeration. Any other shape, and
 * any exception while reading, is only written to the shared log, leaving the properties unset.
 */
namespace SelviDor
{
    using System;
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// <para type="description">Exception during execution.</para>
    /// </summary>
    public class HPBIOSException : System.ApplicationException
    {
        /// <summary>
        /// inner must not be null, because its Message is read to build the text; with ip "" and
        /// hostname "srv1" and inner message "timeout", the message is "Failed for srv1:timeout".
        /// </summary>
        public HPBIOSException(string ip, string hostname, Exception inner)
            : base(string.Concat("Failed for", ip == "" ? "" : " " + ip, hostname == "" ? "" : " " + hostname, ":", inner.Message), inner)
        {
        }

        public HPBIOSException(string ip, string hostname, string message)
            : base(string.Concat("Failed for", ip == "" ? "" : " " + ip, hostname == "" ? "" : " " + hostname, ":", message))
        {

        }

        public HPBIOSException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// <para type="description">Exception during execution (Wrong Parameters).</para>
    /// </summary>
    public class HPBIOSWrongParametersException : HPBIOSException
    {
        public HPBIOSWrongParametersException(string ip, string hostname, string message)
            : base(ip, hostname, message)
        {
        }

        public HPBIOSWrongParametersException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// <para type="description">Parse conrep.xml .</para>
    /// </summary>
    public class ConrepSection
    {
        public enum SectionType
        {
            TEXT,
            ENUM
        }

        public string WholeSectionString { get; set; }

        public string Section { get; set; }

        public SectionType sectionType { get; set; }

        public string HelpText { get; set; }

        public List<string> EnumValues { get; set; }

        public int TextLength { get; set; }

        public ConrepSection(XmlNode node)
        {
            try
            {
                // A format child marks a text section; this check comes first, so a node with both
                // format and value children is treated as text.
                if (node["format"] != null) //text field
                {
                    sectionType = SectionType.TEXT;
                    WholeSectionString = node.OuterXml;
                    Section = node.Attributes["name"].Value;
                    if (node["helptext"] != null)
                    {
                        HelpText = node["helptext"].InnerText;
                    }                    
                    // length is required here: a missing element or non-numeric text throws, and
                    // the catch below turns that into a log line.
                    TextLength = Convert.ToInt32(node["length"].InnerText);
                }
                else if (node["value"] != null) //enumeration
                {
                    sectionType = SectionType.ENUM;
                    WholeSectionString = node.OuterXml;
                    Section = node.Attributes["name"].Value;
                    if (node["helptext"] != null)
                    {
                        HelpText = node["helptext"].InnerText;
                    }
                    EnumValues = new List<string>();
                    // Each value child adds one allowed value, in document order.
                    XmlNodeList nodeValues = node.SelectNodes("value");
                    foreach (XmlNode n in nodeValues)
                    {
                        EnumValues.Add(n.InnerText);
                    }
                }
                else
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("Attention: new type in conrep.xml {0}", node.OuterXml));
                }
            }
            catch
            {
                HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("Attention: exception when parsing conrep.xml {0}", node.OuterXml));
            }
        }
    }
}
