// Tests of the tag picker as a host uses it: given the historian stand-in's servers (PostgreSQL named
// by ELLELIX_PG), in a shown form.
using System;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using ElleLix.HistClient.Util.UI;
using Xunit;

namespace ElleLix.Tests.HistClientUI
{
    /// <summary>Browse, list, filter, search, pick, expression, groups, clipboard, columns, restricted path.</summary>
    [Collection("TagPicker")]
    public class TagPickerTests : IDisposable
    {
        /// <summary>
        /// Gives the picker a shown parent window. Dispose disposes this form, which disposes the
        /// picker with it as a child control.
        /// </summary>
        private readonly Form m_form = new Form();
        private readonly aaTagPicker m_picker = new aaTagPicker();
        /// <summary>
        /// Logged on in the constructor; tests compare CurrentServer with this object by reference.
        /// </summary>
        private readonly IServerInterface m_server;

        /// <summary>Shows a picker with the stand-in's servers and logs on to HISTORIAN1.</summary>
        public TagPickerTests()
        {
            // Stops at once with a clear message when the database connection variable is missing,
            // because every test here talks to the servers.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELLELIX_PG")), "ELLELIX_PG is not set");
            m_picker.Dock = DockStyle.Fill;
            m_form.Controls.Add(m_picker);
            m_form.Show();
            // The tests expect this list to hold HISTORIAN1, HISTORIAN2 and REPLICA1, in that
            // order.
            m_picker.Servers = aaServersFactory.Create(false);
            m_picker.FilterVisible = true;
            m_server = m_picker.Servers.GetServer("HISTORIAN1");
            string reason;
            // LogOn returns its failure text through reason, which becomes the assertion message.
            Assert.True(m_server.LogOn(out reason), reason);
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches all nested controls. Single throws when the name matches no control or
            // several, so a renamed or duplicated control fails the test at once.
            return (T)m_picker.Controls.Find(name, true).Single();
        }

        private ListView Tags
        {
            get { return Find<ListView>("lvTags"); }
        }

        /// <summary>The names in the tag list, in its order.</summary>
        private string[] ListedNames()
        {
            ListView list = Tags;
            // The list is virtual, so rows are read one index at a time up to VirtualListSize.
            return Enumerable.Range(0, list.VirtualListSize).Select(i => list.Items[i].Text).ToArray();
        }

        private static void Call(object target, string method, params object[] args)
        {
            // Can reach non-public handlers. An unknown name makes GetMethod return null, and the
            // Invoke call then throws NullReferenceException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        private static T Field<T>(object target, string name)
        {
            // Finds only fields declared on the runtime type itself, because GetField with these
            // flags does not return private fields declared on base classes.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>Selects the rows with these names in the tag list.</summary>
        private void SelectTags(params string[] names)
        {
            aaOwnerDataListView list = (aaOwnerDataListView)Tags;
            // Row indexes come from the current list order. A name that is not listed gives -1,
            // which is passed on to SelectItem unchanged.
            string[] listed = ListedNames();
            foreach (string name in names)
            {
                // Rows selected earlier stay selected. Unlike Pick in TrendControlTests, this
                // helper does not clear the selection first.
                list.SelectItem(Array.IndexOf(listed, name), true);
            }
        }

        /// <summary>Answers each message box or dialog, while the timer runs, with the button of that result.</summary>
        private static Timer Answer(DialogResult result)
        {
            // A Windows Forms timer ticks on the UI thread whenever messages are pumped, and a
            // modal dialog's own message loop does that. So this timer can answer a message box
            // that the code under test is blocked on.
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                // The open modal forms are copied into an array first, because clicking a button
                // closes a form and changes Application.OpenForms while the loop is running.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    // Matches a button either by its DialogResult or by its caption with the &
                    // accelerator marks removed; for example, "&Yes" matches DialogResult.Yes.
                    Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == result || b.Text.Replace("&", "") == result.ToString());
                    if (button != null)
                    {
                        button.PerformClick();
                    }
                    else
                    {
                        // Used when no button matches. Setting DialogResult on a modal form closes
                        // that form.
                        form.DialogResult = result;
                    }
                }
            };
            timer.Start();
            // Returned so the caller can wrap the blocking call in a using block; disposing the
            // timer stops it.
            return timer;
        }

