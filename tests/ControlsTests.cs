using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Config_Tool;
using Config_Tool.Controls;
using Config_Tool.Tabs;
using TORRILOR;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        [Fact]
        public void MainWindowStartsOnTheConnectTab()
        {
            // the folders the build puts beside the exe
            Directory.CreateDirectory(cApplicationHub.CONFIG_PATH);
            Directory.CreateDirectory(cApplicationHub.LANGUAGE_PATH);
            Directory.CreateDirectory(cApplicationHub.DEVICE_PATH);
            TabControl.TabPageCollection pages = null;
            // an error box during start-up would block, so the window is made on a thread of its own
            Thread start = new Thread(() =>
            {
                cGUI gui = new cGUI();
                pages = gui.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<cTabControl>().Single().TabPages;
            });
            start.IsBackground = true;
            start.Start();
            Assert.True(start.Join(30000), "start-up stopped at an error box");
            cTORRILOR.Uninit();

            Assert.Single(pages);
            Assert.IsType<cConnectTab>(pages[0].Controls[0]);
            Assert.NotNull(cApplicationHub.m_demo_device_program_button);
        }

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
