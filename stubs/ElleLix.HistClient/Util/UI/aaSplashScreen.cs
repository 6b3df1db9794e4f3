// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI): aaSplashScreen,
// the client's start-up splash form, of which the callers use only CloseForm.
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util.UI
{
    /// <summary>The splash form shown while a client starts.</summary>
    public class aaSplashScreen : Form
    {
        /// <summary>Closes every open splash form, so it does not cover a dialog.</summary>
        public static void CloseForm()
        {
            List<Form> splashes = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (form is aaSplashScreen)
                {
                    splashes.Add(form);
                }
            }
            foreach (Form splash in splashes)
            {
                splash.Close();
            }
        }
    }
}