        [Fact]
        public void Servers_FillTheTreeWithServersAndPublicGroups_OpenAndSelectGroupSelectsOne()
        {
            TreeView tree = Find<TreeView>("tvServers");
            Assert.Equal(new[] { "HISTORIAN1", "HISTORIAN2", "REPLICA1" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            string[] groups = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            Assert.Contains("All Analog Tags", groups);
            Assert.Contains("All Discrete Tags", groups);
            Assert.Contains("All String Tags", groups);
            Assert.Contains("All Event Tags", groups);
            Assert.Contains("Private Groups", groups);

            // The path is dot-separated: server, then group, then subgroup.
            m_picker.OpenAndSelectGroup("HISTORIAN1.Private Groups.Reactors");

            Assert.Equal("HISTORIAN1.Private Groups.Reactors", m_picker.SelectedPath);
            Assert.Same(m_server, m_picker.CurrentServer);
            Assert.Equal("Reactors", m_picker.CurrentGroup.Name);
            Assert.Equal(new[] { "Pump1.Running", "Reactor1.Temp", "Reactor2.Temp" }, ListedNames());
        }

        [Fact]
        public void SelectedTab_ListsTheTagsOfItsType()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1");
            m_picker.SelectedTab = aaTagPickerTabsEnumeration.DiscreteTab;

            Assert.Equal(new[] { "Pump1.Running", "Pump2.Running", "Valve1.Open" }, ListedNames());
            // The test expects the discrete tab to sit at index 2.
            Assert.Equal(2, m_picker.TabSelectedIndex);
        }

        [Fact]
        public void Filter_WildcardListsTheMatchingTags_ClearListsAllAgain()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1.All Analog Tags");
            string[] all = ListedNames();

            // "?" stands for one character, so both Reactor1.Temp and Reactor2.Temp are expected
            // to match, while names such as Reactor2.Pressure are not.
            m_picker.TagNameFilter = "Reactor?.Temp";
            m_picker.ExactMatchFilter = true;
            m_picker.ApplyFilter();
            Assert.Equal(new[] { "Reactor1.Temp", "Reactor2.Temp" }, ListedNames());

            // Clicking the Clear button is expected both to empty the filter text and to restore
            // the full list in its original order.
            Find<Button>("btnClear").PerformClick();
            Assert.Equal("", m_picker.TagNameFilter);
            Assert.Equal(all, ListedNames());
        }

        [Fact]
        public void IncrementalSearch_FindsTheFirstTagStartingWithTheTypedText()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1.All Analog Tags");

            // The lower-case text "reactor2" finds "Reactor2.Pressure", which is the first tag in
            // list order whose name starts with that text, ignoring case.
            ListViewItem item = Tags.FindItemWithText("reactor2");

