// The run-time dialogs of the alarm grid, opened as its right-click menu opens them (RuntimeAction)
// on a grid hosted as the viewer hosts it, and filled in and closed as an operator does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Entity.Filter;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.UI.PopupWindow;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;
using Hosted = ElleLix.Tests.AlarmGrid.AlarmActionTests.Hosted;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Signed acknowledge, shelve, statistics, sort and filter dialogs at run time.</summary>
    public class AlarmDialogTests
    {
        /// <summary>
        /// Runs open on each dialog of type T that opens while action runs, and closes each
        /// message box, returning the messages' texts.
        /// </summary>
        private static List<string> WithDialog<T>(Action action, Action<T> open) where T : Form
        {
            // Collects the text of every message box that the first timer closes while action
            // runs. A test can then check how many warnings were shown and what they said.
            List<string> messages = new List<string>();
            // Two timers, as a timer does not tick again while its handler waits in a message box.
            Timer boxes = new Timer { Interval = 100 };
            // Each tick takes the most recently opened visible form whose type name contains
            // "MessageBox" and closes it. The test runs on the UI thread, so a box shown inside
            // action runs its own modal loop, and these Windows Forms timers keep ticking inside
            // that loop.
            boxes.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
                if (box != null)
                {
                    // The message is read from the non-public field "msgbox_text" when the box's
                    // type has one. GetField returns null when it does not, and then the form's
                    // Text is recorded instead.
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    messages.Add(text == null ? box.Text : (string)text.GetValue(box));
                    // Closing the box ends its modal loop, so the code that showed it carries on.
                    box.Close();
                }
            };
            // open runs inside this handler and only when the top form is a T, so a message box on
            // top is left to the other timer. A dialog that stays open after OK is found again on
            // a later tick, so open can run several times on the same form. Tests tell the first
            // call from later ones by a counter or by the form's Tag.
            Timer timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top is T)
                    open((T)top);
            };
            // Both timers start before action, because action usually shows a modal dialog and
            // returns only after the ticks have closed it.
            boxes.Start();
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing stops the timers, so they cannot act on forms opened by later tests.
                timer.Dispose();
                boxes.Dispose();
            }
            return messages;
        }

        /// <summary>
        /// Depth first, each control followed by all its descendants, so controls nested in panels
        /// or group boxes are found too.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        private static C Find<C>(Form form, string name) where C : Control
        {
            // Single throws when no control, or more than one, has the name, and the cast throws
            // on the wrong type. A renamed control therefore fails the test at once instead of
            // being skipped.
            return (C)Controls(form).Single(c => c.Name == name);
        }

        /// <summary>Types into the signed dialog's password box key by key, as it takes no pasted text.</summary>
        private static void TypePassword(Form form, string password)
        {
            TextBox box = Find<TextBox>(form, "txtbPassword");
            // OnKeyPress is protected on Control, so it is reached by reflection. Each invocation
            // raises the box's KeyPress event with one character, as a keystroke would.
            MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in password)
                keyPress.Invoke(box, new object[] { new KeyPressEventArgs(c) });
        }

        /// <summary>
        /// Requiring an acknowledge signature before acknowledging makes AckSelected open the
        /// signed comment dialog rather than acknowledging at once.
        /// </summary>
        [Fact]
        public void SignedAck_WrongPasswordKeepsTheDialog_RightPasswordAcksWithTheUser()
        {
            using (Hosted h = new Hosted())
            {
                h.Grid.AckSignature.Required = true;
                h.Grid.Select.Tag(@"\Plant", "Boilers", "B1.TempHi", 1, 999);
                // The first call types a wrong password. The refused dialog stays on top, so a
                // later tick makes a second call with the right password.
                int shown = 0;
                List<string> messages = WithDialog<AckSignedCommentForm>(() => new RuntimeAction(h.Grid).AckSelected(), f =>
                {
                    shown++;
                    Find<TextBox>(f, "txtbComment").Text = "checked";
                    Find<TextBox>(f, "txtbUser").Text = "operator";
                    TypePassword(f, shown == 1 ? "wrong" : "operator1");
                    Find<Button>(f, "btnOK").PerformClick();
                    Assert.Equal("UNACK", h.StateOf(h.Grid.GetAllAlarms(), "B1.TempHi"));
                });
                // Exactly two calls: a third would mean the dialog stayed open after the right
                // password.
                Assert.Equal(2, shown);
                Assert.StartsWith("The sign-in failed", Assert.Single(messages));
                // Waits until B1.TempHi reads ACK, then takes that alarm to check what the dialog
                // wrote into it.
                Alarm b1 = h.Wait(x => h.StateOf(x, "B1.TempHi") == "ACK").Single(x => x.TagName == "B1.TempHi");
                Assert.Equal("ACK", b1.State);
                // The user name typed in the dialog becomes the alarm's operator, and the typed
                // comment is part of its comment.
                Assert.Equal("operator", b1.Operator);
                Assert.Contains("checked", b1.AlarmComment);
                // With a predicate that never holds, Wait returns the alarms as they stand when
                // its limit runs out, so a late acknowledge of the wrong alarm would show here.
                Assert.Equal("UNACK", h.StateOf(h.Wait(x => false, 1), "T1.LevelHi"));
            }
        }

        [Fact]
        public void SignedAck_SmartCardWithoutReaders_SaysNoneIsPresent()
        {
            using (Hosted h = new Hosted())
            {
                h.Grid.AckSignature.Required = true;
                h.Grid.Select.Tag(@"\Plant", "Boilers", "B1.TempHi", 1, 999);
                List<string> messages = WithDialog<AckSignedCommentForm>(() => new RuntimeAction(h.Grid).AckSelected(), f =>
                {
                    // With no smart card readers present, the click shows one message box and the
                    // dialog stays on the user and password fields.
                    Find<Button>(f, "btnUseSmartCard").PerformClick();
                    Assert.True(Find<TextBox>(f, "txtbUser").Visible);
                    Find<Button>(f, "btnCancel").PerformClick();
                });
                Assert.Contains("reader", Assert.Single(messages), StringComparison.OrdinalIgnoreCase);
                Assert.Equal("UNACK", h.StateOf(h.Wait(x => false, 1), "B1.TempHi"));
            }
        }

        [Fact]
        public void Shelve_TakesTheDialogsDurationAndReason()
        {
            using (Hosted h = new Hosted())
            {
                h.Grid.Select.Tag(@"\Plant", "Tanks", "T1.LevelHi", 1, 999);
                List<string> messages = WithDialog<ShelveCommentForm>(() => new RuntimeAction(h.Grid).ShelveSelected(), f =>
                {
                    // The Tag is null on the first call, so the first OK carries duration 0 and
                    // produces the single message box counted at 138. The Tag set below makes the
                    // next tick, on the same open dialog, enter 30.
                    Find<TextBox>(f, "txtDuration").Text = f.Tag == null ? "0" : "30";
                    Find<TextBox>(f, "txtReason").Text = "maintenance";
                    f.Tag = "tried";
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Assert.Single(messages);
                Alarm t1 = h.Wait(x => h.StateOf(x, "T1.LevelHi") == "SHELVE_UNACK").Single(x => x.TagName == "T1.LevelHi");
                // The reason begins the alarm comment, followed by ": " and text this test does
                // not check.
                Assert.StartsWith("maintenance: ", t1.AlarmComment);
            }
        }

        [Fact]
        public void SignedShelveVisible_ShelvesTheVisibleAlarmsWithTheSigner_UnshelveVisibleUnshelvesThem()
        {
            // Newest first, so the alarms acted on stay at the top; the oldest alarm has the tag and
            // priority of the newest, and is not visible.
            using (Hosted h = new Hosted(
                "alarm||Plant|Tanks|T1.Level|HIHI|VALUE|300|1|1|0|t|d|raise@-100\n" +
                "alarm||Plant|Tanks|T4.Level|HI|VALUE|300|1|1|0|t|d|raise@-90\n" +
                "alarm||Plant|Tanks|T3.Level|HI|VALUE|300|1|1|0|t|d|raise@-80\n" +
                "alarm||Plant|Tanks|T2.Level|HI|VALUE|300|1|1|0|t|d|raise@-70\n" +
                "alarm||Plant|Tanks|T1.Level|HI|VALUE|300|1|1|0|t|d|raise@-60\n"))
            {
                // With a shelve signature required, the shelve dialog also takes a user and
                // password, filled at 170 and 171.
                h.Grid.RequiresShelveSignature = true;
                // Newest first: T1.Level HI (-60), T2 (-70), T3 (-80), T4 (-90), then the HIHI of
                // T1.Level (-100).
                h.Grid.SetSortCriteria("TimeLCT:-1");
                var region = h.Grid.GetGridEAC().ActiveRowScrollRegion;
                int row = region.FirstRow.Height;
                h.Grid.Height += 42 + 3 * row + row / 2 - region.Height;
                // Pauses so the grid lays out at its new height before the visible rows are taken.
                h.Wait(x => false, 0.5);
                string duration = "0.05";
                Action<ShelveCommentForm> sign = f =>
                {
                    // The same action serves ShelveVisible and UnshelveVisible (187). Where the
                    // duration box is hidden, only the user and password are filled.
                    if (Find<TextBox>(f, "txtDuration").Visible)
                    {
                        Find<TextBox>(f, "txtDuration").Text = duration;
                        Find<TextBox>(f, "txtReason").Text = "maintenance";
                    }
                    Find<TextBox>(f, "txtUser").Text = "operator";
                    Find<TextBox>(f, "txtPassword").Text = "operator1";
                    Find<Button>(f, "btnOK").PerformClick();
                };
                WithDialog(() => new RuntimeAction(h.Grid).ShelveVisible(), sign);
                List<Alarm> a = h.Wait(x => x.Count(y => y.State == "SHELVE_UNACK") == 3);
                List<Alarm> shelved = a.Where(x => x.State == "SHELVE_UNACK").ToList();
                // The names are sorted before comparing, so the order of the alarm list does not
                // matter.
                Assert.Equal(new[] { "T1.Level", "T2.Level", "T3.Level" }, shelved.Select(x => x.TagName).OrderBy(x => x));
                Assert.All(shelved, x => Assert.Equal("operator", x.Operator));
                Assert.All(shelved, x => Assert.StartsWith("maintenance: ", x.AlarmComment));
                // The HIHI alarm shares T1.Level's tag but sits below the visible rows, so it
                // stays UNACK: shelving acts per alarm, not per tag.
                Assert.Equal("UNACK", a.Single(x => x.Type == "HIHI").State);
                // Shelved for three seconds, they come back by themselves.
                Assert.All(h.Wait(x => x.All(y => y.State == "UNACK")), x => Assert.Equal("UNACK", x.State));

                // Thirty minutes outlasts the test, so at 188 the alarms come back only because
                // UnshelveVisible released them.
                duration = "30";
                WithDialog(() => new RuntimeAction(h.Grid).ShelveVisible(), sign);
                h.Wait(x => x.Count(y => y.State == "SHELVE_UNACK") == 3);
                WithDialog(() => new RuntimeAction(h.Grid).UnshelveVisible(), sign);
                Assert.All(h.Wait(x => x.All(y => y.State == "UNACK")), x => Assert.Equal("UNACK", x.State));
            }
        }

        [Fact]
        public void Statistics_CountsTheGridsAlarmsByStateAndPriority()
        {
            using (Hosted h = new Hosted())
            {
                List<string> rows = null;
                WithDialog<AlarmStatisticsFrom>(() => new RuntimeAction(h.Grid).Statistics(), f =>
                {
                    // Each row is its first column's text and its second column's text joined by
                    // "=".
                    rows = Find<ListView>(f, "lstStatistics").Items.Cast<ListViewItem>()
                        .Select(i => i.Text + "=" + i.SubItems[1].Text).ToList();
                    // Closing ends the dialog's modal loop, so Statistics returns.
                    f.Close();
                });
                // Two UNACK and two UNACK_RTN alarms, one for each of four priorities, listed as
                // states, then priorities, then the total. Take(7) ignores any rows after Total.
                Assert.Equal(new[] { "State UNACK=2", "State UNACK_RTN=2", "Priority 100=1", "Priority 200=1",
                    "Priority 300=1", "Priority 900=1", "Total=4" }, rows.Take(7));
            }
        }

        [Fact]
        public void Sort_RefusesARepeatedColumn_ThenSorts()
        {
            using (Hosted h = new Hosted())
            {
                List<string> messages = WithDialog<RuntimeSortingForm>(() => new RuntimeAction(h.Grid).Sort(), f =>
                {
                    ComboBox first = Find<ComboBox>(f, "cmbFirstColumn");
                    ComboBox second = Find<ComboBox>(f, "cmbSecondColumn");
                    first.SelectedIndex = first.FindStringExact("Name");
                    // The first call picks Name twice, which the form refuses with the one message
                    // counted at 223. On the retry, FindStringExact("") finds no item unless the
                    // list has an empty one, and then index -1 leaves the second column
                    // unselected, so the sort is by Name alone.
                    second.SelectedIndex = second.FindStringExact(f.Tag == null ? "Name" : "");
                    f.Tag = "tried";
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Assert.Single(messages);
                // Sorted by name, the four tags come out in alphabetical order.
                Assert.Equal(new[] { "B1.TempHi", "B2.FlameFail", "T1.LevelHi", "T2.LevelLo" },
                    h.Wait(x => false, 1).Select(a => a.TagName));
            }
        }

        [Fact]
        public void Hidden_UnhidesTheChosenAlarm()
        {
            using (Hosted h = new Hosted())
            {
                // Hiding the Boilers group takes its two alarms out of view, leaving two shown and
                // two hidden.
                h.Grid.Hide.Group(@"\Plant", "Boilers");
                h.Wait(x => x.Count == 2 && h.Grid.HiddenAlarms == 2);
                List<string> listed = null;
                WithDialog<HiddenAlarmsForm>(() => new RuntimeAction(h.Grid).ShowHidden(), f =>
                {
                    ListBox list = Find<ListBox>(f, "lstHidden");
                    listed = list.Items.Cast<string>().ToList();
                    // An entry holds more than the tag name, so the entry containing B1.TempHi is
                    // the one picked.
                    list.SelectedIndex = listed.FindIndex(x => x.Contains("B1.TempHi"));
                    Find<Button>(f, "btnUnhide").PerformClick();
                    f.Close();
                });
                Assert.Equal(2, listed.Count);
                // After the unhide, three alarms show and one stays hidden, and B1.TempHi is still
                // UNACK, so hiding did not change its state.
                Assert.Equal("UNACK", h.StateOf(h.Wait(x => x.Count == 3 && h.Grid.HiddenAlarms == 1), "B1.TempHi"));
                Assert.Equal(1, h.Grid.HiddenAlarms);
            }
        }

        [Fact]
        public void EditFilter_TreeEditsGiveTheFilterItShows()
        {
            using (Hosted h = new Hosted())
            using (EditFilterForm form = new EditFilterForm { GridControl = h.Grid })
            {
                // The dialog edits this node, and its name survives the edits (281).
                form.Root = new FilterRootNode { NodeName = "Mine" };
                // Opened directly with ShowDialog, owned by the hosting form, rather than through
                // RuntimeAction.
                List<string> messages = WithDialog<EditFilterForm>(() => form.ShowDialog(h.Form), f =>
                {
                    ComboBox column = Find<ComboBox>(f, "cmbColumn");
                    ComboBox oper = Find<ComboBox>(f, "cmbOperator");
                    TextBox value = Find<TextBox>(f, "txtValue");
                    TreeView tree = Find<TreeView>(f, "tvFilter");
                    column.SelectedIndex = column.FindStringExact("Priority");
                    oper.SelectedIndex = oper.FindStringExact("<=");
                    Find<Button>(f, "btnAdd").PerformClick();
                    // "high" is not a number for Priority. OK shows the one message counted at 279
                    // and the dialog stays open, and the rest of this call goes on with the same
                    // dialog.
                    value.Text = "high";
                    Find<Button>(f, "btnOK").PerformClick();
                    value.Text = "250";
                    column.SelectedIndex = column.FindStringExact("Group");
                    oper.SelectedIndex = oper.FindStringExact("=");
                    Find<Button>(f, "btnAdd").PerformClick();
                    value.Text = "Tanks";
                    // After this click the two conditions are joined by OR, as the criteria box
                    // shows.
                    Find<Button>(f, "btnAndOr").PerformClick();
                    Assert.Equal("(Priority <= 250 OR Group = 'Tanks')", Find<TextBox>(f, "txtCriteria").Text);
                    // Removes the Group condition, the node added last, so the filter saved at 282
                    // is the Priority condition alone.
                    Find<Button>(f, "btnRemove").PerformClick();
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Assert.Single(messages);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Mine", form.Root.NodeName);
                Assert.Equal("Priority <= 250", form.Root.GetScriptForSave());
                Assert.True(form.Root.Validate());
            }
        }
    }
}
