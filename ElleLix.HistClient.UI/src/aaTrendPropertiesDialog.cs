/*
 * Edits a chosen subset of an object's properties live and puts the old values back unless the
 * user confirms. The constructor looks up each requested name with TypeDescriptor, keeps the
 * descriptors it finds, and records each one's current value. PropertySubset hands only those
 * descriptors to the grid and names the real object as their owner, so every grid edit writes
 * straight into the target. On close, anything other than OK replays the recorded values.
 */
namespace ElleLix.HistClient.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits named properties of an object (the chart's appearance, or its options) in a property
    /// grid; the changes show at once, and Cancel gives the old values back.
    /// </summary>
    public class aaTrendPropertiesDialog : Form
    {
        private readonly object m_target;
        private readonly PropertyDescriptorCollection m_properties;
        private readonly Dictionary<PropertyDescriptor, object> m_oldValues = new Dictionary<PropertyDescriptor, object>();

        /// <summary>Builds the dialog with the caption over the named properties of the object.</summary>
        public aaTrendPropertiesDialog(string caption, object target, string[] names)
        {
            m_target = target;
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            foreach (string name in names)
            {
                // A name the object lacks gives null and is skipped, so a mistyped name just
                // doesn't show in the grid.
                PropertyDescriptor property = TypeDescriptor.GetProperties(target)[name];
                if (property != null)
                {
                    properties.Add(property);
                    // The value is read before the grid exists, so it is the pre-edit value that a
                    // cancel restores.
                    m_oldValues[property] = property.GetValue(target);
                }
            }
            // The collection is built read-only, since the grid only needs to read this fixed set.
            m_properties = new PropertyDescriptorCollection(properties.ToArray(), true);

            Name = "aaTrendPropertiesDialog";
            Text = caption;
            ClientSize = new Size(380, 460);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            PropertyGrid grid = new PropertyGrid();
            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            grid.PropertySort = PropertySort.Alphabetical;
            // The grid sees the wrapper, not the target, so only the listed properties appear.
            grid.SelectedObject = new PropertySubset(this);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Padding = new Padding(6);
            Button ok = new Button();
            ok.Name = "ok";
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Name = "cancel";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            // With right-to-left flow, Cancel goes in first and sits at the right edge, with OK to
            // its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(grid);
            Controls.Add(buttons);
        }

        /// <summary>Gives the properties their old values back unless the dialog closed with OK.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Cancel, Escape (through CancelButton) and the title-bar close all leave a result
            // other than OK, so each one reverts.
            if (DialogResult != DialogResult.OK)
            {
                foreach (KeyValuePair<PropertyDescriptor, object> old in m_oldValues)
                {
                    // Only changed values are written back; object.Equals also copes with null old
                    // or current values.
                    if (!Equals(old.Key.GetValue(m_target), old.Value))
                    {
                        old.Key.SetValue(m_target, old.Value);
                    }
                }
            }
            base.OnFormClosed(e);
        }

        /// <summary>The edited properties as the grid sees them: only the named ones, owned by the object.</summary>
        private class PropertySubset : CustomTypeDescriptor
        {
            private readonly aaTrendPropertiesDialog m_dialog;

            public PropertySubset(aaTrendPropertiesDialog dialog)
            {
                m_dialog = dialog;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return m_dialog.m_properties;
            }

            /// <summary>
            /// The attribute filter is ignored, so both overloads give the grid the same fixed set.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return m_dialog.m_properties;
            }

            /// <summary>
            /// Returning the target makes the grid call GetValue and SetValue on the real object
            /// rather than on this wrapper.
            /// </summary>
            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return m_dialog.m_target;
            }
        }
    }
}
