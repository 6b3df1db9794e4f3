namespace ElleLix.HistClient.UI
{
    using System.Drawing;
    using System.Reflection;

    /// <summary>The images of the trend control.</summary>
    internal static class Resource
    {
        /// <summary>The toolbox image of the trend control.</summary>
        internal static Bitmap aaHistClientTrend
        {
            get { return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElleLix.HistClient.UI.Images.Control.aaHistClientTrend.bmp")); }
        }
    }
}
