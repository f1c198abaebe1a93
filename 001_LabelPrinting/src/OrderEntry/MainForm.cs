/*
 * Shows the rows of the Levha table in a FlexCell grid so the user can edit, delete and save them
 * through OleDb, and can copy checked rows into another form's input grid. LoadGrid calls
 * LoadData, which opens a connection and fills a fresh DataSet and adapter; SaveButton_Click later
 * builds update commands from that same adapter. After a successful save, the grid is reloaded and
 * the scroll position and focused cell are restored. Grid_LeaveRow stops the user from leaving a
 * row that has required cells empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace OrderEntry
{
	internal class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Both are replaced on every LoadData call, so Save always works on the most recently
        /// loaded data.
        /// </summary>
        private OleDbDataAdapter adapter;
        private DataSet dataSet;
        private LabelPrinting.MainForm plannerForm;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolBar;
		private System.Windows.Forms.ToolStripButton deleteRowButton;
		private System.Windows.Forms.ToolStripButton saveButton;
		private System.Windows.Forms.ToolStripButton refreshButton;
		private System.Windows.Forms.ToolStripButton addCheckedButton;
		private System.Windows.Forms.ToolStripButton exitButton;
        private FlexCell.Grid grid;

		internal MainForm(LabelPrinting.MainForm form)
		{

			plannerForm= new LabelPrinting.MainForm();  
			InitializeComponent();

			// The form passed in by the caller replaces the instance created above, and it is the
			// one whose grids AddCheckedButton_Click writes to.
			plannerForm = form;
		}


		private void Grid_Load(object sender, System.EventArgs e)
		{

			// With AutoRedraw off, the grid does not repaint on each change while it loads; one
			// Refresh then draws the result.
			grid.AutoRedraw = false;
			LoadGrid();
			grid.AutoRedraw = true;
			grid.Refresh();
		}


		private void Grid_LeaveRow(object sender, FlexCell.Grid.LeaveRowEventArgs e)
		{

			// Row 0 is the header and the last row is also skipped, so neither is validated.
			if( e.Row < 1 ||  e.Row == grid.Rows-1 ){
				return;
			}

			// Setting Cancel keeps the cursor in the row. The checks run in order (column 1, then
			// 2 and 3, then 4), so only the first failure is reported; column 5 is never checked.
			if (grid.Cell(e.Row,1).Text == ""){
				e.Cancel = true;
				MessageBox.Show("Metraj Hücresi Boş Geçilemez",
					"Hata",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if (grid.Cell(e.Row,2).Text == "" ||
				grid.Cell(e.Row,3).Text == "" ){
				e.Cancel = true;
				MessageBox.Show("K-O Hattı Hücreleri Boş Geçilemez",
					"Hata",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if (grid.Cell(e.Row,4).Text == ""){
				e.Cancel = true;
				MessageBox.Show("P-B Hattı Hücreleri Boş Geçilemez",
					"Hata",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
		}

		private void Grid_MaskError(object sender, FlexCell.Grid.MaskErrorEventArgs e)
		{
			// Columns 2 and 3 get their own hint; a mask error in any other column shows nothing.
			if( e.Col == 2){
				MessageBox.Show("Lütfen 'O' Hatttının uzunluğunu söz konusu hücreye girin",
					"Bilgi",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if( e.Col == 3){
				MessageBox.Show("Lütfen 'K' Hatttının uzunluğunu söz konusu hücreye girin",
					"Bilgi",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
		}
	
		private void Grid_BeforeUserDeleteRow(object sender, FlexCell.Grid.BeforeUserDeleteRowEventArgs e)
		{
			DialogResult r  = MessageBox.Show(
				"Seçili satır silinecek. Emin misiniz?",
				"Onay",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question);

			// Only an explicit No cancels the deletion.
			if (r == System.Windows.Forms.DialogResult.No){
				e.Cancel = true;
			}	
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{			
			// Commits any cell still being edited into the bound table, so that Update sees it.
			grid.EndCurrentEdit();

			// The builder derives the DELETE, UPDATE and INSERT statements from the adapter's
			// select query on Levha.
			OleDbCommandBuilder builder = new OleDbCommandBuilder(adapter);

			// Get the delete, update and insert commands.
            adapter.DeleteCommand = builder.GetDeleteCommand();
            adapter.UpdateCommand = builder.GetUpdateCommand();
            adapter.InsertCommand = builder.GetInsertCommand();



			try{
                // On failure the data set is kept, so the user's unsaved edits stay in the grid.
                adapter.Update(dataSet.Tables["Levha"]);
			}
			catch(Exception ex)
			{
                builder.Dispose();

				MessageBox.Show(ex.Message,"Hata", 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
            builder.Dispose();
			dataSet.Dispose();
            adapter.Dispose();

			// The position is captured before LoadGrid rebinds the grid, and restored afterwards.
			int top_r  = grid.TopRow;
			int edit_r = grid.ActiveCell.Row;
			int edit_c = grid.ActiveCell.Col;

			grid.AutoRedraw = false;
			LoadGrid();

			grid.Cell(edit_r,edit_c).SetFocus();
			grid.TopRow = top_r;

			grid.AutoRedraw = true;
			grid.Refresh();

			MessageBox.Show("Değişiklikler başarıyla kaydedildi.","Bilgi",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);

		}

		private void CloseForm(object sender, System.EventArgs e)
		{
			Close();
		}

		private void ShowHelp(object sender, System.EventArgs e)
		{
			string text = "";
			text += "Levha Ekleme Nedir?\n";
			text += "Parçaların kesilmesi için gerekli olan 'Levha Ekleme' " + 
				"işlemi son derece basittir. Bu amaçla kullanılacak " +
				"Levha'nın;\n";
			text += "1- Uzunluğunu\n";
			text += "2- K-O Hattını Uzunluğunu\n";
			text += "3- P-B Hattını Uzunluğunu\n";
			text += "4- Lütfen uzunluklarının soldan sağa doğru büyüklük sırasına göre diziniz.\n";
			text += "Not: Elde mevcut bir levha boyu yok ise 422x422 gibi bir bilgi giriniz.\n";

			MessageBox.Show(text,
				"Yardım Mesajı",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);		
		}

		private void LoadGrid()
		{

			LoadData();

			// Column 0 shows row numbers, columns 1 to 6 are bound to fields, and column 7 is
			// hidden by giving it zero width.
			grid.Cols = 8;

			grid.AllowUserSort = true; 
			grid.DisplayFocusRect = false;

			grid.BoldFixedCell = false;
			grid.DisplayRowArrow = true;
			grid.SortIndicatorStyle = FlexCell.SortIndicatorStyleEnum.SolidTriangle;
			grid.SetDataBinding(dataSet,"Levha", true, 1); 
			
			grid.Column(1).DataPropertyName = "Metraj";
			grid.Column(2).DataPropertyName = "O_Hat";
			grid.Column(3).DataPropertyName = "K_Hat";
			grid.Column(4).DataPropertyName = "P_Hat";
			grid.Column(5).DataPropertyName = "B_Hat";
			// AddCheckedButton_Click reads this column as a check box through BooleanValue.
			grid.Column(6).DataPropertyName = "kesimindex";

						
			grid.AllowUserPaste = FlexCell.ClipboardDataEnum.ClipboardText;;
			grid.Column(0).Width=30;
			grid.Column(1).Width=100;
			
			grid.Column(5).Width=60;
			grid.Column(6).Width=60;
			grid.Column(7).Width=0;

			grid.Column(1).Alignment = FlexCell.AlignmentEnum.RightCenter;
			grid.Range(0,2,0,5).Alignment = FlexCell.AlignmentEnum.CenterCenter;

			// The header captions are set after binding.
			grid.Cell(0,1).Text="Metraj";
			grid.Cell(0,2).Text="O Hattı";
			grid.Cell(0,3).Text="K Hattı";
			grid.Cell(0,4).Text="P Hattı";
			grid.Cell(0,5).Text="B Hattı";
			grid.Cell(0,6).Text="Kesim İndexi";
		}
		/// <summary>
		/// Each call opens a connection and creates a new DataSet and adapter, so the previous ones
		/// are no longer referenced by this form.
		/// </summary>
		private void LoadData(){
			
			OleDbConnection conn = Configuration.Database.OpenConnection();
			dataSet = new DataSet();
			adapter = new OleDbDataAdapter("Select * from Levha Order By Metraj",conn);
			adapter.Fill(dataSet,"Levha");		
																
	}

		private void DeleteRowButton_Click(object sender, System.EventArgs e)
		{
            // A row count of 1 means only the header is left.
            if (grid.Rows <= 1) return;

            // Clears columns 1 to 5 of the active row, deleting it row by row.
            grid.Range(grid.ActiveCell.Row, 1, grid.ActiveCell.Row, 5).DeleteByRow();
		}

		private void RefreshButton_Click(object sender, System.EventArgs e)
		{
			grid.AutoRedraw = false;
			LoadGrid();
			grid.AutoRedraw = true;
			grid.Refresh();

		}

		private void ExitButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void AddCheckedButton_Click(object sender, System.EventArgs e)
		{

			// Copying starts at the active row of the planner's InfoGrid, with the header row 0
			// moved to 1. For example, if rows 2 and 5 are checked and r is 3, they land in
			// InputGrid rows 3 and 4.
			int r = plannerForm.InfoGrid.ActiveCell.Row ;

			if (r == 0)
                r = 1;

            grid.AutoRedraw = false;
			
			for (int i=1; i < grid.Rows; i++){
				
				if (!grid.Cell(i,6).BooleanValue) continue;

				// Columns 1 to 4 keep their positions, column 5 goes to column 8, and column 7
				// receives a time stamp.
				plannerForm.InputGrid.Cell(r,1).Text = grid.Cell(i,1).Text;
				plannerForm.InputGrid.Cell(r,2).Text = grid.Cell(i,2).Text;
				plannerForm.InputGrid.Cell(r,3).Text = grid.Cell(i,3).Text;
				plannerForm.InputGrid.Cell(r,4).Text = grid.Cell(i,4).Text;
				plannerForm.InputGrid.Cell(r,8).Text = grid.Cell(i,5).Text;

				// The stamp is "_" followed by ten digits: day, month, two-digit year, 24-hour
				// hour and minute.
				plannerForm.InputGrid.Cell(r,7).Text =
								"_" + System.DateTime.Now.ToString("ddMMyyHHmm");

				r++;

			}
            
			grid.AutoRedraw = true;
			// The form closes even when no row was checked.
			Close();

        }


		protected override void Dispose( bool disposing ){
			// Only designer components are disposed here; the adapter and data set are not.
			if( disposing && components != null ){
                components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.toolBar = new System.Windows.Forms.ToolStrip();
			this.deleteRowButton = new System.Windows.Forms.ToolStripButton();
			this.saveButton = new System.Windows.Forms.ToolStripButton();
			this.refreshButton = new System.Windows.Forms.ToolStripButton();
			this.addCheckedButton = new System.Windows.Forms.ToolStripButton();
			this.exitButton = new System.Windows.Forms.ToolStripButton();
			this.grid = new FlexCell.Grid();
			this.toolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.deleteRowButton,
			this.saveButton,
			this.refreshButton,
			this.addCheckedButton,
			this.exitButton});
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar1";
			this.toolBar.Size = new System.Drawing.Size(543, 56);
			this.toolBar.TabIndex = 2;
			this.toolBar.Text = "toolBar1";
			// 
			// toolBarButton4
			// 
			this.deleteRowButton.Image = ((System.Drawing.Image)(resources.GetObject("toolBarButton4.Image")));
			this.deleteRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.deleteRowButton.Name = "toolBarButton4";
			this.deleteRowButton.Size = new System.Drawing.Size(60, 53);
			this.deleteRowButton.Text = "Satır Sil";
			this.deleteRowButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.deleteRowButton.Click += new System.EventHandler(this.DeleteRowButton_Click);
			// 
			// toolBarButton3
			// 
			this.saveButton.Image = ((System.Drawing.Image)(resources.GetObject("toolBarButton3.Image")));
			this.saveButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.saveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.saveButton.Name = "toolBarButton3";
			this.saveButton.Size = new System.Drawing.Size(60, 53);
			this.saveButton.Text = "Kaydet";
			this.saveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// toolBarButton2
			// 
			this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("toolBarButton2.Image")));
			this.refreshButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.refreshButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.refreshButton.Name = "toolBarButton2";
			this.refreshButton.Size = new System.Drawing.Size(60, 53);
			this.refreshButton.Text = "Yenile";
			this.refreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.refreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// toolBarButton5
			// 
			this.addCheckedButton.Image = ((System.Drawing.Image)(resources.GetObject("toolBarButton5.Image")));
			this.addCheckedButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addCheckedButton.Name = "toolBarButton5";
			this.addCheckedButton.Size = new System.Drawing.Size(60, 53);
			this.addCheckedButton.Text = "İşaretli Ekle";
			this.addCheckedButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.addCheckedButton.Click += new System.EventHandler(this.AddCheckedButton_Click);
			// 
			// toolBarButton6
			// 
			this.exitButton.Image = ((System.Drawing.Image)(resources.GetObject("toolBarButton6.Image")));
			this.exitButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.exitButton.Name = "toolBarButton6";
			this.exitButton.Size = new System.Drawing.Size(36, 53);
			this.exitButton.Text = "Çıkış";
			this.exitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.exitButton.Click += new System.EventHandler(this.ExitButton_Click);
			// 
			// kyjFilare1
			// 
			this.grid.AllowUserPaste = FlexCell.ClipboardDataEnum.ClipboardText;
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grid.CheckedImage = null;
			this.grid.DefaultFont = new System.Drawing.Font("Arial", 9.75F);
			this.grid.DisplayRowNumber = true;
			this.grid.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.grid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.grid.Location = new System.Drawing.Point(0, 56);
			this.grid.Name = "kyjFilare1";
			this.grid.Size = new System.Drawing.Size(543, 281);
			this.grid.TabIndex = 3;
			this.grid.UncheckedImage = null;
			this.grid.BeforeUserDeleteRow += new FlexCell.Grid.BeforeUserDeleteRowEventHandler(this.Grid_BeforeUserDeleteRow);
			this.grid.LeaveRow += new FlexCell.Grid.LeaveRowEventHandler(this.Grid_LeaveRow);
			this.grid.Load += new System.EventHandler(this.Grid_Load);
			// 
			// LevhaMetraj
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(543, 340);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.grid);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "LevhaMetraj";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Levha Metrajları";
			this.toolBar.ResumeLayout(false);
			this.toolBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
