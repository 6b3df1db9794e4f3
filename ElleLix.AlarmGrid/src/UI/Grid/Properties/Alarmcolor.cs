/*
 * Groups the per-state alarm color schemes (acknowledged, unacknowledged, flashing, latched and
 * return-to-normal) into one object that the grid reads and persists. Every child change event
 * funnels into PropertyChange, which restarts a 200 ms Windows Forms timer. Only when no further
 * change arrives within that interval does TimerTicker raise a single ColorEvent, so a burst of
 * edits yields one notification. The class writes and reads the children in a fixed order to
 * binary streams and XML, and handles the shared priority band limits kept in a PriorityRange
 * element. Dispose detaches all handlers and releases the timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Xml.Serialization;

using Infragistics.Win;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class AlarmColor : IXmlSerializable, IDisposable
   {
      #region Variables

      IntList2 m_Range = null;

      Acknowledge m_Acknowledge = null;
      RTN m_RTN = null;
      Unacknowledge m_Unacknowledge = null;
      Flash m_Flash = null;
      Latch m_Latch = null;
      /// <summary>
      /// Runs only between a property change and the next tick, which switches it off again.
      /// </summary>
      System.Windows.Forms.Timer timer = null;

      //Constants for XML Serialization
      const string m_xmlElm_PriorityRange = "PriorityRange";
      /// <summary>
      /// Prefix for each band's lower-limit attribute; SaveXML appends the band index, giving
      /// From_2, From_3 and From_4 when there are five entries.
      /// </summary>
      const string m_xmlAttr_Limit = "From_";
      #endregion

      public event ElleLix.AlarmGrid.UI.Action.ColorEventHandler ColorEvent;

      #region Constructor
      public AlarmColor()
      {
         timer = new System.Windows.Forms.Timer();
         timer.Enabled = false;
         timer.Interval = 200;
         timer.Tick += new EventHandler(TimerTicker);
         m_Acknowledge = new Acknowledge(this);
         m_Flash = new Flash();
         m_RTN = new RTN(this);
         m_Unacknowledge = new Unacknowledge(this);
         m_Latch = new Latch(this);
         // Runs before the handlers below are attached, so any PropEvent raised during this first
         // initialization reaches no PropertyChange handler.
         Initialize();

         m_Range = new IntList2(this);

         m_Acknowledge.PropEvent += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Unacknowledge.PropEvent += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Acknowledge.PropEvent2 += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Unacknowledge.PropEvent2 += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Latch.PropEvent += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Latch.PropEvent2 += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_Flash.PropEvent += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         m_RTN.PropEvent += new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
      }

      /// <summary>
      /// The timer is switched off first, so it ticks once per quiet period and not again until
      /// PropertyChange restarts it.
      /// </summary>
      private void TimerTicker(Object sender, EventArgs e)
      {
         timer.Enabled = false;
         if (ColorEvent != null)  
         {
            ColorEvent(ColorProperties.AlarmColor);
         }
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Toggling Enabled off and on restarts the 200 ms countdown, so changes arriving closer
      /// together than that keep postponing ColorEvent until they stop.
      /// </summary>
      private void PropertyChange()
      {
         timer.Enabled = false;
         timer.Enabled = true;
      }
      #endregion

      #region Properties
      public IntList2 Range
      {
         get
         {
            return m_Range;
         }
      }

      public Acknowledge Ack
      {
         get
         {
            return m_Acknowledge;
         }
      }

      public RTN RTN
      {
         get
         {
            return m_RTN;
         }
      }

      public Unacknowledge Unack
      {
         get
         {
            return m_Unacknowledge;
         }
      }

      public Flash Flash
      {
         get
         {
            return m_Flash;
         }
      }

      public Latch Latch
      {
         get
         {
            return m_Latch;
         }
      }
      #endregion

      #region Methods

      /// <summary>
      /// RTN is not reset here; only the four other schemes get their defaults.
      /// </summary>
      public void Initialize()
      {
         Ack.InitializeProperties();
         Unack.InitializeProperties();
         Flash.InitializeProperties();
         Latch.InitializeProperties();
      }

      /// <summary>
      /// The write order Ack, Unack, Flash, RTN, Latch is the layout both load methods read back.
      /// Any exception is swallowed, so a failing writer can leave a partly written stream with no
      /// error reported.
      /// </summary>
      public void Save(IBinaryWriter writer)
      {
         try
         {
            Ack.Save(writer);
            Unack.Save(writer); 
            Flash.Save(writer);
            RTN.Save(writer);
            Latch.Save(writer);
         }
         catch
         {
            // Empty Catch
         }
      }

      /// <summary>
      /// Reads the full layout that Save writes, Latch included, then clears the initial flags. An
      /// exception stops reading at the failing child and is swallowed, leaving earlier children
      /// loaded and later ones unchanged.
      /// </summary>
      public void LoadLatestVersion(IBinaryReader reader)
      {
         try
         {
            Ack.Load(reader);
            Unack.Load(reader);
            Flash.Load(reader);
            RTN.Load(reader);
            Latch.Load(reader);

            Ack.ResetInitial();
            Unack.ResetInitial();
            Flash.ResetInitial();
            RTN.IsInitial = false;
            Latch.ResetInitial();
         }
         catch
         {
            // Empty Catch
         }
      }

      /// <summary>
      /// Reads a layout without the Latch section, so Latch is neither loaded nor has its initial
      /// flag reset.
      /// </summary>
      public void Load(IBinaryReader reader)
      {
         try
         {
            Ack.Load(reader);
            Unack.Load(reader);
            Flash.Load(reader);
            RTN.Load(reader);
           
            Ack.ResetInitial();
            Unack.ResetInitial();
            Flash.ResetInitial();
            RTN.IsInitial = false;
         }
         catch
         {
            // Empty Catch
         }
      }
      
      #region IXmlSerializable Members

      public XmlSchema GetSchema()
      {
        return null;
      }

      /// <summary>
      /// Consumes the enclosing AlarmColor element itself, while WriteXml emits only the children,
      /// following the IXmlSerializable convention that the serializer writes the wrapper. The
      /// child order Ack, Flash, RTN, Unack, Latch must match WriteXml.
      /// </summary>
      public void ReadXml(XmlReader reader)
      {
         reader.ReadStartElement("AlarmColor");
         Ack.ReadXml(reader);
         Flash.ReadXml(reader);
         RTN.ReadXml(reader);
         Unack.ReadXml(reader);
         Latch.ReadXml(reader);
         reader.ReadEndElement();
      }

      public void WriteXml(XmlWriter writer)
      {
         Ack.WriteXml(writer);
         Flash.WriteXml(writer);
         RTN.WriteXml(writer);
         Unack.WriteXml(writer);
         Latch.WriteXml(writer);
      }

      #endregion IXmlSerializable Members

      /// <summary>
      /// Unlike ReadXml, this XmlNode path skips Latch, which keeps its current settings. The
      /// priority limits are applied last, after the children have loaded their own values.
      /// </summary>
      public void LoadXML(XmlNode nodeIn)
      {
         RTN.LoadXML(nodeIn);
         Ack.LoadXML(nodeIn);
         Unack.LoadXML(nodeIn);
         Flash.LoadXML(nodeIn);
         LoadAndSetPriorityLimits(nodeIn);
      }

      /// <summary>
      /// Reads every attribute of PriorityRange in document order, ignoring names, and requires
      /// each value to be strictly greater than the previous one, starting from 1. For example,
      /// From_2=250, From_3=500, From_4=750 yields [250, 500, 750] for Ack, Unack and Flash. If
      /// From_3 were 200, then 200 &lt;= 250 logs a warning and returns, applying none of the
      /// limits. A missing element changes nothing, and a non-numeric value makes Int32.Parse throw
      /// to the caller.
      /// </summary>
      private void LoadAndSetPriorityLimits(XmlNode nodeIn)
      {
         XmlNode rangeNode = nodeIn.SelectSingleNode(m_xmlElm_PriorityRange);
         List<Int32> limits = new List<Int32>();
         Int32 minLimit = 1;

         if (rangeNode != null)
         {
            foreach (XmlNode node in rangeNode.Attributes)
            {
               // Empty attribute values are skipped and do not advance minLimit.
               if ((null != node) && (!String.IsNullOrEmpty(node.Value)))
               {
                  Int32 limit = Int32.Parse(node.Value);

                  if (limit <= minLimit)
                  {
                     string strError = string.Format("AlarmClient: Alarm priority value of {0} ('{1}') must not be less than the value of ('{2}')", node.Name, limit, minLimit);
                     Logger.GetLog().Warn(strError);
                     return;
                  }

                  minLimit = limit;
                  limits.Add(limit);
               }
            }
            Ack.SetFromAndToPriorityLimits(limits);
            Unack.SetFromAndToPriorityLimits(limits);
            Flash.SetFromAndToPriorityLimits(limits);
         }
      }

      /// <summary>
      /// Only Ack's lower limits for bands 2 onward are written, so on reload Ack, Unack and Flash
      /// all receive Ack's limits; band 1's lower bound is not stored.
      /// </summary>
      public void SaveXML(XmlDocument doc, XmlNode nodeIn)
      {
         RTN.SaveXML(doc, nodeIn);
         Ack.SaveXML(doc, nodeIn);
         Unack.SaveXML(doc, nodeIn);
         Flash.SaveXML(doc, nodeIn);
         
         XmlElement rangeNode = doc.CreateElement(m_xmlElm_PriorityRange);

         // When State has five entries this runs for i = 2, 3 and 4, writing 250, 500 and 750 with
         // the defaults.
         for (Int32 i = 2; i < Ack.State.Length; i++)
         {
            XmlAttribute attr = doc.CreateAttribute(m_xmlAttr_Limit + i.ToString());
            attr.Value = Ack.FromPri[i].ToString();
            rangeNode.Attributes.SetNamedItem(attr);
         }

         nodeIn.AppendChild(rangeNode);
      } 
      #endregion

      #region IDisposable Members

      /// <summary>
      /// Each removal builds a new delegate, which still detaches the matching handler because
      /// delegates compare by target and method. The child schemes themselves are not disposed.
      /// </summary>
      public void Dispose()
      {
         if (null != m_Acknowledge)
         {
             m_Acknowledge.PropEvent -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
             m_Acknowledge.PropEvent2 -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         }

         if (null != m_Unacknowledge)
         {
             m_Unacknowledge.PropEvent -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
             m_Unacknowledge.PropEvent2 -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         }

         if (null != m_Latch)
         {
             m_Latch.PropEvent -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
             m_Latch.PropEvent2 -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         }

         if (null != m_Flash)
         {
             m_Flash.PropEvent -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         }

         if (null != m_RTN)
         {
             m_RTN.PropEvent -= new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(PropertyChange);
         }

         if (null != timer)
         {
             // Unhooking and nulling the timer stops any later tick from raising ColorEvent and
             // lets a second Dispose skip this block.
             timer.Tick -= new EventHandler(TimerTicker);
             timer.Dispose();
             timer = null;
         }
      }

      #endregion
   }

}
