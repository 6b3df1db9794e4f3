/*
 * Exposes the grid's time format and time type as properties that read and write through IGridMgr.
 * Only Format is serialized, as the TimeFormat attribute.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
	/// The TimeFormat Class
	/// </summary>
	public class TimeFormat : BaseMethod, IXmlSerializable
    {
        /// <summary>
        /// Leaves GridMgr null, so Format and Type have no manager to call until one is assigned.
        /// </summary>
        public TimeFormat()
            : base()
        {
        }
        public TimeFormat(IGridMgr gridMgr)
            : base()
        {
            this.GridMgr = gridMgr;
        }
        public string Format
        {
            get
            {
                return GridMgr.GetTimeFormat();
            }
            set
            {
                GridMgr.SetTimeFormat(value);
            }
        }

        public bool Type
        {
            get
            {
                return GridMgr.GetTimeType();
            }
            set
            {
                GridMgr.SetTimeType(value);
            }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            Format = reader["TimeFormat"];
            // Skip moves the reader past the whole current element, so the caller resumes at the
            // next node.
            reader.Skip();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("TimeFormat", Format);
        }

        #endregion
    }
}
