/*
 * Shows a dialog that loads every row of the SheetCode table through an OLE DB adapter into a
 * DataSet bound to a FlexCell grid, where the user edits, deletes and ticks rows. InitGrid builds
 * a new adapter and DataSet on each call, and the grid's Load handler, the refresh button and a
 * successful save all reload through it. The select button copies ticked rows into the owner
 * form's InfoGrid, so the dialog must be shown with a LabelPrinting.MainForm as its Owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;

namespace VelvoLix
{
    /// <summary>
    /// 板材管理
    /// </summary>
    public class SheetManage : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private FlexCell.Grid fgrid_SheetInfo;

        private System.Windows.Forms.ToolStripButton tbtn_NewRow;
        private System.Windows.Forms.ToolStripButton tbtn_Save;
        private System.Windows.Forms.ToolStripButton tbtn_Cancel;
        private System.Windows.Forms.ToolStripButton tbtn_Close;
        private System.Windows.Forms.ToolStripButton tbtn_Select;

        /// <summary>
        /// Replaced by every InitGrid call and disposed by a successful save, so it always belongs
        /// to the latest fill of the grid.
        /// </summary>
        private System.Data.OleDb.OleDbDataAdapter sheetDataAdapt;
        private System.Data.DataSet sheetDataSet;
        /// <summary>
        /// Taken from Owner in PubForm_Load; tbtn_Select_Click writes into its InfoGrid.
        /// </summary>
        private LabelPrinting.MainForm mainForm;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SheetManage));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tbtn_NewRow = new System.Windows.Forms.ToolStripButton();
            this.tbtn_Cancel = new System.Windows.Forms.ToolStripButton();
            this.tbtn_Save = new System.Windows.Forms.ToolStripButton();
            this.tbtn_Select = new System.Windows.Forms.ToolStripButton();
            this.tbtn_Close = new System.Windows.Forms.ToolStripButton();
            this.fgrid_SheetInfo = new FlexCell.Grid();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtn_NewRow,
            this.tbtn_Save,
            this.tbtn_Cancel,
            this.tbtn_Select,
            this.tbtn_Close});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(543, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tbtn_NewRow
            // 
            this.tbtn_NewRow.Image = ((System.Drawing.Image)(resources.GetObject("tbtn_NewRow.Image")));
            this.tbtn_NewRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtn_NewRow.Name = "tbtn_NewRow";
            this.tbtn_NewRow.Size = new System.Drawing.Size(60, 53);
            this.tbtn_NewRow.Text = "删除行";
            this.tbtn_NewRow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtn_NewRow.Click += new System.EventHandler(this.tbtn_NewRow_Click);
            // 
            // tbtn_Cancel
            // 
            this.tbtn_Cancel.Image = ((System.Drawing.Image)(resources.GetObject("tbtn_Cancel.Image")));
            this.tbtn_Cancel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbtn_Cancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtn_Cancel.Name = "tbtn_Cancel";
            this.tbtn_Cancel.Size = new System.Drawing.Size(60, 53);
            this.tbtn_Cancel.Text = "刷新表盘";
            this.tbtn_Cancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtn_Cancel.Click += new System.EventHandler(this.tbtn_Cancel_Click);
            // 
            // tbtn_Save
            // 
            this.tbtn_Save.Image = ((System.Drawing.Image)(resources.GetObject("tbtn_Save.Image")));
            this.tbtn_Save.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbtn_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtn_Save.Name = "tbtn_Save";
            this.tbtn_Save.Size = new System.Drawing.Size(60, 53);
            this.tbtn_Save.Text = "保存修改";
            this.tbtn_Save.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtn_Save.Click += new System.EventHandler(this.tbtn_Save_Click);
            // 
            // tbtn_Select
            // 
            this.tbtn_Select.Image = ((System.Drawing.Image)(resources.GetObject("tbtn_Select.Image")));
            this.tbtn_Select.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtn_Select.Name = "tbtn_Select";
            this.tbtn_Select.Size = new System.Drawing.Size(60, 53);
            this.tbtn_Select.Text = "选择使用";
            this.tbtn_Select.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtn_Select.Click += new System.EventHandler(this.tbtn_Select_Click);
            // 
            // tbtn_Close
            // 
            this.tbtn_Close.Image = ((System.Drawing.Image)(resources.GetObject("tbtn_Close.Image")));
            this.tbtn_Close.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtn_Close.Name = "tbtn_Close";
            this.tbtn_Close.Size = new System.Drawing.Size(36, 53);
            this.tbtn_Close.Text = "关闭";
            this.tbtn_Close.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbtn_Close.Click += new System.EventHandler(this.tbtn_Close_Click);
            // 
            // fgrid_SheetInfo
            // 
            this.fgrid_SheetInfo.AllowUserPaste = FlexCell.ClipboardDataEnum.ClipboardText;
            this.fgrid_SheetInfo.CheckedImage = null;
            this.fgrid_SheetInfo.DefaultFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.fgrid_SheetInfo.DisplayRowNumber = true;
            this.fgrid_SheetInfo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.fgrid_SheetInfo.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.fgrid_SheetInfo.Location = new System.Drawing.Point(0, 56);
            this.fgrid_SheetInfo.Name = "fgrid_SheetInfo";
            this.fgrid_SheetInfo.Size = new System.Drawing.Size(543, 251);
            this.fgrid_SheetInfo.TabIndex = 1;
            this.fgrid_SheetInfo.UncheckedImage = null;
            this.fgrid_SheetInfo.LeaveRow += new FlexCell.Grid.LeaveRowEventHandler(this.fgrid_SheetInfo_LeaveRow);
            this.fgrid_SheetInfo.MaskError += new FlexCell.Grid.MaskErrorEventHandler(this.fgrid_SheetInfo_MaskError);
            this.fgrid_SheetInfo.BeforeUserDeleteRow += new FlexCell.Grid.BeforeUserDeleteRowEventHandler(this.fgrid_SheetInfo_BeforeUserDeleteRow);
            this.fgrid_SheetInfo.Load += new System.EventHandler(this.PubForm_Load);
            // 
            // SheetManage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(543, 307);
            this.Controls.Add(this.fgrid_SheetInfo);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SheetManage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "板材管理";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        public SheetManage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Wired to the grid's Load event, not the form's. AutoRedraw stays off while InitGrid sets
        /// many properties, then one Refresh repaints.
        /// </summary>
        private void PubForm_Load(object sender, System.EventArgs e)
        {
            fgrid_SheetInfo.AutoRedraw = false;
            InitGrid();
            fgrid_SheetInfo.AutoRedraw = true;
            // The cast throws if Owner is some other Form type, and gives null when there is no
            // owner, which tbtn_Select_Click then dereferences.
            mainForm = (LabelPrinting.MainForm)Owner;
            fgrid_SheetInfo.Refresh();
        }

        private void fgrid_SheetInfo_LeaveRow(object sender, FlexCell.Grid.LeaveRowEventArgs e)
        {

        }

        /// <summary>
        /// Columns 2 and 3 are bound to MT_Code and MT_Level; a mask error in any other column
        /// shows no message.
        /// </summary>
        private void fgrid_SheetInfo_MaskError(object sender, FlexCell.Grid.MaskErrorEventArgs e)
        {
            if (e.Col == 2)
            {
                System.Windows.Forms.MessageBox.Show("请填写整数类型的板材编号", "基本信息茶序", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (e.Col == 3)
            {
                System.Windows.Forms.MessageBox.Show("请填写0到3之间的不连续的正整数", "基本信息茶序", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        private void fgrid_SheetInfo_BeforeUserDeleteRow(object sender, FlexCell.Grid.BeforeUserDeleteRowEventArgs e)
        {
            System.Windows.Forms.DialogResult result;
            result = System.Windows.Forms.MessageBox.Show("你确信要移除该记录？", "提醒", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);

            // Only a No answer cancels the grid's delete; Yes lets the row go.
            if (result == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        private void tbtn_Save_Click(object sender, System.EventArgs e)
        {
            // Commits the cell still being edited into the bound DataSet; without it that last
            // edit would not be sent by Update.
            fgrid_SheetInfo.EndCurrentEdit();
            // 直接提交修改
            System.Data.OleDb.OleDbCommandBuilder cmdBuilder = new System.Data.OleDb.OleDbCommandBuilder(sheetDataAdapt);
            sheetDataAdapt.DeleteCommand = cmdBuilder.GetDeleteCommand();
            sheetDataAdapt.UpdateCommand = cmdBuilder.GetUpdateCommand();
            sheetDataAdapt.InsertCommand = cmdBuilder.GetInsertCommand();
            try
            {
                // Sends each added, changed or deleted row of the SheetCode table as one command.
                sheetDataAdapt.Update(sheetDataSet.Tables["SheetCode"]);
            }
            catch (System.Exception err)
            {
                // On failure the DataSet is kept, so the user's edits stay in the grid and the
                // save can be retried.
                cmdBuilder.Dispose();
                System.Windows.Forms.MessageBox.Show(err.Message, "更新更新", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            cmdBuilder.Dispose();
            // Safe to drop both here because InitGrid below creates a fresh adapter and DataSet.
            sheetDataSet.Dispose();
            sheetDataAdapt.Dispose();

            // Remembers the scroll position and active cell so the reloaded grid reopens at the
            // same place.
            int t, r, c;
            t = fgrid_SheetInfo.TopRow;
            r = fgrid_SheetInfo.ActiveCell.Row;
            c = fgrid_SheetInfo.ActiveCell.Col;
            fgrid_SheetInfo.AutoRedraw = false;
            InitGrid();
            fgrid_SheetInfo.Cell(r, c).SetFocus();
            fgrid_SheetInfo.TopRow = t;
            fgrid_SheetInfo.AutoRedraw = true;
            fgrid_SheetInfo.Refresh();
            System.Windows.Forms.MessageBox.Show("板材信息更新成功", "板材管理", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        private void tbtn_Close_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        private void tbtn_Help_Click(object sender, System.EventArgs e)
        {
            string message = "";
            System.Windows.Forms.MessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// Reloads from the database, discarding any edits that were not saved.
        /// </summary>
        private void tbtn_Cancel_Click(object sender, System.EventArgs e)
        {
            fgrid_SheetInfo.AutoRedraw = false;
            InitGrid();
            fgrid_SheetInfo.AutoRedraw = true;
            fgrid_SheetInfo.Refresh();
        }
        /// <summary>
        /// 初始化表盘界面
        /// </summary>
        private void InitGrid()
        {
            // The adapter uses this connection when it fills the DataSet.
            System.Data.OleDb.OleDbConnection cnn = Configuration.Database.OpenConnection();
            sheetDataSet = new DataSet();
            sheetDataAdapt = new OleDbDataAdapter("select * from SheetCode", cnn);
            sheetDataAdapt.Fill(sheetDataSet, "SheetCode");

            // Column 0 holds row numbers, columns 1 to 6 are bound to fields, and column 7 is
            // hidden by its zero width below.
            fgrid_SheetInfo.Cols = 8;
            fgrid_SheetInfo.AllowUserSort = true;
            fgrid_SheetInfo.DisplayFocusRect = false;
            fgrid_SheetInfo.BoldFixedCell = false;
            fgrid_SheetInfo.DisplayRowArrow = true;
            fgrid_SheetInfo.SortIndicatorStyle = FlexCell.SortIndicatorStyleEnum.Triangle;

            // The columns are mapped to table fields by name after binding, so column order does
            // not depend on the SELECT's field order.
            fgrid_SheetInfo.SetDataBinding(sheetDataSet, "SheetCode", true, 1);
            fgrid_SheetInfo.Column(1).DataPropertyName = "MT_Name";
            fgrid_SheetInfo.Column(2).DataPropertyName = "MT_Code";
            fgrid_SheetInfo.Column(3).DataPropertyName = "MT_Level";
            fgrid_SheetInfo.Column(4).DataPropertyName = "MT_Remark";
            fgrid_SheetInfo.Column(5).DataPropertyName = "MT_Number";
            fgrid_SheetInfo.Column(6).DataPropertyName = "MT_Select";
           
            fgrid_SheetInfo.AllowUserPaste = FlexCell.ClipboardDataEnum.ClipboardText;

            fgrid_SheetInfo.Column(0).Width = 30;
            fgrid_SheetInfo.Column(1).Width = 100;
            fgrid_SheetInfo.Column(5).Width = 60;
            fgrid_SheetInfo.Column(6).Width = 60;
            fgrid_SheetInfo.Column(7).Width = 0;
           
            fgrid_SheetInfo.Column(1).Alignment = FlexCell.AlignmentEnum.LeftCenter;
            // Centers header row 0 for columns 2 to 5.
            fgrid_SheetInfo.Range(0, 2, 0, 5).Alignment = FlexCell.AlignmentEnum.CenterCenter;
            fgrid_SheetInfo.Cell(0, 1).Text = "名称";
            fgrid_SheetInfo.Cell(0, 2).Text = "编码";
            fgrid_SheetInfo.Cell(0, 3).Text = "级别";
            fgrid_SheetInfo.Cell(0, 4).Text = "备注";
            fgrid_SheetInfo.Cell(0, 5).Text = "数目";
            fgrid_SheetInfo.Cell(0, 6).Text = "编辑";
        }
        /// <summary>
        /// The button's caption reads as a row delete, and this handler deletes the active row.
        /// </summary>
        private void tbtn_NewRow_Click(object sender, System.EventArgs e)
        {
            // Rows counts the header row, so 1 means there are no data rows to delete.
            if (fgrid_SheetInfo.Rows <= 1)
            {
                return;
            }
            fgrid_SheetInfo.Range(fgrid_SheetInfo.ActiveCell.Row, 1, fgrid_SheetInfo.ActiveCell.Row, 5).DeleteByRow();
        }

        private void tbtn_Close_Click_1(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writing starts at InfoGrid's active row; row 0 is its header, so that case starts at row
        /// 1.
        /// </summary>
        private void tbtn_Select_Click(object sender, EventArgs e)
        {
            int m;
            m = mainForm.InfoGrid.ActiveCell.Row;
            if (m == 0)
            {
                m = 1;
            }
            fgrid_SheetInfo.AutoRedraw = false;

            // Each row ticked in column 6 fills the next InfoGrid row: columns 1–4 are copied
            // across, this grid's column 5 goes to column 8, and column 7 is set to "1". Example:
            // active row 3 and ticked rows 2 and 5 write InfoGrid rows 3 and 4.
            for (int i = 1; i < fgrid_SheetInfo.Rows; i++)
            {
                if (fgrid_SheetInfo.Cell(i, 6).BooleanValue == true)
                {
                    mainForm.InfoGrid.Cell(m, 1).Text = fgrid_SheetInfo.Cell(i, 1).Text;
                    mainForm.InfoGrid.Cell(m, 2).Text = fgrid_SheetInfo.Cell(i, 2).Text;
                    mainForm.InfoGrid.Cell(m, 3).Text = fgrid_SheetInfo.Cell(i, 3).Text;
                    mainForm.InfoGrid.Cell(m, 4).Text = fgrid_SheetInfo.Cell(i, 4).Text;                  
                    mainForm.InfoGrid.Cell(m, 8).Text = fgrid_SheetInfo.Cell(i, 5).Text;
                    mainForm.InfoGrid.Cell(m, 7).Text = "1";
                    m++;
                }
            }
            fgrid_SheetInfo.AutoRedraw = true;
            // Ticks are read straight from the grid, so unsaved ticks still count; closing here
            // does not write anything to the database.
            Close();
        }      
    }
}
