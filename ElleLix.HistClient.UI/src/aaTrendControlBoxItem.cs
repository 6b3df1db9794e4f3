/*
 * Provides a toolbox entry for the trend control: a fixed display name, and one embedded resource
 * image used for both the enabled and disabled states.
 */
using System.Drawing;

using ElleLix.Visualization.GraphicLibraryPublic;
namespace ElleLix.HistClient.UI
{
   public class aaTrendControlBoxItem : IaaToolBoxItem
   {
      #region IaaToolBoxItem Members

      public string DisplayName
      {
         get { return "Trend Control"; }
      }

      public Image DisabledImage
      {
         get { return Resource.aaHistClientTrend; }
      }

      public Image EnabledImage
      {
         get { return Resource.aaHistClientTrend; }
      }

      #endregion
   }
}