            Assert.NotNull(item);
            Assert.Equal("Reactor2.Pressure", item.Text);
        }

        [Fact]
        public void DoubleClick_PicksTheSelectedTags()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1.Private Groups.Reactors");
            SelectTags("Reactor1.Temp", "Reactor2.Temp");
            string[] picked = null;
            // The names are copied inside the handler, so they show what SelectedTags held at the
            // moment the event was raised.
            m_picker.OnTagsPicked += delegate { picked = m_picker.SelectedTags.Select(t => t.Name).ToArray(); };

            // Calls the protected OnDoubleClick handler directly; producing a real double-click
            // would need mouse input.
            Call(Tags, "OnDoubleClick", EventArgs.Empty);

            Assert.Equal(new[] { "Reactor1.Temp", "Reactor2.Temp" }, picked);
        }

        [Fact]
        public void Expression_Valid_IsPickedAsOneExpressionTag()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1");
            aaTag[] picked = null;
            m_picker.OnTagsPicked += delegate { picked = m_picker.SelectedTags; };

            m_picker.ExpressionName = "(Reactor1.Temp + Reactor2.Temp) / 2";
            m_picker.AliasName = "Avg";
            // The test expects one picked tag flagged as an expression, with the expression text
            // as its name, MaxEU 100 and Units "N/A".
            m_picker.AddExpression();

            aaTag tag = Assert.Single(picked);
            Assert.True(tag.IsExpression);
            Assert.Equal("(Reactor1.Temp + Reactor2.Temp) / 2", tag.Name);
            Assert.Equal("Avg", tag.Alias);
            Assert.Equal(100d, tag.MaxEU);
            Assert.Equal("N/A", tag.Units);
        }

        [Theory]
        [InlineData("(Reactor1.Temp + 1")]
        [InlineData("NoSuch.Tag + 1")]
        public void Expression_NotValid_IsNotPicked(string expression)
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1");
            bool picked = false;
            m_picker.OnTagsPicked += delegate { picked = true; };

            m_picker.ExpressionName = expression;
            // Clicks OK on the error message that an invalid expression is expected to show;
            // without the timer, AddExpression would block on that message box.
            using (Answer(DialogResult.OK))
            {
                m_picker.AddExpression();
            }

            Assert.False(picked);
        }

        [Fact]
        public void Groups_NewRenameDropTagsDelete()
        {
            TreeView tree = Find<TreeView>("tvServers");
            m_picker.OpenAndSelectGroup("HISTORIAN1.Private Groups");
            TreeNode parent = tree.SelectedNode;

            // A private menu item. PerformClick runs its handler without the menu ever being
            // opened.
            Field<MenuItem>(m_picker, "mnuNewGroup").PerformClick();
            TreeNode node = tree.SelectedNode;
            Assert.Same(parent, node.Parent);
            Assert.StartsWith("New Group", node.Text);
            // Selects the parent again, so the second new group is also created under Private
            // Groups and not under the first new group.
            tree.SelectedNode = parent;
            Field<MenuItem>(m_picker, "mnuNewGroup").PerformClick();
            TreeNode second = tree.SelectedNode;
            Assert.NotEqual(node.Text, second.Text);

            string name = "Picked " + Guid.NewGuid().ToString("N");
            // Calls the label-edit handler directly. The node's text is then set by hand, because
            // after a real edit the tree applies the new label only once this event has finished.
            Call(m_picker, "tvServers_AfterLabelEdit", tree, new NodeLabelEditEventArgs(node, name));
            node.Text = name;
            // The parent node's Tag holds the IGroupManage object that owns the private groups.
            Assert.NotNull(((IGroupManage)parent.Tag).FindGroup(name));
            // Gives the second group the first group's name. The handler is expected to show a
            // message, which is answered with OK, and to cancel the edit.
            NodeLabelEditEventArgs duplicate = new NodeLabelEditEventArgs(second, name);
            using (Answer(DialogResult.OK))
            {
                Call(m_picker, "tvServers_AfterLabelEdit", tree, duplicate);
            }
            Assert.True(duplicate.CancelEdit);

            // Drag two tags from the discrete tags and drop them on the new group.
            m_picker.OpenAndSelectGroup("HISTORIAN1.All Discrete Tags");
            SelectTags("Pump2.Running", "Valve1.Open");
            // lvTags_QueryDragItems has an out parameter. MethodInfo.Invoke writes that value back
            // into args[1], where the next line reads the drag data.
            object[] args = { 0, null };
            Call(m_picker, "lvTags_QueryDragItems", args);
            IDataObject data = (IDataObject)args[1];
            // Expands the tree so the new group's node has visible bounds to drop onto.
            tree.Nodes[0].ExpandAll();
            // A point 2 pixels inside the node's left edge, at half its height. It is converted to
            // screen coordinates because DragEventArgs carries X and Y in screen coordinates.
            System.Drawing.Point p = tree.PointToScreen(new System.Drawing.Point(node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2));
            // DragEnter is called before DragDrop, in the same order as a real drag.
            Call(m_picker, "tvServers_DragEnter", tree, new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            Call(m_picker, "tvServers_DragDrop", tree, new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            m_picker.OpenAndSelectGroup("HISTORIAN1.Private Groups." + name);
            Assert.Equal(new[] { "Pump2.Running", "Valve1.Open" }, ListedNames());

            // Deletes both groups the test created. The timer answers Yes to the confirmation for
            // each one.
            foreach (TreeNode added in new[] { node, second })
            {
                tree.SelectedNode = added;
                // Once the tree has focus and a new group is selected, the test expects CanDelete
                // to be true and Delete to act on that group.
                tree.Focus();
                Assert.True(m_picker.CanDelete);
                using (Answer(DialogResult.Yes))
                {
                    m_picker.Delete();
                }
            }
            Assert.Null(((IGroupManage)parent.Tag).FindGroup(name));
            // The group must be gone both from the server's group list and from the tree.
            Assert.DoesNotContain(node, parent.Nodes.Cast<TreeNode>());
        }

        [Fact]
        public void Copy_GivesTheServerAndTagsToGetServerAndGetTagsFromTagList()
        {
            m_picker.OpenAndSelectGroup("HISTORIAN1.All Analog Tags");
            SelectTags("Reactor1.Level", "Reactor2.Temp");
            // Gives the tag list focus, because Copy is expected to copy from the focused control.
            Tags.Focus();

            m_picker.Copy();

            IDataObject data = Clipboard.GetDataObject();
            // The clipboard data must carry the picker's own format, which the two static helpers
            // read back as a server name and a list of tag names.
            Assert.True(data.GetDataPresent(aaTagPicker.TagPickerTagListDragFormat));
            Assert.Equal("HISTORIAN1", aaTagPicker.GetServerFromTagList(data));
            Assert.Equal(new[] { "Reactor1.Level", "Reactor2.Temp" }, aaTagPicker.GetTagsFromTagList(data));
        }

        [Fact]
        public void ColumnSettings_AreSavedWhenThePickerGoesAndRestoredInTheNext()
        {
            // A width from 100 to 159 that depends on the current second, so a width saved by an
            // earlier run is unlikely to match by chance.
            int width = 100 + DateTime.Now.Second;
            Tags.Columns[1].Width = width;
            // As when the host's window goes: the handle goes first (Mono disposes the children first on Close).
            Call(m_picker, "DestroyHandle");

            using (Form form = new Form())
            using (aaTagPicker picker = new aaTagPicker())
            {
                form.Controls.Add(picker);
                form.Show();
                // A new picker is expected to restore the saved column width when it is shown.
                Assert.Equal(width, ((ListView)picker.Controls.Find("lvTags", true).Single()).Columns[1].Width);
            }
        }

        [Fact]
        public void SelectedPath_SetToAGroup_ShowsOnlyThatGroupUnderTheServer()
        {
            TreeView tree = Find<TreeView>("tvServers");

            // Setting the path to a group is expected to put the server into restricted mode,
            // showing only that group under the server.
            m_picker.SelectedPath = "HISTORIAN1.Private Groups.Reactors";

            Assert.True(m_server.RestrictedMode);
            Assert.Equal(new[] { "Reactors" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            // Selecting the server node is then expected to list the tags of that one group.
            tree.SelectedNode = tree.Nodes[0];
            Assert.Equal(new[] { "Pump1.Running", "Reactor1.Temp", "Reactor2.Temp" }, ListedNames());
        }

        [Fact]
        public void ReplicationFind_SelectsTheReplicatedTagOnItsServer()
        {
            IServerInterface replica = m_picker.Servers.GetServer("REPLICA1");
            string reason;
            // Logs on to the replica as well, because the find step moves the selection to that
            // server.
            Assert.True(replica.LogOn(out reason), reason);
            m_picker.OpenAndSelectGroup("HISTORIAN1.Private Groups.Reactors");
            SelectTags("Reactor1.Temp");
            aaTag source = m_picker.SelectedTag(0);
            // The source tag is expected to have exactly one replication entry.
            ReplicationTags copy = Assert.Single(source.ReplicationTagsList);

            MenuItem item = new MenuItem(copy.ReplicationServerName + ":" + copy.DestinationTagName);
            // The click handler reads the entry from the menu item's Tag; the caption only mirrors
            // the server:tag form.
            item.Tag = copy;
            Call(m_picker, "findReplicatedTagSubMenu_Click", item, EventArgs.Empty);

            Assert.Same(replica, m_picker.CurrentServer);
            // On the replica, the selected tag's name is the source server's name, a dot and the
            // source tag name.
            Assert.Equal("HISTORIAN1.Reactor1.Temp", m_picker.SelectedTag(0).Name);
        }

        [Fact]
        public void LogOn_WrongPasswordFails_RightPasswordFillsTheServer()
        {
            IServerInterface server = m_picker.Servers.GetServer("HISTORIAN2");
            DbConnectionStringBuilder pg = new DbConnectionStringBuilder();
            // DbConnectionStringBuilder parses the connection string and looks up its keys without
            // regard to case. Its user name and password are reused below for the server's own
            // login.
            pg.ConnectionString = Environment.GetEnvironmentVariable("ELLELIX_PG");
            // Turned off so that LoginID and Password are used for the logon.
            server.TrustedConnection = false;
            server.LoginID = (string)pg["Username"];
            server.Password = aaUtilities.StringToSecureConvt("wrong");
            // Nodes[1] is HISTORIAN2, following the server order checked in the first test.
            TreeNode node = Find<TreeView>("tvServers").Nodes[1];

            // OK answers the logon failure message, so the blocking LogOn call can return.
            using (Answer(DialogResult.OK))
            {
                m_picker.LogOn(server);
            }
            Assert.False(server.LoggedOn);

            server.Password = aaUtilities.StringToSecureConvt((string)pg["Password"]);
            using (Answer(DialogResult.OK))
            {
                m_picker.LogOn(server);
            }
            Assert.True(server.LoggedOn);
            // A successful logon is expected to fill the server's node in the tree with its
            // groups.
            Assert.Contains("Private Groups", node.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }
    }
}
