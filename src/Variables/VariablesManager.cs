/*
 * Keeps named string values in memory and fills them from XML. VariablesManager wraps a Hashtable
 * with insert-or-replace writes and an empty-string result for missing names. XMLVarReader walks
 * an XML stream as a small state machine: outside a container it waits for a Conditions or Texts
 * element, and inside one each Variable or DialogText element yields a pair from its Name
 * attribute and its own text, while other elements are skipped with their children. The reader
 * must first be prepared from text or a file; a failed preparation leaves it null, so the fill
 * methods then do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Variables
{
    public class VariablesManager
    {
        protected Hashtable m_NamedVars { get; set; }
        public VariablesManager() { m_NamedVars = new Hashtable(); }
        public void ClearAll() { m_NamedVars.Clear(); }
        public virtual bool HaveValue(string VarName) { return m_NamedVars.ContainsKey(VarName); }
        /// <summary>
        /// An absent name yields an empty string, which can't be told apart from a stored empty
        /// value without HaveValue.
        /// </summary>
        public virtual string GetValue(string VarName)
        {
            if (m_NamedVars.ContainsKey(VarName)) return m_NamedVars[VarName].ToString();
            return string.Empty;
        }
        public virtual void SetValue(string VarName, string VarValue)
        {
            if (m_NamedVars.ContainsKey(VarName)) m_NamedVars[VarName] = VarValue;
            else m_NamedVars.Add(VarName, VarValue);
        }
        public virtual void RemValue(string VarName)
        {
            if (!m_NamedVars.ContainsKey(VarName)) return;
            m_NamedVars.Remove(VarName);
        }

        public int GetVariablesCount() { return m_NamedVars.Count; }
        /// <summary>
        /// Writes entries into both arrays in the Hashtable's enumeration order, which is not
        /// specified, and returns how many were written. Both arrays should hold at least
        /// GetVariablesCount() entries.
        /// </summary>
        public int FillVariables(ref string[] Names, ref string[] Values)
        {
            int limit = Names.Length > Values.Length ? Names.Length : Values.Length;
            int Filled = 0;
            foreach (DictionaryEntry entry in m_NamedVars)
            {
                if (Filled >= limit) return Filled;
                Names[Filled] = entry.Key.ToString();
                Values[Filled] = entry.Value.ToString();
                Filled++;
            }
            return Filled;
        }


    }

    public class DialogTextManager : VariablesManager
    {
        public DialogTextManager() { }
        /// <summary>
        /// Pairs names with values by index through SetValue, so a repeated name keeps its last
        /// value.
        /// </summary>
        private void FillTexts(string[] sNames, string[] sVals)
        {
            int realSize = sNames.Length > sVals.Length ? sNames.Length : sVals.Length;
            for (int i = 0; i < realSize; ++i)
                SetValue(sNames[i], sVals[i]);
        }
    }

    class XMLVarReader
    {
        public static readonly string[] ContainerNodeNames = { "Conditions", "Texts" };
        public static readonly string[] VariableNodeNames = { "Variable", "DialogText" };
        public static readonly string[] VariableAttributeName = { "Name" };
        protected XmlTextReader m_XML;
        /// <summary>
        /// True between a container's start and end tags; variable elements are read only while it
        /// is set.
        /// </summary>
        bool m_IsInVariablesContainer;
        bool m_IsInVariable;
        public XMLVarReader()
        {
            m_XML = null;
            m_IsInVariablesContainer = false;
            m_IsInVariable = false;
        }

        public void PrepareXMLFromText(string sXmlText)
        {
            try
            {
                m_XML = null;
                m_IsInVariablesContainer = false;
                m_IsInVariable = false;
                sXmlText = sXmlText.Replace('\n', ' ');
                m_XML = new XmlTextReader(new System.IO.StringReader(sXmlText));
                // A null XmlResolver stops the reader from fetching external resources such as
                // DTDs.
                m_XML.XmlResolver = null;
            }
            catch (System.IO.IOException)
            {
                m_XML = null;
            }
            catch (XmlException)
            {
                m_XML = null;
            }
        }
        public void PrepareXMLFromFile(string sFileName)
        {
            try
            {
                m_XML = new XmlTextReader(sFileName);
                m_XML.XmlResolver = null;
            }
            catch (System.IO.IOException)
            {
                m_XML = null;
            }
            catch (XmlException)
            {
                m_XML = null;
            }
        }

        /// <summary>
        /// Reads the stream to its end once; a later variable with the same name replaces the
        /// earlier value. On malformed XML a message is written and the pairs read so far stay in
        /// dict.
        /// </summary>
        public void FillDictionary(Dictionary<string, string> dict)
        {
            if (m_XML == null) return;
            try
            {
                while (m_XML.Read())
                {
                    XmlNodeType nType = m_XML.NodeType;
                    switch (nType)
                    {
                        case XmlNodeType.EntityReference:
                        case XmlNodeType.Entity:
                        case XmlNodeType.Comment:
                        case XmlNodeType.XmlDeclaration:

                            break;

                        case XmlNodeType.Element:
                            if (IsExpectingVariable())
                            {
                                if (IsVariableNode())
                                {
                                    string VarName = string.Empty;
                                    string VarValue = string.Empty;
                                    if (ParseVariableData(ref VarName, ref VarValue))
                                    {
                                                if (VarName.Length > 0 && VarName.Length > 0)
                                                {
                                                    if (!dict.ContainsKey(VarName))
                                                    {
                                                        dict.Add(VarName, VarValue);
                                                    }
                                                    else
                                                    {
                                                        dict[VarName] = VarValue;
                                                    }
                                                }
                                    }
                                }
                                else
                                {
                                    SkipNodeWithChilds();
                                }
                            }

                            // Outside a container, elements are walked into rather than skipped,
                            // so a Conditions or Texts element nested at any depth is still found.
                            if (IsExpectingContainer() && IsContainerNode() && !m_XML.IsEmptyElement) NowExpectsVariable(true);
                            break;
                        case XmlNodeType.EndElement:
                            // Leaving a container returns the state machine to waiting for the
                            // next one.
                            if (IsExpectingVariable() && IsContainerNode()) NowExpectsVariable(false);
                            break;
                        default:
                            break;
                    }
                }
                m_XML.ResetState();
            }
            catch (XmlException)
            {
                Console.WriteLine("XML Parsing failed!");
            }
            finally
            {
                m_XML.Close();
            }
        }

        /// <summary>
        /// Same walk as FillDictionary, but pairs are stored through Dest.SetValue, so an override
        /// in the destination decides how values are kept; parse errors end the read silently.
        /// </summary>
        public void FillVaribales(VariablesManager Dest)
        {
            if (m_XML == null) return;
            try
            {
                while (m_XML.Read())
                {
                    XmlNodeType nType = m_XML.NodeType;
                    switch (nType)
                    {
                        case XmlNodeType.EntityReference:
                        case XmlNodeType.Entity:
                        case XmlNodeType.Comment:
                        case XmlNodeType.XmlDeclaration:

                            break;

                        case XmlNodeType.Element:
                            if (IsExpectingVariable())
                            {
                                if (IsVariableNode())
                                {
                                    string VarName = string.Empty;
                                    string VarValue = string.Empty;
                                    if (ParseVariableData(ref VarName, ref VarValue)) Dest.SetValue(VarName, VarValue);
                                }
                                else
                                {
                                    SkipNodeWithChilds();
                                }
                            }

                            if (IsExpectingContainer() && IsContainerNode() && !m_XML.IsEmptyElement) NowExpectsVariable(true);
                            break;
                        case XmlNodeType.EndElement:
                            if (IsExpectingVariable() && IsContainerNode()) NowExpectsVariable(false);
                            break;
                        default:
                            break;
                    }
                }
                m_XML.ResetState();
            }
            catch (XmlException) { }
            finally { m_XML.Close(); }
        }

        /// <summary>
        /// Called on the start tag of a non-variable element; it counts nested starts and returns
        /// on the end tag reached at depth 0. Example: for &lt;a&gt;&lt;b&gt;t&lt;/b&gt;&lt;/a&gt;,
        /// b raises the depth to 1, /b lowers it to 0, and /a ends the skip.
        /// </summary>
        void SkipNodeWithChilds()
        {
            if (m_XML == null || m_XML.IsEmptyElement) return;
            int Level = 0;
            while (m_XML.Read())
            {
                XmlNodeType nType = m_XML.NodeType;
                switch (nType)
                {
                    case XmlNodeType.Element:
                        Level++;
                        break;
                    case XmlNodeType.EndElement:
                        if (Level == 0) return;
                        Level--;
                        break;
                }
            }
        }

        /// <summary>
        /// Takes the Name attribute, then reads to the element's end tag, keeping only text
        /// directly inside it, with the last such text winning. Example: &lt;Variable
        /// Name="a"&gt;1&lt;b&gt;2&lt;/b&gt;&lt;/Variable&gt; gives ("a", "1"). Returns true only
        /// when both the name and the value are non-empty.
        /// </summary>
        bool ParseVariableData(ref string TheName, ref string TheValue)
        {
            if (m_XML == null || m_XML.IsEmptyElement) return false;
            if (m_XML.HasAttributes)
            {
                while (m_XML.MoveToNextAttribute())
                {
                    if (VariableAttributeName.Contains(m_XML.Name)) TheName = m_XML.Value;
                }
            }
            int Level = 0;
            while(m_XML.Read())
            {
                XmlNodeType nType = m_XML.NodeType;
                switch (nType)
                {
                    case XmlNodeType.Text:
                        if(Level==0)TheValue = m_XML.Value;
                        break;
                    case XmlNodeType.Element:
                        Level++;
                        break;
                    case XmlNodeType.EndElement:
                        if (Level == 0) return TheName != string.Empty && TheValue != string.Empty;
                        Level--;
                        break;
                }
            }
            return TheName != string.Empty && TheValue != string.Empty;
        }

        bool IsExpectingVariable() { return m_IsInVariablesContainer; }
        bool IsExpectingContainer() { return !m_IsInVariablesContainer && !m_IsInVariable; }
        void NowExpectsVariable(bool Enable) { m_IsInVariablesContainer = Enable; }

        protected bool IsNode()
        {
            if (m_XML == null) return false;
            else return m_XML.NodeType == XmlNodeType.Element || m_XML.NodeType == XmlNodeType.EndElement;
        }
        /// <summary>
        /// Names are compared case-sensitively through LINQ Contains on the name arrays.
        /// </summary>
        protected virtual bool IsVariableNode()
        {
            if (!IsNode()) return false;
            else return VariableNodeNames.Contains(m_XML.Name);
        }
        protected virtual bool IsContainerNode()
        {
            if (!IsNode()) return false;
            else return ContainerNodeNames.Contains(m_XML.Name);
        }
    }
}
