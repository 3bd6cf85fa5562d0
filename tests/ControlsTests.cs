/*
 * Checks the main window's start-up and three of the program's own controls. The main window is
 * built on a background thread with a time limit, because an error box would block it. The group
 * layout test connects the demo gateway, builds the status tab, then reads the private group
 * fields by reflection to compare their rectangles. The grid and tab tests build the controls
 * directly and check that updating rows or headers replaces only what changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
            // Assigned on the start-up thread and read only after Join has returned.
            TabControl.TabPageCollection pages = null;
            // an error box during start-up would block, so the window is made on a thread of its own
            Thread start = new Thread(() =>
            {
                cGUI gui = new cGUI();
                // Looks one level deep, the form's controls and their direct children, for exactly
                // one cTabControl; Single throws if there are none or several.
                pages = gui.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<cTabControl>().Single().TabPages;
            });
            // A background thread that stays blocked on an error box does not keep the test
            // process alive.
            start.IsBackground = true;
            start.Start();
            // Join returns false after 30 seconds.
            Assert.True(start.Join(30000), "start-up stopped at an error box");
            // Called before the page assertions, so it runs even when one of them fails.
            cTORRILOR.Uninit();

            // Before any connection only the connect tab is shown.
            Assert.Single(pages);
            Assert.IsType<cConnectTab>(pages[0].Controls[0]);
            Assert.NotNull(cApplicationHub.m_demo_device_program_button);
        }

        [Fact]
        public void GroupsAtSideFillTheirColumnsRowByRow()
        {
            DemoGateway.ConnectDemo(TORRILOR.Gateway.cEIBDevice.eDeviceClass.GROUP_GATEWAY);
            cTORRILOR.m_gateway.SelectOutput(0);
            cFieldGraphicTab tab = new cFieldGraphicTab("Status", cApplicationHub.eMode.STATUS);
            tab.UpdateTab(true);
            // Switching the mode lays the group fields out again beside the ballasts.
            tab.GroupsHorizontalMode = true;
            // The areas are already computed, so disconnecting first leaves them to be read.
            cTORRILOR.DisconnectFromDevice();

            // 64 ballasts in 8 rows of 8: the 16 groups beside them take 8 rows of 2 columns
            List<Rectangle> areas = ((System.Collections.IEnumerable)typeof(cFieldGraphicTab).GetField("m_group_fields", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab))
                .Cast<object>().Select(f => (Rectangle)f.GetType().GetField("m_area").GetValue(f)).ToList();
            Assert.Equal(16, areas.Count);
            Assert.Equal(8, areas.Select(a => a.Y).Distinct().Count());
            // Groups 0 and 1 share a row and group 2 starts the next one under group 0, which is
            // filling row by row.
            Assert.Equal(areas[0].Y, areas[1].Y);
            Assert.Equal(areas[0].X, areas[2].X);
        }

        [Fact]
        public void SetRowsReplacesACellWhoseTypeChanges()
        {
            cDataGridView grid = new cDataGridView();
            grid.SetHeadersColumn(new cDataGridHeader[] { new cDataGridHeader("A", "A", DataGridViewContentAlignment.TopCenter), new cDataGridHeader("B", "B", DataGridViewContentAlignment.TopCenter) });
            grid.SetRows(new cDataGridRow[] { new cDataGridRow("G1", null, new List<cDataGridCell> { new cDataGridCell("1"), new cDataGridCell("2") }) });
            DataGridViewCell old_cell = grid.Rows[0].Cells[1];
            // Same row key "G1"; only the second cell changes, now asking for a
            // DataGridViewButtonCell.
            grid.SetRows(new cDataGridRow[] { new cDataGridRow("G1", null, new List<cDataGridCell> { new cDataGridCell("1"), new cDataGridCell("x", null, DataGridViewContentAlignment.TopCenter, typeof(DataGridViewButtonCell), false) }) });

            Assert.Equal(2, grid.Rows[0].Cells.Count);
            // The cell has been replaced by one of the new type, not just given a new value.
            Assert.IsType<DataGridViewButtonCell>(grid.Rows[0].Cells[1]);
            Assert.Equal("x", grid.Rows[0].Cells[1].Value);
            Assert.True(old_cell.ColumnIndex < grid.Rows[0].Cells.Count);
        }

        [Fact]
        public void UpdateTabHeadersKeepsThePages()
        {
            cTabControl tabs = new cTabControl();
            TabPage first = new TabPage("one");
            tabs.TabPages.Add(first);
            tabs.TabPages.Add(new TabPage("two"));
            first.Text = "eins";
            // Both header updates run after a page's text changed; neither may remove or reorder
            // pages.
            tabs.UpdateTabHeaders();
            tabs.UpdateTabHeader(first);

            Assert.Equal(2, tabs.TabPages.Count);
            // Same checks it is the very page object that was added, not a new one put in its
            // place.
            Assert.Same(first, tabs.TabPages[0]);
        }
    }
}
