using System.Collections.Generic;
using System.Windows.Forms;
using Config_Tool.Controls;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        [Fact]
        public void SetRowsReplacesACellWhoseTypeChanges()
        {
            cDataGridView grid = new cDataGridView();
            grid.SetHeadersColumn(new cDataGridHeader[] { new cDataGridHeader("A", "A", DataGridViewContentAlignment.TopCenter), new cDataGridHeader("B", "B", DataGridViewContentAlignment.TopCenter) });
            grid.SetRows(new cDataGridRow[] { new cDataGridRow("G1", null, new List<cDataGridCell> { new cDataGridCell("1"), new cDataGridCell("2") }) });
            grid.SetRows(new cDataGridRow[] { new cDataGridRow("G1", null, new List<cDataGridCell> { new cDataGridCell("x", null, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false), new cDataGridCell("2") }) });

            Assert.Equal(2, grid.Rows[0].Cells.Count);
            Assert.IsType<DataGridViewButtonCell>(grid.Rows[0].Cells[0]);
            Assert.Equal("x", grid.Rows[0].Cells[0].Value);
        }

        [Fact]
        public void UpdateTabHeadersKeepsThePages()
        {
            cTabControl tabs = new cTabControl();
            TabPage first = new TabPage("one");
            tabs.TabPages.Add(first);
            tabs.TabPages.Add(new TabPage("two"));
            first.Text = "eins";
            tabs.UpdateTabHeaders();
            tabs.UpdateTabHeader(first);

            Assert.Equal(2, tabs.TabPages.Count);
            Assert.Same(first, tabs.TabPages[0]);
        }
    }
}
