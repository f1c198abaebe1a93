using Configuration;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms.VisualStyles;
using FlexCell;
using System.Runtime.CompilerServices;

namespace LabelPrinting
{
    partial class MainForm : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenerateReport(object sender, EventArgs e)
        {
            if (configValues[6] == Resources2.StringTable.S4wXiBrYAx(40914))
            {
                MessageBox.Show(Resources2.StringTable.S4wXiBrYAx(40928), Resources2.StringTable.S4wXiBrYAx(40952), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (this.ResultsDataGrid.SelectedRows.Count <= 0)
            {
                MessageBox.Show(Resources2.StringTable.S4wXiBrYAx(40964), Resources2.StringTable.S4wXiBrYAx(40986));
                return;
            }
            this.HistoryGrid.AllowUserToAddRows = false;
            this.HistoryGrid.RowHeadersVisible = false;
            string strSQL = string.Format(Resources2.StringTable.S4wXiBrYAx(40998), int.Parse(this.QuantityLabel.Text));
            DataTable dataTable = Database.QueryTable(strSQL, Resources2.StringTable.S4wXiBrYAx(41262));
            DataTable dataTable2 = new DataTable();
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41282));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41298));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41318));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41340));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41358));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41372));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41386));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41406));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41418));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41440));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41464));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41486));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41494));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41510));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41526));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41538));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41550));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41560));
            dataTable2.Columns.Add(Resources2.StringTable.S4wXiBrYAx(41570));
            string text = "";
            string text2 = "";
            for (int i = 1; i < this.InfoGrid.Rows; i++)
            {
                if (this.InfoGrid.Cell(i, 7).BooleanValue)
                {
                    text = this.InfoGrid.Cell(i, 1).Text;
                    text2 = this.InfoGrid.Cell(i, 8).Text;
                    break;
                }
            }
			for (int j = 0; j < dataTable.Rows.Count; j++)
			{
                string num;
                if (dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41588)].ToString() != "")
                {
                    num = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41608)].ToString();
                }
                else
                {
                    num = Resources2.StringTable.S4wXiBrYAx(41628);
                }

                int num1 =int.Parse(num);
                string num2;
                if (dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41634)].ToString() != "")
                {
                    num2 = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41656)].ToString();
                }
                else
                {
                    num2 = Resources2.StringTable.S4wXiBrYAx(41678);
                }

                if (num1 - int.Parse(num2) > 0)
				{
					DataRow dataRow = dataTable2.NewRow();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41684)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41700)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41716)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41736)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41756)] = text;
					dataRow[Resources2.StringTable.S4wXiBrYAx(41778)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41796)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41814)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41826)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41838)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41848)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41858)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41868)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41878)] = this.ResultsDataGrid.CurrentRow.Cells[Resources2.StringTable.S4wXiBrYAx(41896)].Value.ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41914)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41928)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41942)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41956)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(41970)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(41990)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(42010)] = text2;
					dataRow[Resources2.StringTable.S4wXiBrYAx(42026)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42038)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(42050)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42072)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(42094)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42118)].ToString();
					dataRow[Resources2.StringTable.S4wXiBrYAx(42142)] = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42164)].ToString();
					DataRow targetRow = dataRow;
					string columnName = Resources2.StringTable.S4wXiBrYAx(42186);

                    if (dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42194)].ToString() != "")
                    {
                        num = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42214)].ToString();
                    }
                    else
                    {
                        num = Resources2.StringTable.S4wXiBrYAx(42234);
                    }

                    int num4 = int.Parse(num);
					string num5;

                    if (dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42240)].ToString() != "")
                    {
                        num5 = dataTable.Rows[j][Resources2.StringTable.S4wXiBrYAx(42262)].ToString();
                    }
                    else
                    {
                        num5 = Resources2.StringTable.S4wXiBrYAx(42284);
                    }
					targetRow[columnName] = (object)(num4 - int.Parse(num5));
					dataTable2.Rows.Add(dataRow);
				}
			}
			this.HistoryGrid.DataSource = dataTable2;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42290)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42306)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42326);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42338)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42358)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42380);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42392)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42414)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42432);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42444)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42462)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42476);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42482)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42496)].Width = 60;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42510)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42524);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42530)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42544)].Width = 60;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42558)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42578);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42586)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42606)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42626)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42638);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42650)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42662)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42684)].Visible = false;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42708)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42730);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42744)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42766)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42774);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42786)].Width = 90;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42794)].DefaultCellStyle.BackColor = Color.CadetBlue;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42802)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42818);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42826)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42842)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42858)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42874);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42882)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42898)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42914)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42926);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42934)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42946)].Width = 80;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42958)].HeaderText = Resources2.StringTable.S4wXiBrYAx(42970);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42982)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(42994)].HeaderText = Resources2.StringTable.S4wXiBrYAx(43004);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(43014)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(43024)].HeaderText = Resources2.StringTable.S4wXiBrYAx(43034);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(43042)].ReadOnly = true;
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(43052)].HeaderText = Resources2.StringTable.S4wXiBrYAx(43070);
			this.HistoryGrid.Columns[Resources2.StringTable.S4wXiBrYAx(43078)].ReadOnly = true;
			this.RecalculateRowTotals();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSelectedRows(object sender, EventArgs e)
        {
            int num = this.HistoryGrid.SelectedRows.Count;
			while (num>0)
			{
				this.HistoryGrid.Rows.Remove(this.HistoryGrid.SelectedRows[num-1]);
                num = num-1;
			}
		}
	}
}
