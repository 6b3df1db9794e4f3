/*
 * Defines the color scheme for unacknowledged alarms: a red-on-white normal entry and four
 * contiguous priority bands, 1–249 through 750–999. The bands use black text on red, yellow, aqua
 * and fuchsia, the same colors as Latch, plus the XML state-name prefix. It exposes its own RTN
 * instance, separate from AlarmColor.RTN, and re-raises that instance's changes as PropEvent2. The
 * Flash property returns the owner's shared Flash scheme.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using System.Resources;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class Unacknowledge : AlarmColorProperty
   {
      AlarmColor alarmColor;

      public event ElleLix.AlarmGrid.UI.Action.PropertyEventHandler PropEvent2;

      RTN m_RTN = new RTN();

      public Unacknowledge(AlarmColor ac)
      {
         alarmColor = ac;
      }

      /// <summary>
      /// Changes made through this RTN reach AlarmColor only via PropEvent2, and only after
      /// InitializeProperties has subscribed to it.
      /// </summary>
      public RTN RTN
      {
         get
         {
            return m_RTN;
         }
      }

      public Flash Flash
      {
         get
         {
            return alarmColor.Flash;
         }
      }

      private void RTNChange()
      {
         if (PropEvent2 != null)
         {
            PropEvent2();
         }
      }     

      public override void InitializeProperties()
      {
         InitializeProperties(5);

         // Normal
         this.ForeGround[0] = System.Drawing.Color.Red;
         this.BackGround[0] = System.Drawing.Color.White;

         // In Range - Range 1
         this.State[1] = "Unack";
         this.FromPri[1] = 1;
         this.ToPri[1] = 249;
         this.ForeGround[1] = System.Drawing.Color.Black;
         this.BackGround[1] = System.Drawing.Color.Red;

         // In Range - Range 2
         this.State[2] = "Unack";
         this.FromPri[2] = 250;
         this.ToPri[2] = 499;
         this.ForeGround[2] = System.Drawing.Color.Black;
         this.BackGround[2] = System.Drawing.Color.Yellow; 

         // In Range - Range 3
         this.State[3] = "Unack";
         this.FromPri[3] = 500;
         this.ToPri[3] = 749;
         this.ForeGround[3] = System.Drawing.Color.Black;
         this.BackGround[3] = System.Drawing.Color.Aqua; 

         // In Range - Range 4
         this.State[4] = "Unack";
         this.FromPri[4] = 750;
         this.ToPri[4] = 999;
         this.ForeGround[4] = System.Drawing.Color.Black;
         this.BackGround[4] = System.Drawing.Color.Fuchsia;

         this.XmlAlarmStateName = "Unack_State_";

         // Each call attaches another RTNChange handler, so repeated initialization raises
         // PropEvent2 more than once per RTN change.
         RTN.PropEvent +=new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(RTNChange);
      }
   }
}
