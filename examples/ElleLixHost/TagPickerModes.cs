// The host's part for the tag picker: gives it the historian servers, and prints what the user picks.
using System;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;

namespace ElleLixHost
{
    /// <summary>The modes "tagpicker" and "tagpickerform".</summary>
    public static class TagPickerModes
    {
        /// <summary>A tag picker with the servers of the historian stand-in and its filter pane shown.</summary>
        public static Control CreateTagPicker()
        {
            aaTagPicker picker = new aaTagPicker();
            picker.Servers = aaServersFactory.Create(false);
            picker.FilterVisible = true;
            picker.OnTagsPicked += delegate
            {
                foreach (aaTag tag in picker.SelectedTags)
                {
                    Console.WriteLine("picked: " + (tag.IsExpression ? tag.Alias + " = " : "") + tag.Name);
                }
            };
            picker.OnAddReplicatedTag += delegate(string serverName, string tagName)
            {
                Console.WriteLine("add replicated tag: " + serverName + "." + tagName);
            };
            return picker;
        }

        /// <summary>Shows the tag picker dialog and prints the tag picked with OK; no control to host.</summary>
        public static Control ShowTagPickerForm()
        {
            using (aaTagPickerForm form = new aaTagPickerForm())
            {
                form.TagPicker.Servers = aaServersFactory.Create(false);
                if (form.ShowDialog() == DialogResult.OK && form.SelectedTag != null)
                {
                    Console.WriteLine("picked: " + form.SelectedTag.Name);
                }
                else
                {
                    Console.WriteLine("nothing picked");
                }
            }
            return null;
        }
    }
}
