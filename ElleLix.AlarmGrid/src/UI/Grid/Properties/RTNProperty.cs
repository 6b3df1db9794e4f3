using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Drawing;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
	/// <summary>
	/// Implementation for RTN color property.
	/// </summary>
	public class RTN : IXmlSerializable
	{
		#region Members

		public event PropertyEventHandler PropEvent;

		/// <summary>
		/// The ARGB values give a light grey background and opaque black text until settings are
		/// loaded.
		/// </summary>
		private Color m_BackGround = Color.FromArgb(unchecked((int)0xFFEBEBEB));
		private Color m_ForeGround = Color.FromArgb((unchecked((int)0xFF000000)));

        //the first time that "ForegroundColor" and "BackgroundColor" properties are set, we don't want to trigger the PropEvent.
        //isInitial has been introduced to check whether the properties are set for the first time or not.
        private bool isInitial = true;
        /// <summary>
        /// When set, colour changes are pushed to the RTN entries of both the acknowledged and
        /// unacknowledged sets; null leaves this instance standalone.
        /// </summary>
        private AlarmColor alarmColor = null;
		private const String m_xmlElm_AlarmRTNColor = "AlarmRTN";
		#endregion

		public RTN()
		{
		}

		public RTN(AlarmColor ac)
		{
			alarmColor = ac;
		}

		#region Interface

        /// <summary>
        /// Gets and sets the initialization flag.
        /// </summary>
        public bool IsInitial
        {
            get
            {
                return isInitial;
            }
            set
            {
                isInitial = value;
            }
        }
		/// <summary>
		/// Get and set Background color.
		/// </summary>
        public virtual Color BackGround
		{
			get { return m_BackGround; }
			set
			{
                // The child RTN objects are updated before the equality check, so they follow the
                // value even when this instance already holds it.
                if (alarmColor != null)
                {
                    alarmColor.Ack.RTN.BackGround = value;
                    alarmColor.Unack.RTN.BackGround = value;
                }
                if (!m_BackGround.Equals(value))
				{
					m_BackGround = value;
					// No event while IsInitial is true, so the first load does not announce a
					// change; owners must clear the flag afterwards.
					if (null != PropEvent && false == IsInitial)
					{
						PropEvent();
					}
				}
			}
		}

		/// <summary>
		/// Get and set foreground color.
		/// </summary>
        public virtual Color ForeGround
		{
			get { return m_ForeGround; }
			set
			{
                if (alarmColor != null)
                {
                    alarmColor.Ack.RTN.ForeGround = value;
                    alarmColor.Unack.RTN.ForeGround = value;
                }
				if (!m_ForeGround.Equals(value))
				{
					m_ForeGround = value;
					if (null != PropEvent && false == IsInitial)
					{
						PropEvent();
					}
				}
			}
		}

		/// <summary>
		/// Save the setting to file.
		/// </summary>
		/// <param name="writer"></param>
		public void Save(IBinaryWriter writer)
		{
			// Write failures are swallowed; a partial record may be left in the stream.
			try
			{
				writer.Write(BackGround.ToArgb());
				writer.Write(ForeGround.ToArgb());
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
			try
			{
				// Load goes through the setters, so linked Ack and Unack RTN colours are updated
				// too. A read failure leaves the remaining colour unchanged.
				BackGround = StringUtil.ConvertIntegerToColor((Int32)reader.ReadUInt32());
				ForeGround = StringUtil.ConvertIntegerToColor((Int32)reader.ReadUInt32());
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
			// The element name is the full type name, so renaming or moving the class breaks
			// reading of existing XML. Fields are set directly, so no event fires and linked
			// colours are not updated.
			reader.ReadStartElement(this.GetType().ToString());
			// Elements must appear in this order, foreground then background, matching WriteXml.
			reader.ReadStartElement("ForeGround");
			this.m_ForeGround = StringUtil.ConvertRGBToColor(reader.ReadString());
			reader.ReadEndElement();
			reader.ReadStartElement("BackGround");
			this.m_BackGround = StringUtil.ConvertRGBToColor(reader.ReadString());
			reader.ReadEndElement();
			reader.ReadEndElement();
		}
		/// <summary>
		/// Implements <see cref="IXmlSerializable.WriteXml" />.
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(this.GetType().ToString());
			writer.WriteElementString("ForeGround", StringUtil.ConvertColorToRGB(this.m_ForeGround));
			writer.WriteElementString("BackGround", StringUtil.ConvertColorToRGB(this.m_BackGround));
			writer.WriteEndElement();
		}

		public void LoadXML(XmlNode nodeIn)
		{ 
			XmlNode node;
			// A missing RTN element or child element leaves the current colour as it is.
			XmlNode alarmRTNNode = nodeIn.SelectSingleNode(m_xmlElm_AlarmRTNColor);
			if (alarmRTNNode != null)
			{
				node = alarmRTNNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_TextColor);
				if (node != null)
				{
					ForeGround = AlarmColorConstant.GetColorFromXMLElement(node);
				}
				node = alarmRTNNode.SelectSingleNode(AlarmColorConstant.m_xmlElm_BackGroundColor);
				if (node != null)
				{
					BackGround = AlarmColorConstant.GetColorFromXMLElement(node);
				}
			}
		}

		public void SaveXML(XmlDocument doc, XmlNode nodeIn)
		{
			XmlElement nodeRTN, nodeProp;
			Color elmColor;

			// SaveXML writes text colour before background; LoadXML looks children up by name, so
			// it does not depend on this order.
			nodeRTN = doc.CreateElement(m_xmlElm_AlarmRTNColor);
			nodeProp = doc.CreateElement(AlarmColorConstant.m_xmlElm_TextColor);
			elmColor = ForeGround;
			AlarmColorConstant.CreateColorElement(doc,nodeProp, elmColor);
			nodeRTN.AppendChild(nodeProp);

			nodeProp = doc.CreateElement(AlarmColorConstant.m_xmlElm_BackGroundColor);
			elmColor = BackGround;
			AlarmColorConstant.CreateColorElement(doc,nodeProp, elmColor);
			nodeRTN.AppendChild(nodeProp);

			nodeIn.AppendChild(nodeRTN);
		}

		#endregion
	}
}
