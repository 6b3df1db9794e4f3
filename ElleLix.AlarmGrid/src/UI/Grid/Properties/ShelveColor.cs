/*
 * Stores the foreground and background colors for shelved alarms. The defaults match LatchColor,
 * but there is no change event, so setting a color notifies no one.
 */
using System.Drawing;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class ShelveColor
   {
      private Color foreGround = Color.FromArgb(255, 250, 192, 144);
      private Color backGround = Color.White;

      public ShelveColor()
      {
      }

      public Color BackGround
      {
         get
         {
            return backGround;
         }
         set
         {
            backGround = value;
         }
      }

      public Color ForeGround
      {
         get
         {
            return foreGround;
         }
         set
         {
            foreGround = value;
         }
      }
   }
}
