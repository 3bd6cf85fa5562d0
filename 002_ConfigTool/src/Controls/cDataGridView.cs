/*
 * Wraps a WinForms DataGridView so that callers describe columns and rows as plain header, row and
 * cell objects, and the grid builds or updates its own columns and cells from them.
 * cDataGridHeader feeds SetHeadersColumn, which turns each header into a button column. Each
 * cDataGridRow holds an array of cDataGridCell, and each cell names the cell type to create and
 * carries a value, tag, tooltip, alignment and optional colour or item list. SetRows is the bulk
 * entry point: it trims surplus rows, rewrites existing rows through ModifyRow and appends the
 * rest through AddRow, so a caller can pass the full current state each time. Cells are matched to
 * columns by their position in the array.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace Config_Tool.Controls {
	/// <summary>
	/// Describes one column: m_name becomes the column name, m_tag its Tag and m_string_replace its
	/// tooltip, while the widths are applied only when set.
	/// </summary>
	public class cDataGridHeader {
		public object m_tag = null;
		public string m_name = "";
		public string m_string_replace = "";
		public DataGridViewContentAlignment m_header_alignment = DataGridViewContentAlignment.TopLeft;
		/// <summary>
		/// Applied as MinimumWidth only when above zero; the default -1 leaves the grid's own
		/// minimum in place.
		/// </summary>
		public int m_min_width = -1;
		/// <summary>
		/// Chooses the sizing of a newly added column: above zero gives Fill mode with this
		/// starting width, zero gives Fill alone, and the default -1 gives AllCells.
		/// </summary>
		public int m_start_width = -1;
		/// <summary>
		/// Private, so a header can only be made with at least a name, a tag and an alignment.
		/// </summary>
		private cDataGridHeader() {
		}
		public cDataGridHeader(string name, object tag, DataGridViewContentAlignment header_alignment) {
			this.m_name = name;
			this.m_tag = tag;
			this.m_header_alignment = header_alignment;
		}
		public cDataGridHeader(string name, object tag, DataGridViewContentAlignment header_alignment, int min_width, int start_width) {
			this.m_name = name;
			this.m_tag = tag;
			this.m_header_alignment = header_alignment;
			this.m_min_width = min_width;
			this.m_start_width = start_width;
		}
		public cDataGridHeader(string name, object tag, string string_replace, DataGridViewContentAlignment header_alignment) {
			this.m_name = name;
			this.m_tag = tag;
			this.m_string_replace = string_replace;
			this.m_header_alignment = header_alignment;
		}
		public cDataGridHeader(string name, object tag, string string_replace, DataGridViewContentAlignment header_alignment, int min_width, int start_width) {
			this.m_name = name;
			this.m_tag = tag;
			this.m_string_replace = string_replace;
			this.m_header_alignment = header_alignment;
			this.m_min_width = min_width;
			this.m_start_width = start_width;
		}
	}
	/// <summary>
	/// One row's content: the header value, tag, tooltip and alignment go to the row header cell,
	/// and m_cells supplies the cells in column order.
	/// </summary>
	public class cDataGridRow {
		public object m_header_value;
		public object m_header_tag;
		public string m_string_replace = "";
		/// <summary>
		/// An array taken from the caller's list at construction, so later adds or removals in that
		/// list do not reach the row; a null list throws in the constructors.
		/// </summary>
		public cDataGridCell[] m_cells;
		/// <summary>
		/// No constructor sets this, so it stays TopLeft unless the field is assigned directly.
		/// </summary>
		public DataGridViewContentAlignment m_header_alignment = DataGridViewContentAlignment.TopLeft;
		private cDataGridRow() {
		}
		public cDataGridRow(object header_value, object header_tag, List<cDataGridCell> cells) {
			this.m_header_value = header_value;
			this.m_header_tag = header_tag;
			this.m_cells = cells.ToArray();
		}
		public cDataGridRow(object header_value, object header_tag, string string_replace, List<cDataGridCell> cells) {
			this.m_header_value = header_value;
			this.m_header_tag = header_tag;
			this.m_string_replace = string_replace;
			this.m_cells = cells.ToArray();
		}
	}
	/// <summary>
	/// Describes one cell; AddRow and ModifyRow create a button cell, a combo box cell, or a text
	/// box cell for any other m_cell_type.
	/// </summary>
	public class cDataGridCell {
		public object m_value;
		public object m_tag;
		public string m_string_replace = "";
		public DataGridViewContentAlignment m_alignement = DataGridViewContentAlignment.TopLeft;
		/// <summary>
		/// Compared by exact type, so a subclass of a known cell type is built as a text box cell.
		/// </summary>
		public System.Type m_cell_type = typeof(System.Windows.Forms.DataGridViewTextBoxCell);
		/// <summary>
		/// Cells are read-only unless a constructor that takes read_only says otherwise.
		/// </summary>
		public bool m_read_only = true;
		/// <summary>
		/// Extra input that depends on the cell type: a List&lt;object&gt; supplies a combo box's
		/// items, led by an optional Color, and a Color sets a text box cell's back colour. Button
		/// cells ignore it.
		/// </summary>
		public object m_data;
		private cDataGridCell() {
		}
		public cDataGridCell(object value) {
			this.m_value = value;
		}
		public cDataGridCell(object value, object tag) {
			this.m_value = value;
			this.m_tag = tag;
		}
		public cDataGridCell(object value, object tag, DataGridViewContentAlignment alignment) {
			this.m_value = value;
			this.m_tag = tag;
			this.m_alignement = alignment;
		}
		public cDataGridCell(object value, object tag, DataGridViewContentAlignment alignment, System.Type cell_type, bool read_only) {
			this.m_value = value;
			this.m_tag = tag;
			this.m_alignement = alignment;
			this.m_cell_type = cell_type;
			this.m_read_only = read_only;
		}
		public cDataGridCell(object value, object tag, DataGridViewContentAlignment alignment, System.Type cell_type, bool read_only, object data) {
			this.m_value = value;
			this.m_tag = tag;
			this.m_alignement = alignment;
			this.m_cell_type = cell_type;
			this.m_read_only = read_only;
			this.m_data = data;
		}
		public cDataGridCell(object value, object tag, string string_replace, DataGridViewContentAlignment alignment) {
			this.m_value = value;
			this.m_tag = tag;
			this.m_alignement = alignment;
			this.m_string_replace = string_replace;
		}
	}
	public class cDataGridView : DataGridView {
		/// <summary>
		/// Gives every instance one fixed setup: columns fill the width and rows size to their
		/// cells. The user cannot add, delete or resize rows or reorder columns, the grid as a
		/// whole is read-only, and only one selection is allowed.
		/// </summary>
		public cDataGridView() {
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToOrderColumns = false;
			AllowUserToResizeRows = false;
			ReadOnly = true;
			MultiSelect = false;
			SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			ShowEditingIcon = false;
			ShowCellToolTips = false;
			// Starts empty, so the first SetHeadersColumn and SetRows calls build everything from
			// nothing.
			ClearRows();
			ClearColumns();
		}
		/// <summary>
		/// Makes the grid have exactly header.Length columns, reusing existing ones by position; a
		/// null array leaves the grid unchanged. Example: 5 columns and 3 headers remove the last
		/// two and update the first three, while 2 columns and 3 headers update two and add one.
		/// </summary>
		public void SetHeadersColumn(cDataGridHeader[] header) {
			if(header != null) {
				while(Columns.Count > header.Length && Columns.Count > 0) {
					Columns.RemoveAt(Columns.Count - 1);
				}
				int existing_columns = Columns.Count;
				for(int i = 0; i < header.Length; i++) {
					if(i < Columns.Count) {
						try {
							// The as cast gives null for a column that is not a button column; the
							// resulting exception is caught, so that column keeps its old name,
							// tag, tooltip and width.
							DataGridViewButtonColumn col = Columns[i] as DataGridViewButtonColumn;
							col.Name = header[i].m_name;
							col.Tag = header[i].m_tag;
							col.ToolTipText = header[i].m_string_replace;
							col.HeaderCell.Style.Alignment = header[i].m_header_alignment;
							if(header[i].m_min_width > 0) {
								col.MinimumWidth = header[i].m_min_width;
							}
						} catch { }
					} else {
						// New columns are always button columns, so columns made here pass the
						// cast above when they are reused later.
						DataGridViewButtonColumn col = new DataGridViewButtonColumn();
						col.Name = header[i].m_name;
						col.Tag = header[i].m_tag;
						col.ToolTipText = header[i].m_string_replace;
						col.HeaderCell.Style.Alignment = header[i].m_header_alignment;
						if(header[i].m_min_width > 0) {
							col.MinimumWidth = header[i].m_min_width;
						}
						// A failed Add is swallowed; the width loop below stops at Columns.Count,
						// so it does not index past the columns that really exist.
						try {
							Columns.Add(col);
						} catch { }
					}
				}
				// Only columns added by this call get a sizing mode, so reused columns keep the
				// mode and width they already had.
				for(int i = existing_columns; i < header.Length && i < Columns.Count; i++) {
					if(header[i].m_start_width > 0) {
						Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
						Columns[i].Width = header[i].m_start_width;
					} else if(header[i].m_start_width == 0) {
						Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
					} else {
						Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
					}
				}
			}
		}
		/// <summary>
		/// List form of the array overload; a null list does nothing.
		/// </summary>
		public void SetHeadersColumn(List<cDataGridHeader> header) {
			if(header != null) {
				SetHeadersColumn(header.ToArray());
			}
		}
		public void ClearRows() {
			Rows.Clear();
		}
		public void ClearColumns() {
			Columns.Clear();
		}
		/// <summary>
		/// Builds a new grid row from the description and appends it; a null row or a null cell
		/// array adds nothing. SetRows passes false for each row and raises the refresh once after
		/// all additions.
		/// </summary>
		public void AddRow(cDataGridRow row, bool update_bug_workaround) {
			if(row != null) {
				if(row.m_cells != null) {
					DataGridViewRow r = new DataGridViewRow();
					r.HeaderCell.Value = row.m_header_value;
					r.HeaderCell.Tag = row.m_header_tag;
					r.HeaderCell.ToolTipText = row.m_string_replace;
					r.HeaderCell.Style.Alignment = row.m_header_alignment;
					for(int i = 0; i < row.m_cells.Length; i++) {
						// A null entry adds an empty cell, so every later cell keeps its column,
						// as in ModifyRow.
						if(row.m_cells[i] == null) {
							r.Cells.Add(new DataGridViewTextBoxCell());
						} else {
							DataGridViewCell c = null;
							if(row.m_cells[i].m_cell_type == typeof(DataGridViewButtonCell)) {
								c = new DataGridViewButtonCell();
								c.Value = row.m_cells[i].m_value;
								c.Style.Alignment = row.m_cells[i].m_alignement;
								// Button cells are reset to the control's default back colour
								// rather than taking one from m_data.
								c.Style.BackColor = DefaultBackColor;
								c.Tag = row.m_cells[i].m_tag;
							} else if(row.m_cells[i].m_cell_type == typeof(DataGridViewComboBoxCell)) {
								DataGridViewComboBoxCell box = new DataGridViewComboBoxCell();
								// A colour as the first item of the list becomes the drop-down's
								// back colour and is skipped; the caller's list stays as it is.
								// Example: [Red, "A", "B"] gives a red box with items A and B.
								if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(List<object>) && (row.m_cells[i].m_data as List<object>).Count > 0) {
									int first_item = 0;
									if((row.m_cells[i].m_data as List<object>)[0].GetType() == typeof(System.Drawing.Color)) {
										box.Style.BackColor = (System.Drawing.Color)((row.m_cells[i].m_data as List<object>)[0]);
										first_item = 1;
									}
									box.Items.AddRange((row.m_cells[i].m_data as List<object>).GetRange(first_item, (row.m_cells[i].m_data as List<object>).Count - first_item).ToArray());
								}
								// The value is applied only if it equals one of the items,
								// otherwise the box stays empty; for example, items A and B with
								// value C show nothing.
								if(box.Items.Contains(row.m_cells[i].m_value)) {
									box.Value = row.m_cells[i].m_value;
								}
								c = box;
								c.Style.Alignment = row.m_cells[i].m_alignement;
								c.Tag = row.m_cells[i].m_tag;
							} else {
								c = new DataGridViewTextBoxCell();
								c.Value = row.m_cells[i].m_value;
								c.Style.Alignment = row.m_cells[i].m_alignement;
								c.Tag = row.m_cells[i].m_tag;
								// A Color in m_data tints a text box cell; any other m_data is
								// ignored.
								if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(System.Drawing.Color)) {
									c.Style.BackColor = (System.Drawing.Color)row.m_cells[i].m_data;
								}
							}
							r.Cells.Add(c);
							c.ReadOnly = row.m_cells[i].m_read_only;
							c.ToolTipText = row.m_cells[i].m_string_replace;
						}
					}
					// Rows stay at least 20 pixels high, even where auto-sizing would make them
					// smaller.
					r.MinimumHeight = 20;
					// An Add that throws is swallowed, so the row is simply missing from the grid.
					try {
						Rows.Add(r);
					} catch { }
					// Runs the grid's handling of an AutoSizeRowsMode change without changing the
					// mode, so the row heights are worked out again after the add.
					if(update_bug_workaround) {
						OnAutoSizeRowsModeChanged(new DataGridViewAutoSizeModeEventArgs(false));
					}
				}
			}
		}
		/// <summary>
		/// Rewrites an existing grid row r to match the description, keeping each cell object whose
		/// type already matches and replacing the others; a null r, row or cell array changes
		/// nothing.
		/// </summary>
		public void ModifyRow(DataGridViewRow r, cDataGridRow row, bool update_bug_workaround) {
			if(row != null & r != null) {
				if(row.m_cells != null) {
					r.HeaderCell.Value = row.m_header_value;
					r.HeaderCell.Tag = row.m_header_tag;
					r.HeaderCell.ToolTipText = row.m_string_replace;
					r.HeaderCell.Style.Alignment = row.m_header_alignment;
					// Surplus cells are removed from the end first; for example, 4 cells and a
					// 2-entry array leave cells 0 and 1 to be updated.
					while(r.Cells.Count > row.m_cells.Length && r.Cells.Count > 0) {
						r.Cells.RemoveAt(r.Cells.Count - 1);
					}
					for(int i = 0; i < row.m_cells.Length; i++) {
						if(i < r.Cells.Count) {
							// A null entry at an existing position leaves that cell as it is.
							if(row.m_cells[i] != null) {
								// An exact type match decides between updating the cell in place
								// and building a replacement the same way AddRow does.
								if(row.m_cells[i].m_cell_type == r.Cells[i].GetType()) {
									DataGridViewCell cell = r.Cells[i];
									if(row.m_cells[i].m_cell_type == typeof(DataGridViewButtonCell)) {
										cell.Value = row.m_cells[i].m_value;
										cell.Style.Alignment = row.m_cells[i].m_alignement;
										cell.Style.BackColor = DefaultBackColor;
										cell.Tag = row.m_cells[i].m_tag;
									} else if(row.m_cells[i].m_cell_type == typeof(DataGridViewComboBoxCell)) {
										// Errors while refilling the box are swallowed, but the
										// ReadOnly and tooltip settings below are still applied.
										try {
											DataGridViewComboBoxCell box = cell as DataGridViewComboBoxCell;
											// The value is cleared before the items, so the cell
											// does not keep a value that is no longer in its list.
											box.Value = null;
											box.Items.Clear();
											if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(List<object>) && (row.m_cells[i].m_data as List<object>).Count > 0) {
												// Same colour rule as in AddRow: the leading colour
												// is skipped, and the caller's list stays as it is.
												int first_item = 0;
												if((row.m_cells[i].m_data as List<object>)[0].GetType() == typeof(System.Drawing.Color)) {
													box.Style.BackColor = (System.Drawing.Color)((row.m_cells[i].m_data as List<object>)[0]);
													first_item = 1;
												}
												box.Items.AddRange((row.m_cells[i].m_data as List<object>).GetRange(first_item, (row.m_cells[i].m_data as List<object>).Count - first_item).ToArray());
											}
											if(box.Items.Contains(row.m_cells[i].m_value)) {
												box.Value = row.m_cells[i].m_value;
											}
											cell.Style.Alignment = row.m_cells[i].m_alignement;
											cell.Tag = row.m_cells[i].m_tag;
										} catch { }
									} else {
										// Unlike the button path, a text cell's back colour is
										// only ever set, never reset: if m_data is not a Color,
										// the colour from an earlier call stays.
										cell.Value = row.m_cells[i].m_value;
										cell.Style.Alignment = row.m_cells[i].m_alignement;
										cell.Tag = row.m_cells[i].m_tag;
										if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(System.Drawing.Color)) {
											cell.Style.BackColor = (System.Drawing.Color)row.m_cells[i].m_data;
										}
									}
									cell.ReadOnly = row.m_cells[i].m_read_only;
									cell.ToolTipText = row.m_cells[i].m_string_replace;
								} else {
									DataGridViewCell c = null;
									if(row.m_cells[i].m_cell_type == typeof(DataGridViewButtonCell)) {
										c = new DataGridViewButtonCell();
										c.Value = row.m_cells[i].m_value;
										c.Style.Alignment = row.m_cells[i].m_alignement;
										c.Style.BackColor = DefaultBackColor;
										c.Tag = row.m_cells[i].m_tag;
									} else if(row.m_cells[i].m_cell_type == typeof(DataGridViewComboBoxCell)) {
										DataGridViewComboBoxCell box = new DataGridViewComboBoxCell();
										box.Value = null;
										box.Items.Clear();
										if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(List<object>) && (row.m_cells[i].m_data as List<object>).Count > 0) {
											int first_item = 0;
											if((row.m_cells[i].m_data as List<object>)[0].GetType() == typeof(System.Drawing.Color)) {
												box.Style.BackColor = (System.Drawing.Color)((row.m_cells[i].m_data as List<object>)[0]);
												first_item = 1;
											}
											box.Items.AddRange((row.m_cells[i].m_data as List<object>).GetRange(first_item, (row.m_cells[i].m_data as List<object>).Count - first_item).ToArray());
										}
										if(box.Items.Contains(row.m_cells[i].m_value)) {
											box.Value = row.m_cells[i].m_value;
										}
										c = box;
										c.Style.Alignment = row.m_cells[i].m_alignement;
										c.Tag = row.m_cells[i].m_tag;
									} else {
										c = new DataGridViewTextBoxCell();
										c.Value = row.m_cells[i].m_value;
										c.Style.Alignment = row.m_cells[i].m_alignement;
										c.Tag = row.m_cells[i].m_tag;
										if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(System.Drawing.Color)) {
											c.Style.BackColor = (System.Drawing.Color)row.m_cells[i].m_data;
										}
									}
									// The old cell is removed before the new one is inserted at its index, so
									// the old cell keeps a column index inside the row (Mono's setter inserts).
									r.Cells.RemoveAt(i);
									r.Cells.Insert(i, c);
									// Repaints the replaced cell's area at once.
									InvalidateCell(c);
									c.ReadOnly = row.m_cells[i].m_read_only;
									c.ToolTipText = row.m_cells[i].m_string_replace;
								}
							}
						} else {
							// Positions past the current cell count are appended; a null entry
							// here adds an empty cell, so the following cells keep their column.
							if(row.m_cells[i] == null) {
								r.Cells.Add(new DataGridViewTextBoxCell());
							} else {
								DataGridViewCell c = null;
								if(row.m_cells[i].m_cell_type == typeof(DataGridViewButtonCell)) {
									c = new DataGridViewButtonCell();
									c.Value = row.m_cells[i].m_value;
									c.Style.Alignment = row.m_cells[i].m_alignement;
									c.Style.BackColor = DefaultBackColor;
									c.Tag = row.m_cells[i].m_tag;
								} else if(row.m_cells[i].m_cell_type == typeof(DataGridViewComboBoxCell)) {
									DataGridViewComboBoxCell box = new DataGridViewComboBoxCell();
									box.Value = null;
									box.Items.Clear();
									if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(List<object>) && (row.m_cells[i].m_data as List<object>).Count > 0) {
										int first_item = 0;
										if((row.m_cells[i].m_data as List<object>)[0].GetType() == typeof(System.Drawing.Color)) {
											box.Style.BackColor = (System.Drawing.Color)((row.m_cells[i].m_data as List<object>)[0]);
											first_item = 1;
										}
										box.Items.AddRange((row.m_cells[i].m_data as List<object>).GetRange(first_item, (row.m_cells[i].m_data as List<object>).Count - first_item).ToArray());
									}
									if(box.Items.Contains(row.m_cells[i].m_value)) {
										box.Value = row.m_cells[i].m_value;
									}
									c = box;
									c.Style.Alignment = row.m_cells[i].m_alignement;
									c.Tag = row.m_cells[i].m_tag;
								} else {
									c = new DataGridViewTextBoxCell();
									c.Value = row.m_cells[i].m_value;
									c.Style.Alignment = row.m_cells[i].m_alignement;
									c.Tag = row.m_cells[i].m_tag;
									if(row.m_cells[i].m_data != null && row.m_cells[i].m_data.GetType() == typeof(System.Drawing.Color)) {
										c.Style.BackColor = (System.Drawing.Color)row.m_cells[i].m_data;
									}
								}
								r.Cells.Add(c);
								c.ReadOnly = row.m_cells[i].m_read_only;
								c.ToolTipText = row.m_cells[i].m_string_replace;
							}
						}
					}
					// The same 20-pixel floor as in AddRow, applied again to the reused row.
					r.MinimumHeight = 20;
					if(update_bug_workaround) {
						OnAutoSizeRowsModeChanged(new DataGridViewAutoSizeModeEventArgs(false));
					}
				}
			}
		}
		/// <summary>
		/// Brings the grid to exactly rows.Length rows: surplus rows are removed from the end,
		/// existing ones are rewritten in place and the rest are appended. Example: 2 rows and 4
		/// descriptions modify two, add two and raise one height refresh, while 5 rows and 3
		/// descriptions remove two and raise none.
		/// </summary>
		public void SetRows(cDataGridRow[] rows) {
			if(rows != null) {
				while(Rows.Count > rows.Length && Rows.Count > 0) {
					Rows.RemoveAt(Rows.Count - 1);
				}
				int existing_rows = Rows.Count;
				for(int i = 0; i < rows.Length; i++) {
					if(i < Rows.Count) {
						try {
							// Each row is rewritten without its own refresh; a failing rewrite is
							// swallowed, and the next row is still processed.
							ModifyRow(Rows[i], rows[i], false);
						} catch { }
					} else {
						// A null description here adds no row, so later descriptions land at lower
						// indices than their array positions.
						AddRow(rows[i], false);
					}
				}
				// The refresh is raised only when rows were added, not for rewrites or removals.
				if(existing_rows < Rows.Count) {
					OnAutoSizeRowsModeChanged(new DataGridViewAutoSizeModeEventArgs(false));
				}
			}
		}
		public void SetRows(List<cDataGridRow> rows) {
			if(rows != null) {
				SetRows(rows.ToArray());
			}
		}
		/// <summary>
		/// Returns the cell at column col of row row, or null when either index is out of range or
		/// the lookup throws; the column index comes first.
		/// </summary>
		public DataGridViewCell GetCell(int col, int row) {
			if(row >= 0 && row < RowCount && col >= 0 && col < ColumnCount) {
				try {
					return Rows[row].Cells[col];
				} catch { }
			}
			return null;
		}
		/// <summary>
		/// Both overrides only pass through to the base class, so selection behaves as in
		/// DataGridView.
		/// </summary>
		protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected) {
			base.SetSelectedCellCore(columnIndex, rowIndex, selected);
		}
		protected override void SetSelectedRowCore(int rowIndex, bool selected) {
			base.SetSelectedRowCore(rowIndex, selected);
		}
	}
}
