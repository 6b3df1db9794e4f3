/*
 * Closes this popup form whenever its assigned AlarmClient raises ShutDown, subscribing on
 * assignment and unsubscribing after the form closes.
 */
using ElleLix;
using ElleLix.AlarmGrid.UI.Grid;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace ElleLix.AlarmGrid.UI.PopupWindow
{
  public class BaseForm : Form
  {
    private AlarmClient m_gridControl = null;

    protected AlarmClient GridControl
    {
      get
      {
        return this.m_gridControl;
      }
      set
      {
        // Skipping a repeat assignment stops the handler being attached twice, which would run
        // OnShutdown twice per shutdown.
        if (this.m_gridControl == value)
          return;
        this.m_gridControl = value;
        if (this.m_gridControl == null)
          return;
        this.m_gridControl.ShutDown += new AlarmClient.ShutdownDelegate(this.OnShutdown);
      }
    }

    /// <summary>
    /// Overridable shutdown reaction; by default it closes the form.
    /// </summary>
    public virtual void OnShutdown()
    {
      this.Close();
    }

    protected override void OnClosed(EventArgs e)
    {
      if (this.m_gridControl == null)
        return;
      this.m_gridControl.ShutDown -= new AlarmClient.ShutdownDelegate(this.OnShutdown);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (BaseForm));
      this.SuspendLayout();
      componentResourceManager.ApplyResources((object) this, "$this");
      this.Name = nameof (BaseForm);
      this.ResumeLayout(false);
    }
  }
}
