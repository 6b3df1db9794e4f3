/*
 * Holds the foreground and background colors for latched display and notifies listeners whenever
 * either is assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class LatchColor
   {
      private Color foreGround = Color.FromArgb(255, 250, 192, 144);
      private Color backGround = Color.White;

      public event ElleLix.AlarmGrid.UI.Action.ColorEventHandler ColorEvent;

      public LatchColor()
      {
      }

      public Color BackGround
      {
         get { return backGround; }
         // Every assignment raises ColorEvent, even when the color is unchanged; both setters pass
         // ColorProperties.HeadingColor as the event argument.
         set
         {
            backGround = value;

            if (ColorEvent != null)
            {
               ColorEvent(ColorProperties.HeadingColor);
            }
         }
      }

      public Color ForeGround
      {
         get { return foreGround; }
         set
         {
            foreGround = value;

            if (ColorEvent != null)
            {
               ColorEvent(ColorProperties.HeadingColor);
            }
         }
      }
   }
}
