/*
 * Holds a set of alarm states as five parallel lists indexed by state number, pairing each state's
 * text and priority range with its foreground and background colors, and moves them to and from a
 * binary stream, IXmlSerializable XML and an XmlNode tree. InitializeProperties(int) must run
 * first: it creates all five lists at one length and routes each list's change event into
 * PropEvent. Every loop works on indexes 1 to Length-1 and leaves index 0 out. Subclasses supply
 * the parameterless InitializeProperties. XmlAlarmStateName must be set before LoadXML or SaveXML
 * so that state elements get their names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Drawing;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Implementation for AlarmColorProperty.
    /// </summary>
    public abstract class AlarmColorProperty: IXmlSerializable
    {
        #region members
        /// <summary>
        /// These are parallel lists: the same index in each describes one alarm state, so all five
        /// must share one length, as InitializeProperties(int) makes them.
        /// </summary>
        private StringList m_State;
        private IntList m_ToPri;
        private IntList m_FromPri;
        private ColorList m_BackGround;
        private ColorList m_ForeGround;
        #endregion

        #region Interface
        /// <summary>
        /// Abstrat function which needs to be implemented by sub classes for initialization.
        /// </summary>
        public abstract void InitializeProperties();

        public event PropertyEventHandler PropEvent;

        private void PropertyChange()
        {
            if (null != PropEvent)
            {
                PropEvent();
            }
        }
        /// <summary>
        /// Gets or Sets State list.
        /// </summary>
        public StringList State
        {
            get { return m_State; }
            // Replacing a list here does not subscribe PropertyChange, so changes to a list set
            // through these setters don't reach PropEvent.
            set { m_State = value; }
        }
        /// <summary>
        /// Gets or Sets Priority list.
        /// </summary>
        public IntList FromPri
        {
            get { return m_FromPri; }
            set { m_FromPri = value; }
        }
        /// <summary>
        /// Gets or Sets ToPriority list.
        /// </summary>
        public IntList ToPri
        {
            get { return m_ToPri; }
            set { m_ToPri = value; }
        }
        /// <summary>
        /// Gets or Sets BackGround color list.
        /// </summary>
        public virtual ColorList BackGround
        {
            get { return m_BackGround; }
            set { m_BackGround = value; }
        }
        /// <summary>
        /// Gets or Sets ForeGround color list.
        /// </summary>
        public virtual ColorList ForeGround
        {
            get { return m_ForeGround; }
            set { m_ForeGround = value; }
        }
        /// <summary>
        /// Initialize all properties with the same size. Set property event to each property.
        /// </summary>
        /// <param name="itemsCount">
        /// Items count must be greater than or equal to 0.
        /// </param>
        public void InitializeProperties(int itemsCount)
        {
            // A negative itemsCount makes the first list constructor throw ArgumentException.
            // Calling this again builds fresh lists and discards any earlier values.
            m_BackGround = new ColorList(itemsCount);
            m_ForeGround = new ColorList(itemsCount);
            m_FromPri = new IntList(itemsCount);
            m_State = new StringList(itemsCount);
            m_ToPri = new IntList(itemsCount);
            // Each new list starts with IsInitial true, so none of these subscriptions fire until
            // ResetInitial clears the flag.
            m_State.PropEvent += new PropertyEventHandler(PropertyChange);
            m_ToPri.PropEvent += new PropertyEventHandler(PropertyChange);
            m_FromPri.PropEvent += new PropertyEventHandler(PropertyChange);
            m_BackGround.PropEvent += new PropertyEventHandler(PropertyChange);
            m_ForeGround.PropEvent += new PropertyEventHandler(PropertyChange);
        }
        /// <summary>
        /// Reset all properties' initial state.
        /// </summary>
        public void ResetInitial()
        {
            // Clearing IsInitial on every list turns on change notification. From then on, setting
            // an item raises that list's PropEvent and, through PropertyChange, this class's
            // PropEvent. Values filled in before this call stay silent.
            m_BackGround.IsInitial = false;
            m_ForeGround.IsInitial = false;
            m_FromPri.IsInitial = false;
            m_State.IsInitial = false;
            m_ToPri.IsInitial = false;
        }
        /// <summary>
        /// Save the setting to file.
        /// </summary>
        public void Save(IBinaryWriter writer)
        {
            // Any exception ends the write early and is swallowed, so the caller gets no
            // exception.
            try
            {
                // Each state from index 1 writes five values in this order: FromPri, State, ToPri,
                // background as integer, foreground as integer. Load reads them back in the same
                // order. For Length 4 that is three records of five values.
                for (Int32 i = 1; i < State.Length; i++)
                {
                    writer.Write(FromPri[i]);
                    writer.Write(State[i]);
                    writer.Write(ToPri[i]);
                    writer.Write(StringUtil.ConvertColorToInteger(BackGround[i]));
                    writer.Write(StringUtil.ConvertColorToInteger(ForeGround[i]));
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Load the setting from file.
        /// </summary>
        /// <param name="reader"></param>
        public void Load(IBinaryReader reader)
        {
            // A read failure partway through is swallowed. States already read keep their new
            // values, and later ones stay as they were.
            try
            {
                for (Int32 i = 1; i < State.Length; i++)
                {
                    // The first value read acts as a check: the first state's FromPri must be 1,
                    // or the loop stops before anything is assigned. After a successful load,
                    // index 1 therefore begins at priority 1.
                    if (i == 1)
                    {
                        if (reader.ReadInt32() != 1)
                        {
                            break;
                        }
							FromPri[i] = 1;
                    }
                    else
                    {
                        FromPri[i] = reader.ReadInt32();
                    }
                    State[i] = reader.ReadString();
                    ToPri[i] = reader.ReadInt32();
                    BackGround[i] = StringUtil.ConvertIntegerToColor(reader.ReadInt32());
                    ForeGround[i] = StringUtil.ConvertIntegerToColor(reader.ReadInt32());
                }
            }
            catch
            {
            }
        }
        #endregion
        
        #region IXmlSerializable Members

        /// <summary>
        /// Implements <see cref="IXmlSerializable.GetSchema" />.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // Not implemented
            return null;
        }

        /// <summary>
        /// Implements <see cref="IXmlSerializable.ReadXml" />.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
			// The wrapping element is named after the runtime type's full name, so the XML must be
			// read by the same concrete subclass that wrote it.
			reader.ReadStartElement(this.GetType().ToString());
            // Elements must come in exactly the order WriteXml emits them. ReadStartElement throws
            // XmlException on any other name, and Int32.Parse throws FormatException on
            // non-numeric priority text. Unlike Load, nothing here is caught.
            for (int i = 1; i < State.Length; i++)
            {
                reader.ReadStartElement("ForeGround_"+i.ToString());
                this.m_ForeGround[i] = StringUtil.ConvertRGBToColor(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("BackGround_" + i.ToString());
                this.m_BackGround[i] = StringUtil.ConvertRGBToColor(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("FromPri_" + i.ToString());
                this.m_FromPri[i] = Int32.Parse(reader.ReadString());
                reader.ReadEndElement();
                reader.ReadStartElement("State_" + i.ToString());
                this.m_State[i] = reader.ReadString();
                reader.ReadEndElement();
                reader.ReadStartElement("ToPri_" + i.ToString());
                this.m_ToPri[i] = Int32.Parse(reader.ReadString());
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Implements <see cref="IXmlSerializable.WriteXml" />.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
			// For each state from index 1, writes five child elements suffixed with the state
			// number: ForeGround_1 through ToPri_1, then ForeGround_2, and so on.
			writer.WriteStartElement(this.GetType().ToString());
            for (int i = 1; i < State.Length; i++)
            {
                writer.WriteElementString("ForeGround_"+i.ToString(), StringUtil.ConvertColorToRGB(this.m_ForeGround[i]));
                writer.WriteElementString("BackGround_"+i.ToString(),StringUtil.ConvertColorToRGB(this.m_BackGround[i]) );
                writer.WriteElementString("FromPri_" + i.ToString(), this.m_FromPri[i].ToString());
                writer.WriteElementString("State_" + i.ToString(), this.m_State[i]);
                writer.WriteElementString("ToPri_" + i.ToString(), this.m_ToPri[i].ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// This is the element-name prefix for each state in LoadXML and SaveXML, with the state
        /// number appended. With prefix AlarmState and Length 3, the names are AlarmState1 and
        /// AlarmState2.
        /// </summary>
        private String xmlElm_AlarmState;
        public String XmlAlarmStateName
        {
            set
            {
                this.xmlElm_AlarmState = value;
            }
        }
       

        /// <summary>
        /// Reads only the two colors for each state and leaves State text and priorities untouched.
        /// A missing state node or color node leaves that value as it was.
        /// </summary>
        public void LoadXML(XmlNode nodeIn)
        { 
            XmlNode node;
            for (int i = 1; i < State.Length; i++)
            {
                // find the corresponding state tag under this tag
                XmlNode alarmStateNode =  nodeIn.SelectSingleNode(xmlElm_AlarmState+i.ToString());
                if (alarmStateNode != null)
                {
                    node = alarmStateNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
                    if (node != null)
                    {
                        this.m_ForeGround[i] = AlarmColorConstant.GetColorFromXMLElement(node);
                    }
                    node = alarmStateNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
                    if (node != null)
                    {
                        this.m_BackGround[i] =  AlarmColorConstant.GetColorFromXMLElement(node);
                    }                        
                }
            }
        }

        /// <summary>
        /// Appends one element per state under nodeIn, each holding a text-color child and a
        /// background-color child. Priorities and state text are not written, which matches what
        /// LoadXML reads.
        /// </summary>
        public void SaveXML(XmlDocument doc, XmlNode nodeIn)
        {
            XmlElement nodeState, nodeProp;
            Color elmColor;
            for (int i = 1; i < State.Length; i++)
            {
                nodeState = doc.CreateElement(xmlElm_AlarmState + i.ToString());

                nodeProp = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
                elmColor = this.m_ForeGround[i];
                AlarmColorConstant.CreateColorElement(doc, nodeProp, elmColor);
                nodeState.AppendChild(nodeProp);

                nodeProp = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
                elmColor = this.BackGround[i];
                AlarmColorConstant.CreateColorElement(doc, nodeProp, elmColor);
                nodeState.AppendChild(nodeProp);

                nodeIn.AppendChild(nodeState);
            }
        }

        /// <summary>
        /// Set new priority limit values (fromPri and ToPri)
        /// </summary>
        /// <param name="limitValues"></param>
        public void SetFromAndToPriorityLimits(List<int> limitValues)
        {
            // Each limit value starts a state's priority range and ends the range of the state before it.
            if (limitValues.Count > 0)
            {
                // limitValues.Count must be at least Length - 2, or the List indexer throws
                // ArgumentOutOfRangeException. The last state's ToPri and index 1's FromPri are
                // left unchanged. For example, with Length 5 and limits 100, 300, 600,
                // FromPri[2..4] become 100, 300, 600 and ToPri[1..3] become 99, 299, 599.
                for (int i = 2; i < State.Length; i++)
                {
                    int limitValue = limitValues[i - 2];

                    m_FromPri[i] = limitValue;
                    m_ToPri[i - 1] = (limitValue - 1);
                }
            }
        }
        #endregion
    }
}
