/*
 * Defines the color scheme for flashing unacknowledged alarms: four contiguous priority bands,
 * 1–249 through 750–999, each with black text on its own background, plus the XML state-name
 * prefix. It has no RTN of its own and raises only the inherited PropEvent.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;


namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class Flash : AlarmColorProperty
   {      
      public override void InitializeProperties()
      {
         // Unlike the other schemes, the normal entry at index 0 gets no colors here and keeps
         // what InitializeProperties(5) leaves in it.
         InitializeProperties(5);

         // In Range - Range 1
         this.State[1] = "Flash Unack";
         this.FromPri[1] = 1;
         this.ToPri[1] = 249;
         this.ForeGround[1] = System.Drawing.Color.Black;
         this.BackGround[1] = System.Drawing.Color.FromArgb(255, 182, 137, 134); 

         // In Range - Range 2
         this.State[2] = "Flash Unack";
         this.FromPri[2] = 250;
         this.ToPri[2] = 499;
         this.ForeGround[2] = System.Drawing.Color.Black;
         this.BackGround[2] = System.Drawing.Color.FromArgb(255, 179, 179, 115);

         // In Range - Range 3
         this.State[3] = "Flash Unack";
         this.FromPri[3] = 500;
         this.ToPri[3] = 749;
         this.ForeGround[3] = System.Drawing.Color.Black;
         this.BackGround[3] = System.Drawing.Color.FromArgb(255, 140, 173, 173);

         // In Range - Range 4
         this.State[4] = "Flash Unack";
         this.FromPri[4] = 750;
         this.ToPri[4] = 999;
         this.ForeGround[4] = System.Drawing.Color.Black;
         this.BackGround[4] = System.Drawing.Color.FromArgb(255, 163, 138, 163);

         this.XmlAlarmStateName = "FlashUnack_State_";
      }
   }
}
