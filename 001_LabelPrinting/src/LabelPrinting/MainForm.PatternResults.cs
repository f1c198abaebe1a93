/*
 * Fills the result grids and log from the nesting output, and handles the form's menu and grid
 * events. RefreshReport reads itemList for SplitGrid, then walks groupList to fill sourceGrid2 and
 * ResultGrid. It also adds per-group lines to SplitGrid, works out the totals and copies them into
 * labels, ReportFields and the coloured log. Other handlers open dialogs, edit and sort the input
 * grids, load parts from a 2-D array, and write ResultGrid rows to the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using FlexCell;
using VelvoLix;
using PrilaRo;
using System.Drawing.Printing;
using OrderEntry;
using Configuration;

namespace LabelPrinting
{
	partial class MainForm:Form
	{
		private void RefreshReport() 
		{
			int partCount=0;
			double partArea=0;
            // Setting Rows to 1 first drops every old data row, so the next line rebuilds one
            // clean row per item under the header.
            SplitGrid.Rows = 1;
			SplitGrid.Rows = itemList.Count + 1;
			for (int i = 0; i < itemList.Count; i++) 
			{
                Parts.ConsumableItem oBox = (Parts.ConsumableItem)itemList[i];
				partCount+=oBox.GetConsumed();
                // Area is divided by 1,000,000 and multiplied by the count, e.g. an area of
                // 2,000,000 with count 3 adds 6.0.
                partArea += oBox.GetArea() / 1000000.0 * oBox.GetCount();
                SplitGrid.Cell(i + 1, 1).Text = oBox.GetLength().ToString();
                SplitGrid.Cell(i + 1, 2).Text = oBox.GetWidth().ToString();
                SplitGrid.Cell(i + 1, 3).Text = oBox.GetConsumed().ToString();
			}
			int sheetCount=0;
			double usedArea=0;//单张板材已使用面积
			double sumPlateArea=0;//板材的总面积
			double xsflRebateHeight=0;
            double xsflPlateHeight = 0;
            // Starts at 1, so only a group whose yield is below 1 can be taken as the lowest; if
            // none is, both xsfl values stay 0.
            double height = 1;
			
			sourceGrid2.Rows=1;
			// One row per group plus the header and a final summary row, which is merged and
			// filled after the loop.
			sourceGrid2.Rows=groupList.Count+2;
            int part = 1;
            ResultGrid.Rows = 1;
            for (int i = 0; i < groupList.Count; i++) 
			{
				Model.Candidate plate=(Model.Candidate)groupList[i];
				
				sheetCount+=plate.SheetCount();
				usedArea+=plate.Yield() * plate.SheetCount();
                double sumheight = plate.GetSheet().GetArea() / 1000000.0;
                sumPlateArea += sumheight * plate.SheetCount();
                // Keeps the sheet area and used area of the lowest-yield group, e.g. yields 0.9
                // then 0.7 leave height 0.7 and xsflRebateHeight 0.7 × that sheet's area.
                if ( plate.Yield() < height)
                {
                    height = plate.Yield();
                    xsflRebateHeight = plate.Yield() * sumheight;
                    xsflPlateHeight = sumheight;
                }
                
				sourceGrid2.Cell(i+1,1).Text=plate.GetSheet().GetWidth()+Resources2.StringTable.GetString(38640)+plate.GetSheet().GetHeight()+Resources2.StringTable.GetString(38646)+plate.SheetCount();
				sourceGrid2.Cell(i+1,2).Text=plate.Yield().ToString(Resources2.StringTable.GetString(38652));
				for (int j = 0; j < plate.GetElements().Count; j++) 
				{
					Parts.Item box=(Parts.Item)plate.GetElements()[j];
                    sourceGrid2.Cell(i + 1, 3).Text = sourceGrid2.Cell(i + 1, 3).Text + box.ToDisplayString() + Resources2.StringTable.GetString(38660);
                    // The item's id is used as the SplitGrid row, so ids must fall in
                    // 1..itemList.Count; each group appends its number and count × sheets to
                    // column 4.
                    SplitGrid.Cell(box.GetId(), 4).Text = SplitGrid.Cell(box.GetId(), 4).Text + (i + 1).ToString() + Resources2.StringTable.GetString(38666) + (box.GetCount() * plate.SheetCount()).ToString() + Resources2.StringTable.GetString(38674);
                }
                // When config value 6 is false, the text built for column 3 on odd-indexed groups
                // is replaced by a fixed string.
                if (!Convert.ToBoolean(configValues[6]))
                {
                    
                    if (i % 2 == 1)
                    {
                        sourceGrid2.Cell(i + 1, 3).Text = Resources2.StringTable.GetString(38680);
                    }
                }
				for (int j = 0; j < plate.GetSegments().Count; j++) 
				{
					Geometry.Unit rect=(Geometry.Unit)plate.GetSegments()[j];
					// Only segments at least the threshold in both sides are listed; float.Parse
					// throws if ThresholdTextBox is not a number.
					if(rect.GetWidth() >= float.Parse(ThresholdTextBox.Text) && rect.GetHeight() >= float.Parse(ThresholdTextBox.Text))
					{
                        // ResultGrid grows one row at a time as part passes its last row, so part
                        // is always the next free row.
                        if (part >= ResultGrid.Rows)
                        {
                            ResultGrid.Rows++;
                        }
					    
						ResultGrid.Cell(part,1).Text=rect.GetWidth().ToString(Resources2.StringTable.GetString(38690));
						ResultGrid.Cell(part,2).Text=rect.GetHeight().ToString(Resources2.StringTable.GetString(38698));
						ResultGrid.Cell(part,3).Text=plate.SheetCount().ToString();
						part++;
					}
				}
			}
			
			// Runs once every segment row is written and before the sort below.
			SumRowsByKey();
			if(ResultGrid.Rows>1)
			{
				// Column 1 is sorted last, so it is the last order applied to rows 1 to Rows-1.
				ResultGrid.Range(1,1,ResultGrid.Rows-1,3).Sort(3,SortTypeEnum.Numeric,SortEnum.Descending);
				ResultGrid.Range(1,1,ResultGrid.Rows-1,3).Sort(2,SortTypeEnum.Numeric,SortEnum.Descending);
				ResultGrid.Range(1,1,ResultGrid.Rows-1,3).Sort(1,SortTypeEnum.Numeric,SortEnum.Descending);
			}
			
			UtilizationLabel.Text = (partArea / sumPlateArea).ToString(Resources2.StringTable.GetString(38706));
			// Yield with the lowest-yield group's one sheet taken out, e.g. parts 6.0, sheets
			// 10.0, lowest sheet area 2.0 at yield 0.5 gives (6-1)/(10-2) = 0.625.
			PartsLabel6.Text = ((partArea - xsflRebateHeight) / (sumPlateArea - xsflPlateHeight)).ToString(Resources2.StringTable.GetString(38714));
			FirstValueLabel.Text=partCount.ToString();
			FirstHeaderLabel.Text=partArea.ToString(Resources2.StringTable.GetString(38722));
			CostTotalLabel.Text=sumPlateArea.ToString(Resources2.StringTable.GetString(38730));
			ExtendedTotalLabel.Text=Resources2.StringTable.GetString(38738);
            summaryLabel.Text = sheetCount + Resources2.StringTable.GetString(38744) + groupList.Count;
						
			// Slots 10 to 17 of ReportFields take the label texts just set, so labels must be
			// filled before this copy.
			ReportFields[10]=UtilizationLabel.Text;
			ReportFields[11]=PartsLabel6.Text;
			ReportFields[12]=FirstValueLabel.Text;
			ReportFields[13]=FirstHeaderLabel.Text;
			ReportFields[14]=CostTotalLabel.Text;
			ReportFields[15]=ExtendedTotalLabel.Text;
			ReportFields[16]=summaryLabel.Text;
            ReportFields[17] = Resources2.StringTable.GetString(38750);
			// The final row spans columns 1 to 3 and holds the formatted summary of groups,
			// sheets, areas and utilization.
			sourceGrid2.Range(sourceGrid2.Rows-1,1,sourceGrid2.Rows-1,3).Merge();
            sourceGrid2.Cell(sourceGrid2.Rows - 1, 1).Text = string.Format(Resources2.StringTable.GetString(38756), groupList.Count, sheetCount, CostTotalLabel.Text, FirstHeaderLabel.Text, UtilizationLabel.Text);
						
			sourceGrid2.Range(1,3,sourceGrid2.Rows-1,3).WrapText=true;
			sourceGrid2.Cell(sourceGrid2.Rows-1,1).WrapText=true;
			
			string s=TitlePrefixLabel.Text+QuantityLabel.Text+Resources2.StringTable.GetString(38848)+DateTime.Now.ToLongTimeString().ToString();



            string s2 = Resources2.StringTable.GetString(38854) + FirstValueLabel.Text + Resources2.StringTable.GetString(38868) 
                + FirstHeaderLabel.Text + Resources2.StringTable.GetString(38886) + sheetCount + Resources2.StringTable.GetString(38904) + CostTotalLabel.Text + Resources2.StringTable.GetString(38922);
			// A red separator is written only when the log already has text, so the first report
			// starts at the top.
			if(logBox.TextLength>0)
			{
                AppendColored(Color.Red, Resources2.StringTable.GetString(38940));
			}
			AppendColored(Color.Blue,s);
            AppendColored(Color.Red, Resources2.StringTable.GetString(39030));
			AppendColored(Color.Black,s2);
			// Setting SelectionColor before AppendText gives the next appended text that colour,
			// the same way AppendColored works.
			logBox.SelectionColor = Color.Blue;
            logBox.AppendText(UtilizationLabel.Text + Resources2.StringTable.GetString(39042) + groupList.Count);
            AppendColored(Color.Black, ReportText);
			
		}

		/// <summary>
		/// Appends a fixed string first, then switches the colour, so only text keeps foreColor.
		/// </summary>
		private void AppendColored(Color foreColor, string text) 
		{
			logBox.AppendText(Resources2.StringTable.GetString(39056));
			logBox.SelectionColor = foreColor;
			logBox.AppendText (text);
		}

		private void OpenHelpFile(object sender, EventArgs e) 
		{
            // The help file path is the startup folder joined with a fixed name; UseShellExecute
            // opens it with the program linked to its file type.
            string sPDFFile = Application.StartupPath + Resources2.StringTable.GetString(39062);
			try
			{
                System.Environment.GetFolderPath(Environment.SpecialFolder.System);

                ProcessStartInfo psi = new ProcessStartInfo();

                psi.FileName = sPDFFile;
                psi.UseShellExecute = true;
                // Any exception here, such as a missing file, ends in the message box below rather
                // than leaving the handler.
                Process.Start(psi);
			}
			catch(Exception)
			{
				//文件不存在
                MessageBox.Show(Resources2.StringTable.GetString(39102), Resources2.StringTable.GetString(39152));
			}
			
		}

        // About
        private void HandleAboutClick(object sender, EventArgs e)
        {
            FrmAbout frmAbout = new FrmAbout();
            frmAbout.Show();
        }

        private void HandleSheetStockClick(object sender, EventArgs e)
        {
            // Opened modally with this form as its argument and disposed once it closes.
            OrderEntry.MainForm fSheetSet = new OrderEntry.MainForm(this);
            fSheetSet.ShowDialog();
            fSheetSet.Dispose();
        }

        private void HandleRunClick(object sender, Grid.ButtonClickEventArgs e)
        {
            // Grid button clicks run the same code as ReportButton4.
            ReportButton4.PerformClick();
        }

        private void HandleDeleteInputRowClick(object sender, EventArgs e)
		{
			DeleteGridRow(InputGrid);
		}

        private void HandleInsertInputRowClick(object sender, EventArgs e)
        {
            InsertGridRow(InputGrid);
        }

        private void HandleClearClick(object sender, EventArgs e)
        {
            // Keeps only the header row of InputGrid.
            InputGrid.Rows = 1;
        }

		private void HandleSaveRemnantsClick(object sender, EventArgs e) 
		{
            // Nothing is saved unless the user confirms with OK.
            if (MessageBox.Show(Resources2.StringTable.GetString(39164), Resources2.StringTable.GetString(39202), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
			
			if(ResultGrid.Rows<2)
			{
				return;
			}
			
			int savedCount=0;
			for(int i=1;i<ResultGrid.Rows;i++)
			{
				// The first row with an empty count column ends the save, so later rows are not
				// written.
				if(ResultGrid.Cell(i,3).Text=="")
				{
					break;
				}
				// Single quotes in the InfoGrid name are doubled before going into the SQL text;
				// the size and count cells must parse as numbers.
				string sql = string.Format(Resources2.StringTable.GetString(39214), (InfoGrid.Cell(1, 1).Text ?? "").Replace("'", "''"), float.Parse(ResultGrid.Cell(i, 1).Text), float.Parse(ResultGrid.Cell(i, 2).Text), int.Parse(ResultGrid.Cell(i, 3).Text));
				// ExecuteUpdate's return values are summed to count saved rows.
				savedCount += Database.ExecuteUpdate(sql);
			}

            if(savedCount > 0)
            {
                // Substring drops the last character of TitlePrefixLabel, which therefore must not
                // be empty.
                MessageBox.Show(string.Format(Resources2.StringTable.GetString(39372), TitlePrefixLabel.Text.Substring(0, TitlePrefixLabel.Text.Length - 1), savedCount), Resources2.StringTable.GetString(39420), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
		}
        
        private void HandleRefreshClick(object sender, EventArgs e)
        {
            BuildStatusRow();
        }

        // 升序排列
        private void HandleSortAscendingClick(object sender, EventArgs e)
        {
            // Needs more than two rows; column 1 is sorted last, so it ends up as the first order
            // key.
            if (sourceGrid.Rows > 2)
            {
                sourceGrid.Column(3).Sort(SortEnum.Ascending);  // 编号
                sourceGrid.Column(2).Sort(SortEnum.Ascending);  // 宽度
                sourceGrid.Column(1).Sort(SortEnum.Ascending);  // 长度
            }
        }

        // 降序排列
        private void HandleSortDescendingClick(object sender, EventArgs e)
        {
            if (sourceGrid.Rows > 2)
            {
                sourceGrid.Column(3).Sort(SortEnum.Descending);  // 编号
                sourceGrid.Column(2).Sort(SortEnum.Descending);  // 宽度
                sourceGrid.Column(1).Sort(SortEnum.Descending);  // 长度
            }
        }

        /// <summary>
        /// data is read from index 1 in both dimensions, with column 1 length, column 2 width and
        /// column 3 count.
        /// </summary>
        private void FillPartsFromArray(object[,] data)
        {
            bool hasDuplicate = false;
            try
            {
                int rowBound = data.GetUpperBound(0);
                int columnBound = data.GetUpperBound(1);
                int row = 1;
                // Adds rows when the data has as many rows as the grid or more, e.g. Rows 5 and
                // rowBound 10 insert 8 rows before row 4, giving 13.
                if (rowBound >= sourceGrid.Rows - row)
                {
                    sourceGrid.InsertRow(sourceGrid.Rows - 1, rowBound - sourceGrid.Rows + row + 2);
                }
                Dictionary<string, float> seenKeys = new Dictionary<string, float>();
                for (int i = 1; i <= rowBound; i++)
                {
                    float f = Convert.ToSingle(data[i, 1]);
                    float f2 = Convert.ToSingle(data[i, 2]);
                    int n = Convert.ToInt32(data[i, 3]);
                    // Length and width as text form the key used to spot repeated sizes.
                    string key = f + "" + f2;
                    // Rows with a zero length are skipped and leave no gap, since row only
                    // advances on a written row.
                    if (f != 0)
                    {
                        sourceGrid.Cell(row, 1).Text = f.ToString();
                        sourceGrid.Cell(row, 2).Text = f2.ToString();
                        sourceGrid.Cell(row, 3).Text = n.ToString();
                        row++;
                        if (seenKeys.ContainsKey(key))
                        {
                            hasDuplicate = true;
                        }
                        else seenKeys.Add(key, 1);
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(Resources2.StringTable.GetString(39432) + ex, Resources2.StringTable.GetString(39450)); return; }
            // Repeated sizes trigger ViewButton7's handler after loading.
            if (hasDuplicate)
                ViewButton7.PerformClick();
        }
		
		private void HandleSheetManageClick(object sender, EventArgs e) 
		{
			// Owned by this form, shown modally and disposed after it closes.
			SheetManage import = new SheetManage();
			import.Owner = this;
			import.ShowDialog();
			import.Dispose();
		}

      
	}
}
