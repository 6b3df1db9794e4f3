// Tests of the alarm grid's filter language: filter text parsed against the grid's columns, then
// written as SQL WHERE text, OData $filter text, the live alarm provider's filter and save text.
using System;
using System.Collections.Generic;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Exception;
using ElleLix.AlarmGrid.Entity.Configuration;
using ElleLix.AlarmGrid.Entity.Filter;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Filter language.</summary>
    public class FilterLanguageTests
    {
        /// <summary>
        /// The columns the parser resolves names against; a name not listed raises
        /// InvalidColumnException (537). Each column's type decides how values are checked and
        /// written, for example Time wrapped in Convert in SQL.
        /// </summary>
        private static readonly List<Column> Columns = new List<Column>
        {
            new Column("Priority", "Priority", ColumnType.Range, true, 75, 0),
            new Column("State", "State", ColumnType.AlarmState, true, 120, 1),
            new Column("Group", "Group", ColumnType.String, true, 100, 2),
            new Column("Name", "Name", ColumnType.String, true, 250, 3),
            new Column("Provider", "Provider", ColumnType.String, true, 100, 4),
            new Column("TimeLCT", "Time", ColumnType.Time, true, 200, 5),
            new Column("AlarmDuration", "Alarm Duration", ColumnType.Duration, true, 140, 6),
        };

        private static FilterRootNode Parse(string text)
        {
            // Parses the text into a root node named "Test" over these columns.
            return FilterNodeFactory.CreateInstance().GetFilterNode("Test", text, Columns);
        }

        /// <summary>
        /// Each row gives the input, then its SQL, OData, provider filter and save text; a null
        /// OData value is not checked. Group is bracketed in SQL, Name becomes TagName, * becomes
        /// %, and != stays in the save text but becomes &lt;&gt; in the filter.
        /// </summary>
        [Theory]
        [InlineData("Group = 'Area1'", "[Group] = 'Area1'", "Source_Area eq 'Area1'", "Group = 'Area1'", "Group = 'Area1'")]
        [InlineData("Priority >= 100", "Priority >= '100'", "Priority ge 100", "Priority >= 100", "Priority >= 100")]
        [InlineData("TimeLCT > '2024-05-01 10:00:00'", "Convert(varchar(19), TimeLCT, 120) > '2024-05-01 10:00:00'", null, "TimeLCT > '2024-05-01 10:00:00'", "TimeLCT > '2024-05-01 10:00:00'")]
        [InlineData("Name Like 'Pump%'", "TagName Like 'Pump%'", "startswith(Source_ProcessVariable,'Pump')", "Name Like 'Pump%'", "Name Like 'Pump%'")]
        [InlineData("Name not like '*Temp*'", "TagName Not Like '%Temp%'", "not (contains(Source_ProcessVariable,'Temp'))", "Name Not Like '*Temp*'", "Name Not Like '*Temp*'")]
        [InlineData("Provider is null", "Provider Is Null", "Provider_System eq null", "Provider Is Null", "Provider Is Null")]
        [InlineData("(Group = 'A' or Group = 'B') and Name != 'X'",
            "(([Group] = 'A' OR [Group] = 'B') AND TagName <> 'X')",
            "((Source_Area eq 'A' or Source_Area eq 'B') and Source_ProcessVariable ne 'X')",
            "((Group = 'A' OR Group = 'B') AND Name <> 'X')",
            "((Group = 'A' OR Group = 'B') AND Name != 'X')")]
        public void Parse_WritesSqlODataProviderFilterAndSaveText(string text, string sql, string odata, string filter, string save)
        {
            FilterRootNode root = Parse(text);

            Assert.Equal(sql, root.GetSQLScript());
            if (odata != null)
                Assert.Equal(odata, root.GetODATAScriptForSave());
            Assert.Equal(filter, root.GetScriptForFilter());
            Assert.Equal(save, root.GetScriptForSave());
            // Parsing the save text again must give the same SQL, so saved filters load back
            // unchanged.
            Assert.Equal(sql, Parse(root.GetScriptForSave()).GetSQLScript());
        }

        [Fact]
        public void Parse_StateGroupNameExpandsToItsStates()
        {
            // A state group name expands to its states in SQL, filter and OData text, while the
            // save text keeps the group name (508).
            FilterRootNode root = Parse("State = 'All UNACK Records'");

            Assert.Equal("(State = 'UNACK_ALM' or State = 'UNACK' or State = 'UNACK_RTN')", root.GetSQLScript());
            Assert.Equal("(State = 'UNACK_ALM' or State = 'UNACK' or State = 'UNACK_RTN')", root.GetScriptForFilter());
            Assert.Equal("(Alarm_State eq 'UNACK_ALM' or Alarm_State eq 'UNACK' or Alarm_State eq 'UNACK_RTN')", root.GetODATAScriptForSave());
            Assert.Equal("State = 'All UNACK Records'", root.GetScriptForSave());

            FilterRootNode alarms = Parse("State = 'All ALM Records'");
            Assert.Equal("(State = 'ACK_ALM' or State = 'UNACK_ALM')", alarms.GetSQLScript());
            Assert.Equal("(State = 'ACK_ALM' or State = 'UNACK_ALM')", alarms.GetScriptForFilter());
        }

        [Fact]
        public void Parse_ValueMayHoldATilde()
        {
            FilterRootNode root = Parse("Name = 'a~b' AND Group = 'G'");

            // A tilde inside a quoted value is kept as part of the value.
            Assert.Equal("(TagName = 'a~b' AND [Group] = 'G')", root.GetSQLScript());
        }

        [Theory]
        [InlineData("Priority = 500", true)]
        [InlineData("Priority = 1000", false)]
        [InlineData("AlarmDuration > '000 01:30:00 000'", true)]
        [InlineData("AlarmDuration > '90 minutes'", false)]
        [InlineData("TimeLCT < '2024-05-01 10:00:00'", true)]
        [InlineData("TimeLCT < 'yesterday'", false)]
        public void Validate_ChecksTheValueAgainstItsColumn(string text, bool valid)
        {
            Assert.Equal(valid, Parse(text).Validate());
        }

        [Theory]
        [InlineData("Pressure = 5", typeof(InvalidColumnException))]
        [InlineData("Priority AND Name = 'x'", typeof(InvalidOperatorException))]
        [InlineData("Name =", typeof(ParseShortLeafNodeException))]
        [InlineData("Name = 'x' AND Group = 'G' OR Priority = 1", typeof(AndOrNotMatchException))]
        [InlineData("Name = 'abc", typeof(LexicalWrongStringExceptions))]
        [InlineData("[Group] = 'G'", typeof(LexicalInvalidCharExceptions))]
        public void Parse_FaultRaisesItsException(string text, Type exception)
        {
            Assert.Throws(exception, () => Parse(text));
        }

        [Fact]
        public void BuildFilterNode_AndWithOneConditionRaises()
        {
            // A hand-built AND node with one child condition; building it needs two.
            ParseNode and = new ParseNode("", "AND", "");
            and.ChildNodes.Add(new ParseNode("Name", "=", "'x'"));

            Assert.Throws<ParseShortAndOrNodeException>(() => and.BuildFilterNode(Columns));
        }

        [Fact]
        public void Validate_RootWithTwoTopNodesRaises()
        {
            FilterRootNode root = Parse("Name = 'x'");
            // A second top node makes the root invalid, and Validate throws rather than returning
            // false.
            root.Nodes.Add(new FilterCompareNode(Columns[0]));

            Assert.Throws<InvalidFilterNodeChildCountException>(() => root.Validate());
        }
    }
}
