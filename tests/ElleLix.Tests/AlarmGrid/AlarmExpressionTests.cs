// The alarm grid fed by its host's expressions, hosted as the example hosts it: the operator
// expressions name the operator of an ack, a relative reference in the query takes the value of
// its expression, the current value and quality columns show the values of the alarms' tags, and the
// host's language (IAlarmClientConsumer and its translation file) translates alarm comments and headers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Grid.GridManager;
using ElleLix.AlarmGrid.UI.Grid.Properties;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Visualization.Hosting;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using Alarm = ElleLix.AlarmGrid.Entity.Alarm.Alarm;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Expressions, references, current values and language of the hosted grid.</summary>
    public class AlarmExpressionTests
    {
        /// <summary>
        /// Bundles the form, the grid and its site so that one using block tears them all down; the
        /// site is kept so that a test can set expression values on the same site the grid was
        /// initialized with.
        /// </summary>
        private sealed class Hosted : IDisposable
        {
            public readonly Form Form = new Form();
            public readonly AlarmClient Grid = new AlarmClient();
            /// <summary>
            /// The false flag gives the run-time site, where the editor save in Host passes true.
            /// </summary>
            public readonly GraphicSite Site = new GraphicSite(false, "Tests.AlarmGrid");

            /// <summary>
            /// The grid is shut down while its form still exists, and is disposed before the form
            /// that holds it.
            /// </summary>
            public void Dispose()
            {
                ((IRuntimeEvents)Grid).OnShutDown();
                Grid.Dispose();
                Form.Dispose();
            }
        }

        /// <summary>
        /// Saves the query in an editor-mode grid, then initializes, loads, docks, shows and starts
        /// a second grid from those bytes. The caller owns the returned Hosted and must dispose it.
        /// </summary>
        private static Hosted Host(string query)
        {
            // Moves the grid's user query file into a temporary folder, away from the real
            // profile.
            Environment.SetEnvironmentVariable("localappdata", Path.Combine(Path.GetTempPath(), "ellelix-tests-localappdata"));
            byte[] saved;
            using (AlarmClient design = new AlarmClient())
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                ((IWellKnownClientControl)design).Initialize(new GraphicSite(true, "Tests.AlarmGrid"));
                design.ClientMode = (int)AlarmControlType.CurrentAlarms;
                design.AlarmQuery = query;
                ((IWellKnownClientControl)design).Save(new BinaryWriterAdapter(writer));
                // Without the flush, bytes still buffered in the writer would be missing from the
                // array.
                writer.Flush();
                saved = stream.ToArray();
            }
            // The order is Initialize before Load, and the form is shown before OnStartup and
            // OnShow, as in the viewer.
            Hosted hosted = new Hosted();
            ((IWellKnownClientControl)hosted.Grid).Initialize(hosted.Site);
            ((IWellKnownClientControl)hosted.Grid).Load(new BinaryReaderAdapter(new BinaryReader(new MemoryStream(saved))));
            hosted.Grid.Dock = DockStyle.Fill;
            hosted.Form.Controls.Add(hosted.Grid);
            hosted.Form.Show();
            ((IRuntimeEvents)hosted.Grid).OnStartup();
            ((IRuntimeEvents)hosted.Grid).OnShow();
            return hosted;
        }

        /// <summary>
        /// Polls the condition every 50 ms while pumping the message loop, and gives up after the
        /// given number of seconds. The condition is evaluated once more at the end, so a condition
        /// met at the deadline still counts. With a condition that is never true, this is just a
        /// pump that waits the full time.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        private static string[] Tags(AlarmClient grid)
        {
            // A null alarm list is read as no alarms.
            return (grid.GetAllAlarms() ?? new System.Collections.Generic.List<Alarm>()).Select(a => a.TagName).ToArray();
        }

        private static string Cell(AlarmClient grid, string tag, string column)
        {
            // First throws if the grid holds no UltraGrid.
            UltraGrid ultraGrid = grid.Controls.OfType<UltraGrid>().First();
            foreach (UltraGridRow row in ultraGrid.Rows)
            {
                // Returns the first row whose Name cell equals the tag, or null if there is none.
                // Convert.ToString turns a null cell into an empty string, so null here means no
                // such row.
                if ((string)row.Cells["Name"].Value == tag)
                {
                    return Convert.ToString(row.Cells[column].Value);
                }
            }
            return null;
        }

        [Fact]
        public void ReferenceInQuery_ResolvesToTheExpressionValue()
        {
            using (Hosted hosted = Host(@"\Galaxy!<Me.Area>"))
            {
                // Setting the expression re-resolves the query, so each new value swaps the rows
                // for the alarms of that area.
                hosted.Site.Expressions.SetValue("Me.Area", "Area1");
                Assert.True(WaitFor(() => Tags(hosted.Grid).SequenceEqual(new[] { "Pump1.Flow.Lo" })), string.Join(",", Tags(hosted.Grid)));
                hosted.Site.Expressions.SetValue("Me.Area", "Area2");
                Assert.True(WaitFor(() => Tags(hosted.Grid).SequenceEqual(new[] { "Mixer1.Speed.Hi" })), string.Join(",", Tags(hosted.Grid)));
            }
        }

        [Fact]
        public void RelativeReferences_EveryOneIsResolved_TheTextAroundKeepsItsCase()
        {
            List<ExpressionData> data = new List<ExpressionData>();
            foreach (string name in new[] { "Me.Tag", "MyArea.Name" })
            {
                IExpression expression = new ExpressionService().CreateExpression();
                expression.ExpressionString = name;
                // Value is built from data.Count before the Add, so Me.Tag gets V0 and MyArea.Name
                // gets V1, while the ids are 1 and 2.
                data.Add(new ExpressionData(expression, data.Count + 1) { Value = "V" + data.Count });
            }

            // Both references are replaced, each by the value of its own entry, and the quotes and
            // the text around them stay as written.
            Assert.Equal("Name = 'V0' OR Group = 'V1'", ReferenceManager.ResolveRelativeReferences("Name = '<Me.Tag>' OR Group = '<MyArea.Name>'", data));
            // Only the reference inside the token is replaced, so Pump_<Me.Tag> becomes Pump_V0.
            Assert.Equal("Pump_V0", ReferenceManager.ReplaceSingleRefString("Pump_<Me.Tag>", data[0]));

            // A value stays one literal of the query.
            data[0].Value = "Operator's $0 tank";
            // The apostrophe is doubled, and the $0 stays literal instead of acting as a
            // substitution group.
            Assert.Equal("Name = 'Operator''s $0 tank'", ReferenceManager.ResolveRelativeReferences("Name = '<Me.Tag>'", data));
        }

        [Fact]
        public void ReferenceWithoutValue_LeavesTheQueryUnresolved()
        {
            using (Hosted hosted = Host(@"\Galaxy!<Me.Unknown>"))
            {
                hosted.Site.Expressions.SetValue("Me.Unknown", "");
                // No condition is waited for, so this only pumps messages for 3 seconds to give
                // the grid time to react to the empty value.
                WaitFor(() => false, 3);
                Assert.Empty(Tags(hosted.Grid));
                // With no value, the property still holds the reference text unchanged.
                Assert.Equal(@"\Galaxy!<Me.Unknown>", hosted.Grid.AlarmQuery);
            }
        }

        [Fact]
        public void CurrentValueColumns_ShowTheTagExpressionValueAndQuality()
        {
            using (Hosted hosted = Host(@"\Galaxy!Area1"))
            {
                // Area1 holds one alarm in the sample, on Pump1.Flow.Lo.
                Assert.True(WaitFor(() => Tags(hosted.Grid).Length == 1));
                // The value is set on the alarm's tag, Pump1.Flow, and appears in the row of its
                // alarm, Pump1.Flow.Lo.
                hosted.Site.Expressions.SetValue("Pump1.Flow", 4.25);
                Assert.True(WaitFor(() => Cell(hosted.Grid, "Pump1.Flow.Lo", "CurrentValue") == "4.25"), Cell(hosted.Grid, "Pump1.Flow.Lo", "CurrentValue"));
                // A value set without a quality shows as Good.
                Assert.Equal("Good", Cell(hosted.Grid, "Pump1.Flow.Lo", "Quality"));
                hosted.Site.Expressions.SetValue("Pump1.Flow", 3.5, DataQuality.Bad);
                Assert.True(WaitFor(() => Cell(hosted.Grid, "Pump1.Flow.Lo", "Quality") == "Bad"), Cell(hosted.Grid, "Pump1.Flow.Lo", "Quality"));
            }
        }

        /// <summary>
        /// Only locale 1031 gets the translation file; every other locale gets an empty path.
        /// </summary>
        private sealed class Language : ElleLix.AlarmGrid.IAlarmClientConsumer
        {
            public uint Current = 1033;
            public string File;

            public uint GetDefaultLanguageID()
            {
                return 1033;
            }

            public uint GetCurrentLanguageID()
            {
                return Current;
            }

            public string GetAlarmTranslationFilePath(int localeId)
            {
                return localeId == 1031 ? File : "";
            }
        }

        [Fact]
        public void LanguageChange_TranslatesAlarmCommentsFromTheHostFile()
        {
            Language language = new Language { File = Path.GetTempFileName() };
            // Each Text entry is keyed by tag name, and holds the default text in its attribute
            // and the translation as its content.
            System.IO.File.WriteAllText(language.File, "<AlarmTranslations LocaleID=\"1031\">\n"
                + "  <Text Id=\"Pump1.Flow.Lo\" Default=\"Pump 1 flow low\">Pumpe 1 Durchfluss niedrig</Text>\n</AlarmTranslations>\n");
            // The try is the body of the using, so the finally block runs before the grid is
            // disposed.
            using (Hosted hosted = Host(@"\Galaxy!Area1"))
            try
            {
                hosted.Grid.Consumer = language;
                Assert.True(WaitFor(() => Cell(hosted.Grid, "Pump1.Flow.Lo", "AlarmComment") == "Pump 1 flow low"));
                language.Current = 1031;
                // The consumer is assigned again so that the grid picks up the changed Current
                // value.
                hosted.Grid.Consumer = language;
                Assert.True(WaitFor(() => Cell(hosted.Grid, "Pump1.Flow.Lo", "AlarmComment") == "Pumpe 1 Durchfluss niedrig"), Cell(hosted.Grid, "Pump1.Flow.Lo", "AlarmComment"));

                // The host translates the grid's localizable strings (the headers) and gives them back.
                System.Collections.Generic.Dictionary<int, string> content;
                ((IWellKnownClientControl)hosted.Grid).GetLocalizedContent(out content);
                ((IWellKnownClientControl)hosted.Grid).SetLocalizedContent(
                    content.ToDictionary(c => c.Key, c => c.Value == "Alarm Comment" ? "Alarmkommentar" : c.Value));
                // Only the "Alarm Comment" entry is changed in the returned map, and its header in
                // band 0 shows the new caption.
                Assert.Equal("Alarmkommentar", hosted.Grid.Controls.OfType<UltraGrid>().First().DisplayLayout.Bands[0].Columns["AlarmComment"].Header.Caption);
            }
            finally
            {
                // The grid's localization is process-wide: later grids run in the default language again.
                language.Current = 1033;
                System.IO.File.Delete(language.File);
            }
        }

        [Fact]
        public void OperatorExpressions_NameTheOperatorOfAnAck()
        {
            using (Hosted hosted = Host(@"\Galaxy!Area2"))
            {
                // Three expressions are set; the assertion below expects the ack to record the
                // value of $Operator, not the name or the domain.
                hosted.Site.Expressions.SetValue("$Operator", "jsmith");
                hosted.Site.Expressions.SetValue("$OperatorName", "John Smith");
                hosted.Site.Expressions.SetValue("$OperatorDomain", "PLANT");
                Assert.True(WaitFor(() => Tags(hosted.Grid).Length == 1));
                // Acknowledges every row with the given comment.
                hosted.Grid.Ack.All("seen");
                // Single throws if the area holds more than one alarm.
                Assert.True(WaitFor(() => hosted.Grid.GetAllAlarms().Single().Operator == "jsmith"), hosted.Grid.GetAllAlarms().Single().Operator);
            }
        }
    }
}
