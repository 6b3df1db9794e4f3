namespace ElleLix.HistClient.UI
{
    using System.Windows.Forms;

    /// <summary>Asks for the top and bottom of a value scale.</summary>
    public class aaTrendItemScaleDialog : Form
    {
        /// <summary>Top of the scale.</summary>
        public double TopValue { get; set; }

        /// <summary>Bottom of the scale.</summary>
        public double BottomValue { get; set; }
    }
}
