// Stands in for the DataGridViewAutoFilter library (the auto-filter DataGridView column): a header that lists the
// column's values and filters the grid's bound list (BindingSource.Filter or the DataTable's view), and
// RemoveFilter(DataGridView) as MainForm.OrderRecords.cs calls it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace DataGridViewAutoFilter
{
	/// <summary>A text box column whose header filters the grid by one of the column's values.</summary>
	public class DataGridViewAutoFilterTextBoxColumn : DataGridViewTextBoxColumn
	{
		public DataGridViewAutoFilterTextBoxColumn()
		{
			this.HeaderCell = new DataGridViewAutoFilterColumnHeaderCell();
			this.SortMode = DataGridViewColumnSortMode.Programmatic;
		}

		protected override void OnDataGridViewChanged()
		{
			base.OnDataGridViewChanged();
			if (this.DataGridView != null)
			{
				this.DataGridView.ColumnHeaderMouseClick -= DataGridViewAutoFilterColumnHeaderCell.ShowDropDown;
				this.DataGridView.ColumnHeaderMouseClick += DataGridViewAutoFilterColumnHeaderCell.ShowDropDown;
			}
		}
	}

	public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
	{
		private const string AllItem = "(All)";

		/// <summary>This column's part of the filter ("" when it filters nothing).</summary>
		internal string FilterPart = "";

		/// <summary>Clears every filter of the grid's bound list.</summary>
		public static void RemoveFilter(DataGridView dataGridView)
		{
			foreach (DataGridViewColumn column in dataGridView.Columns)
			{
				DataGridViewAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
				if (cell != null)
				{
					cell.FilterPart = "";
				}
			}
			IBindingListView list = BoundList(dataGridView);
			if (list != null)
			{
				list.RemoveFilter();
				BindingCompleted(dataGridView);
			}
		}

		/// <summary>Raises the grid's DataBindingComplete for its filtered list, as .NET's grid does on the list's reset
		/// (Mono's raises it only when the data source is set), so the program's record counts follow the filter.</summary>
		private static void BindingCompleted(DataGridView dataGridView)
		{
			typeof(DataGridView).GetMethod("OnDataBindingComplete", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(dataGridView, new object[] { new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset) });
		}

		private static IBindingListView BoundList(DataGridView dataGridView)
		{
			object source = dataGridView.DataSource;
			if (source is IListSource && !(source is BindingSource))
			{
				source = ((IListSource)source).GetList();
			}
			return source as IBindingListView;
		}

		internal static void ShowDropDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			DataGridView grid = (DataGridView)sender;
			if (e.Button != MouseButtons.Left || e.ColumnIndex < 0)
			{
				return;
			}
			DataGridViewColumn column = grid.Columns[e.ColumnIndex];
			DataGridViewAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
			IBindingListView list = BoundList(grid);
			if (cell == null || list == null || column.DataPropertyName == "")
			{
				return;
			}
			// the values now shown in this column, sorted, below "(All)"
			SortedSet<string> values = new SortedSet<string>(StringComparer.CurrentCulture);
			PropertyDescriptor property = null;
			foreach (object item in list)
			{
				if (property == null)
				{
					property = TypeDescriptor.GetProperties(item)[column.DataPropertyName];
					if (property == null)
					{
						return;
					}
				}
				object value = property.GetValue(item);
				string text = value == null || value is DBNull ? "" : value.ToString();
				if (text != "")
				{
					values.Add(text);
				}
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add(AllItem);
			foreach (string value in values)
			{
				menu.Items.Add(value);
			}
			menu.ItemClicked += delegate(object s, ToolStripItemClickedEventArgs a)
			{
				cell.ApplyFilter(grid, list, a.ClickedItem.Text);
			};
			menu.Closed += delegate { menu.Dispose(); };
			menu.Show(grid, grid.GetCellDisplayRectangle(e.ColumnIndex, -1, false).Left, grid.ColumnHeadersHeight);
		}

		/// <summary>Filters this column by the chosen item and keeps the other columns' filters.</summary>
		internal void ApplyFilter(DataGridView grid, IBindingListView list, string item)
		{
			string name = "Convert([" + this.OwningColumn.DataPropertyName.Replace("]", "\\]") + "], 'System.String')";
			if (item == AllItem)
			{
				this.FilterPart = "";
			}
			else
			{
				this.FilterPart = name + " = '" + item.Replace("'", "''") + "'";
			}
			List<string> parts = new List<string>();
			foreach (DataGridViewColumn column in grid.Columns)
			{
				DataGridViewAutoFilterColumnHeaderCell cell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
				if (cell != null && cell.FilterPart != "")
				{
					parts.Add(cell.FilterPart);
				}
			}
			if (parts.Count == 0)
			{
				list.RemoveFilter();
			}
			else
			{
				list.Filter = string.Join(" AND ", parts.ToArray());
			}
			BindingCompleted(grid);
		}
	}
}
