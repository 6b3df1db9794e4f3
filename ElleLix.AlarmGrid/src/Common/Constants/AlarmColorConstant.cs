/*
 * Reads and writes an RGB color as three attributes on an XML node, and holds the element and
 * attribute names used for the color settings. GetColorFromXMLElement and CreateColorElement use
 * the same R, G and B attribute names, so a color written by one can be read back by the other.
 * Alpha is not stored, and a color read back always has alpha 255.
 */
using System;
using System.Drawing;
using System.Xml;

namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// This class define the alarm color constant
    /// </summary>
    internal class AlarmColorConstant
    {
        #region Constructor
        /// <summary>
        /// This constructor define the alarm color constant
        /// </summary>
        private AlarmColorConstant() { }

        #endregion

        #region Method

        /// <summary>
        /// Each channel defaults to 0 when its attribute is missing or empty, so R="255" with no G
        /// or B gives opaque red. nodeIn must be an element, because Attributes is null for other
        /// node kinds. Int32.Parse throws on non-numeric text, and Color.FromArgb throws if a value
        /// falls outside 0 to 255.
        /// </summary>
        internal static Color GetColorFromXMLElement(XmlNode nodeIn)
        {
            int iR = 0;
            int iG = 0;
            int iB = 0;

            XmlNode attr = nodeIn.Attributes.GetNamedItem(AlarmColorConstant.m_xmlAttr_Color_R);
            if (attr != null)
            {
                if (!string.IsNullOrEmpty(attr.Value))
                    iR = Int32.Parse(attr.Value);
            }
            attr = nodeIn.Attributes.GetNamedItem(AlarmColorConstant.m_xmlAttr_Color_G);
            if (attr != null)
            {
                if (!string.IsNullOrEmpty(attr.Value))
                    iG = Int32.Parse(attr.Value);
            }
            attr = nodeIn.Attributes.GetNamedItem(AlarmColorConstant.m_xmlAttr_Color_B);
            if (attr != null)
            {
                if (!string.IsNullOrEmpty(attr.Value))
                    iB = Int32.Parse(attr.Value);
            }
            return Color.FromArgb(0xFF, iR, iG, iB);
        }
        
        //fill the color to XML Element
        internal static void CreateColorElement(XmlDocument doc, XmlNode nodeIn, Color color)
        {
            // SetNamedItem replaces an attribute that has the same name, so calling this again on
            // the same node overwrites R, G and B instead of adding duplicates. Each byte is
            // written as plain decimal text, which Int32.Parse reads back.
            XmlAttribute tempAttr = doc.CreateAttribute(AlarmColorConstant.m_xmlAttr_Color_R);
            tempAttr.Value = color.R.ToString();
            nodeIn.Attributes.SetNamedItem(tempAttr);

            tempAttr = doc.CreateAttribute(AlarmColorConstant.m_xmlAttr_Color_G);
            tempAttr.Value = color.G.ToString();
            nodeIn.Attributes.SetNamedItem(tempAttr);

            tempAttr = doc.CreateAttribute(AlarmColorConstant.m_xmlAttr_Color_B);
            tempAttr.Value = color.B.ToString();
            nodeIn.Attributes.SetNamedItem(tempAttr);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Element names for each color setting, followed by the attribute names that both methods
        /// above use for the three channels.
        /// </summary>
        internal static string m_xmlElm_Colors = "Colors";
        internal static string m_xmlElm_EventColor = "Event";
        internal static string m_xmlElm_HeadingColor = "Heading";
        internal static string m_xmlElm_WindowColor = "WindowColor";
        internal static string m_xmlElm_TextColor = "TextColor";
        internal static string m_xmlElm_BackGroundColor = "BackGroundColor";
        internal static string m_xmlElm_FlashUnAckAlarms = "FlashUnAckAlarms";
        internal static string m_xmlElm_ShelveColor = "ShelveColor";
        internal static string m_xmlElm_LatchColor = "LatchColor";
        internal static string m_xmlAttr_Color_R = "R";
        internal static string m_xmlAttr_Color_G = "G";
        internal static string m_xmlAttr_Color_B = "B";


        #endregion

        #region The relative string literal

        internal class ExceptionConstant
        {
            /// <summary>
            /// Message text for the case where the grid's AlarmColor property is null.
            /// </summary>
            public const string ALARM_COLOR_NULL = "The AlarmColor property of AlarmControlGrid control is null.";
            private ExceptionConstant() { }
        }

        #endregion
    }
}
