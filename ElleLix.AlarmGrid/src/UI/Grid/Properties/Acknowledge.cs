/*
 * Supplies the color scheme for acknowledged alarms. InitializeProperties fills the inherited
 * tables with a black-on-white normal entry and four contiguous priority bands, each with its own
 * background, and sets the prefix for its XML state names. It owns a private RTN instance and
 * re-raises that instance's PropEvent as PropEvent2. The owning AlarmColor listens to both
 * PropEvent and PropEvent2 to restart its change timer.
 */
using System.Windows.Forms.Design;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using System;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class Acknowledge : AlarmColorProperty
   {
      AlarmColor alarmColor;

      /// <summary>
      /// Raised by RTNChange whenever the nested RTN reports a change, giving listeners a change
      /// signal separate from the inherited PropEvent.
      /// </summary>
      public event ElleLix.AlarmGrid.UI.Action.PropertyEventHandler PropEvent2;

      RTN m_RTN = new RTN();

      public Acknowledge(AlarmColor ac)
      {
         alarmColor = ac;
      }

      public RTN RTN
      {
         get
         {
            return m_RTN;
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
         // The bands are contiguous, so each ToPri is one below the next FromPri, for example 249
         // and 250; index 0 gets only colors and no state or bounds.
         InitializeProperties(5);

         // Normal
         this.ForeGround[0] = System.Drawing.Color.Black;
         this.BackGround[0] = System.Drawing.Color.White;

         // In Range - Range 1
         this.State[1] = "Ack";
         this.FromPri[1] = 1;
         this.ToPri[1] = 249;
         this.ForeGround[1] = System.Drawing.Color.Black;
         this.BackGround[1] = System.Drawing.Color.FromArgb(255, 182, 137, 134);

         // In Range - Range 2
         this.State[2] = "Ack";
         this.FromPri[2] = 250;
         this.ToPri[2] = 499;
         this.ForeGround[2] = System.Drawing.Color.Black;
         this.BackGround[2] = System.Drawing.Color.FromArgb(255, 178, 179, 115); 

         // In Range - Range 3
         this.State[3] = "Ack";
         this.FromPri[3] = 500;
         this.ToPri[3] = 749;
         this.ForeGround[3] = System.Drawing.Color.Black;
         this.BackGround[3] = System.Drawing.Color.FromArgb(255, 140, 173, 173); 

         // In Range - Range 4
         this.State[4] = "Ack";
         this.FromPri[4] = 750;
         this.ToPri[4] = 999;
         this.ForeGround[4] = System.Drawing.Color.Black;
         this.BackGround[4] = System.Drawing.Color.FromArgb(255, 163, 138, 163);

         this.XmlAlarmStateName = "Ack_State_";

         // Subscribes on every call, so calling InitializeProperties twice attaches RTNChange
         // twice and each RTN change then raises PropEvent2 twice.
         RTN.PropEvent +=new ElleLix.AlarmGrid.UI.Action.PropertyEventHandler(RTNChange);
      }      
   }
}
