// Stand-in for the historian client utility library (ElleLix.HistClient.Util): HCAboutDialog,
// the about box of a client application: product, application, version and company. The
// application is named by the host's ApplicationType (ElleLix.Visualization.GraphicLibraryPublic).
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.HistClient.Util
{
    /// <summary>The about box of a client application.</summary>
    public class HCAboutDialog : Form
    {
        /// <summary>Builds the about box of the application; the version is that of the calling assembly.</summary>
        /// <param name="applicationType">The application described.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HCAboutDialog(ApplicationType applicationType)
        {
            AssemblyName caller = Assembly.GetCallingAssembly().GetName();
            aaSandBox.SetUpDialog(this, "About " + aaUtilities.GetProductName(), new Size(360, 150));

            Label info = new Label();
            info.Location = new Point(12, 12);
            info.Size = new Size(336, 90);
            info.Text = aaUtilities.GetProductName() + "\r\n" +
                        applicationType.ToString() + " (" + caller.Name + ")\r\n" +
                        "Version " + caller.Version + "\r\n" +
                        aaUtilities.GetCompanyName();
            Controls.Add(info);
            aaSandBox.AddCloseButton(this, "OK");
        }
    }
}
