// The main window's view (its InitializeComponent, called by the constructor), written in its plainest
// working form because the original designer file was not recovered: every control MainForm.cs declares, laid out
// with Dock, and every handler of the MainForm files wired to its control and event.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataGridViewAutoFilter;
namespace LabelPrinting
{
	partial class MainForm
	{
		private MenuStrip MainMenuStrip1;
		private Label UtilizationLabel;

		private void InitializeComponent()
		{
			this.components = new Container();
			this.MainToolbarButton1 = new ToolStripButton();
			this.MainToolbarButton2 = new ToolStripButton();
			this.MainToolbarButton3 = new ToolStripButton();
			this.MainToolbarButton4 = new ToolStripButton();
			this.MainToolbarSeparator1 = new ToolStripSeparator();
			this.MainPanel = new Panel();
			this.MainToolbarButton5 = new ToolStripButton();
			this.FileMenuItem = new ToolStripMenuItem();
			this.EditMenuItem = new ToolStripMenuItem();
			this.ViewMenuItem = new ToolStripMenuItem();
			this.MainToolbarButton6 = new ToolStripButton();
			this.MainToolbarSeparator2 = new ToolStripSeparator();
			this.MainToolStrip = new ToolStrip();
			this.MainToolbarButton7 = new ToolStripButton();
			this.MainToolbarSeparator3 = new ToolStripSeparator();
			this.MainToolbarButton8 = new ToolStripButton();
			this.HelpMenuItem = new ToolStripMenuItem();
			this.StatusLabel1 = new ToolStripStatusLabel();
			this.QuantityTotalLabel = new ToolStripStatusLabel();
			this.progressBar = new ToolStripProgressBar();
			this.MainStatusStrip = new StatusStrip();
			this.StatusLabel3 = new ToolStripStatusLabel();
			this.PerimeterTotalLabel = new ToolStripStatusLabel();
			this.StatusLabel5 = new ToolStripStatusLabel();
			this.RowCountLabel = new ToolStripStatusLabel();
			this.StatusLabel7 = new ToolStripStatusLabel();
			this.ToolsMenuItem = new ToolStripMenuItem();
			this.ToolsMenuSeparator = new ToolStripSeparator();
			this.OptionsMenuItem = new ToolStripMenuItem();
			this.ExitMenuItem = new ToolStripMenuItem();
			this.GridContextMenu = new ContextMenuStrip(this.components);
			this.ContextButton1 = new ToolStripButton();
			this.ContextButton2 = new ToolStripButton();
			this.ContextButton3 = new ToolStripButton();
			this.LayoutSelector = new ToolStripComboBox();
			this.MainTabControl = new TabControl();
			this.LayoutTabPage = new TabPage();
			this.LayoutSplitContainer = new SplitContainer();
			this.PartsGroupBox = new GroupBox();
			this.PartsLabel1 = new Label();
			this.PartsLabel2 = new Label();
			this.CostTotalLabel = new Label();
			this.summaryLabel = new Label();
			this.ExtendedTotalLabel = new Label();
			this.PartsLabel6 = new Label();
			this.FirstValueLabel = new Label();
			this.FirstHeaderLabel = new Label();
			this.PartsLabel9 = new Label();
			this.PartsLabel10 = new Label();
			this.PartsLabel11 = new Label();
			this.PartsLabel12 = new Label();
			this.PartsLabel13 = new Label();
			this.PartsLabel14 = new Label();
			this.ResultsGroupBox = new GroupBox();
			this.ResultsDataGrid = new DataGridView();
			this.IdColumn = new DataGridViewTextBoxColumn();
			this.NameFilterColumn = new DataGridViewAutoFilterTextBoxColumn();
			this.QuantityColumn = new DataGridViewTextBoxColumn();
			this.SizeFilterColumn = new DataGridViewAutoFilterTextBoxColumn();
			this.WidthColumn = new DataGridViewTextBoxColumn();
			this.DepthFilterColumn = new DataGridViewAutoFilterTextBoxColumn();
			this.HeightColumn = new DataGridViewTextBoxColumn();
			this.NoteColumn = new DataGridViewTextBoxColumn();
			this.StatusColumn = new DataGridViewTextBoxColumn();
			this.SaveDetailsCheckBox = new CheckBox();
			this.SecondaryToolStrip = new ToolStrip();
			this.SecondaryButton1 = new ToolStripButton();
			this.SecondaryButton2 = new ToolStripButton();
			this.SecondaryButton3 = new ToolStripButton();
			this.SecondaryButton4 = new ToolStripButton();
			this.SecondaryButton5 = new ToolStripButton();
			this.SecondarySeparator = new ToolStripSeparator();
			this.SecondaryButton6 = new ToolStripButton();
			this.SecondaryButton7 = new ToolStripButton();
			this.SecondaryLabel1 = new ToolStripLabel();
			this.SecondaryLabel2 = new ToolStripLabel();
			this.SecondaryLabel3 = new ToolStripLabel();
			this.OptionsGroupBox = new GroupBox();
			this.RunButton = new Button();
			this.ModeRadioButton1 = new RadioButton();
			this.ModeRadioButton2 = new RadioButton();
			this.ModeRadioButton3 = new RadioButton();
			this.SourceComboBox = new ComboBox();
			this.TargetComboBox = new ComboBox();
			this.DescriptionLabel = new Label();
			this.NameLabel = new Label();
			this.HeightTextBox = new TextBox();
			this.ThresholdTextBox = new TextBox();
			this.ValueLabel = new Label();
			this.UnitLabel = new Label();
			this.SizeGroupBox = new GroupBox();
			this.BottomTextBox = new TextBox();
			this.WidthLabel = new Label();
			this.HeightTextBox2 = new TextBox();
			this.HeightLabel = new Label();
			this.DepthTextBox = new TextBox();
			this.DepthLabel = new Label();
			this.MarginTextBox = new TextBox();
			this.MarginLabel = new Label();
			this.OffsetTextBox = new TextBox();
			this.OffsetLabel = new Label();
			this.EnableCheckBox1 = new CheckBox();
			this.EnableCheckBox2 = new CheckBox();
			this.GridSplit = new SplitContainer();
			this.ViewGroupBox = new GroupBox();
			this.ViewToolStrip = new ToolStrip();
			this.ViewButton1 = new ToolStripButton();
			this.ViewButton2 = new ToolStripButton();
			this.ViewButton3 = new ToolStripButton();
			this.ViewButton4 = new ToolStripButton();
			this.ViewButton5 = new ToolStripButton();
			this.ViewButton6 = new ToolStripButton();
			this.ViewButton7 = new ToolStripButton();
			this.TitlePrefixLabel = new ToolStripLabel();
			this.QuantityLabel = new ToolStripLabel();
			this.sourceGrid = new FlexCell.Grid();
			this.ViewSettingsGroupBox = new GroupBox();
			this.ViewSettingsToolStrip = new ToolStrip();
			this.ViewSettingsButton1 = new ToolStripButton();
			this.ViewSettingsButton2 = new ToolStripButton();
			this.ViewSettingsButton3 = new ToolStripButton();
			this.CalculateButton = new ToolStripButton();
			this.InfoGrid = new FlexCell.Grid();
			this.SecondTabPage = new TabPage();
			this.SecondSplitContainer = new SplitContainer();
			this.SecondGroupBox1 = new GroupBox();
			this.ResultGrid = new FlexCell.Grid();
			this.SecondGroupBox2 = new GroupBox();
			this.sourceGrid2 = new FlexCell.Grid();
			this.ThirdSplitContainer = new SplitContainer();
			this.ThirdGroupBox = new GroupBox();
			this.SplitGrid = new FlexCell.Grid();
			this.ThirdPanel = new Panel();
			this.FourthTabPage = new TabPage();
			this.FourthSplitContainer = new SplitContainer();
			this.FourthGroupBox = new GroupBox();
			this.OrientationRadioButton1 = new RadioButton();
			this.OrientationRadioButton2 = new RadioButton();
			this.CountNumericUpDown1 = new NumericUpDown();
			this.CountNumericUpDown2 = new NumericUpDown();
			this.CountLabel1 = new Label();
			this.CountLabel2 = new Label();
			this.SpacingNumericUpDown = new NumericUpDown();
			this.SpacingLabel = new Label();
			this.LimitNumericUpDown = new NumericUpDown();
			this.LimitLabel = new Label();
			this.TrimLabel1 = new Label();
			this.TrimLabel2 = new Label();
			this.TrimLabel3 = new Label();
			this.TrimNumericUpDown1 = new NumericUpDown();
			this.TrimNumericUpDown2 = new NumericUpDown();
			this.RowNavigator = new NumericUpDown();
			this.TrimNumericUpDown4 = new NumericUpDown();
			this.TrimLabel4 = new Label();
			this.KerfGroupBox = new GroupBox();
			this.KerfNumericUpDown = new NumericUpDown();
			this.KerfLabel1 = new Label();
			this.KerfLabel2 = new Label();
			this.KerfComboBox = new ComboBox();
			this.KerfButton = new Button();
			this.KerfCheckBox = new CheckBox();
			this.KerfNumericUpDown2 = new NumericUpDown();
			this.KerfLabel3 = new Label();
			this.KerfLabel4 = new Label();
			this.KerfComboBox2 = new ComboBox();
			this.KerfButton2 = new Button();
			this.KerfCheckBox2 = new CheckBox();
			this.KerfNumericUpDown3 = new NumericUpDown();
			this.KerfLabel5 = new Label();
			this.KerfLabel6 = new Label();
			this.KerfComboBox3 = new ComboBox();
			this.KerfButton3 = new Button();
			this.KerfCheckBox3 = new CheckBox();
			this.KerfNumericUpDown4 = new NumericUpDown();
			this.KerfLabel7 = new Label();
			this.KerfNumericUpDown5 = new NumericUpDown();
			this.KerfLabel8 = new Label();
			this.KerfLabel9 = new Label();
			this.KerfComboBox4 = new ComboBox();
			this.KerfButton4 = new Button();
			this.KerfCheckBox4 = new CheckBox();
			this.outputGrid = new FlexCell.Grid();
			this.ActionButton1 = new Button();
			this.ActionButton2 = new Button();
			this.ActionButton3 = new Button();
			this.ActionButton4 = new Button();
			this.TargetLabel = new Label();
			this.TargetComboBox2 = new ComboBox();
			this.TargetTextBox = new TextBox();
			this.TargetLabel2 = new Label();
			this.SolveWorker = new BackgroundWorker();
			this.ReportTabPage = new TabPage();
			this.InputGrid = new FlexCell.Grid();
			this.ReportGroupBox1 = new GroupBox();
			this.ReportGroupBox2 = new GroupBox();
			this.ReportSplitContainer = new SplitContainer();
			this.logBox = new RichTextBox();
			this.ReportToolStrip = new ToolStrip();
			this.ReportButton1 = new ToolStripButton();
			this.ReportButton2 = new ToolStripButton();
			this.ReportButton3 = new ToolStripButton();
			this.ReportButton4 = new ToolStripButton();
			this.ReportButton5 = new ToolStripButton();
			this.ReportButton6 = new ToolStripButton();
			this.ReportButton7 = new ToolStripButton();
			this.ReportStatusLabel = new ToolStripStatusLabel();
			this.ReportOptionsGroupBox = new GroupBox();
			this.ReportOptionsButton = new Button();
			this.ExportGroupBox = new GroupBox();
			this.ExportComboBox = new ComboBox();
			this.ExportLabel = new Label();
			this.ExportCheckBox1 = new CheckBox();
			this.ExportCheckBox2 = new CheckBox();
			this.ExportCheckBox3 = new CheckBox();
			this.ExportStatusLabel = new ToolStripStatusLabel();
			this.ReportButton8 = new ToolStripButton();
			this.ExportPathTextBox = new TextBox();
			this.ExportPathLabel = new Label();
			this.ExportFormatComboBox = new ComboBox();
			this.ReportButton9 = new Button();
			this.ReportButton10 = new ToolStripButton();
			this.ReportButton11 = new ToolStripButton();
			this.ReportStatusLabel2 = new ToolStripStatusLabel();
			this.ReportStatusLabel3 = new ToolStripStatusLabel();
			this.ExportGrid = new FlexCell.Grid();
			this.ReportButton12 = new ToolStripButton();
			this.ReportRadioButton1 = new RadioButton();
			this.ReportRadioButton2 = new RadioButton();
			this.ReportLabel = new Label();
			this.titleTextBox = new TextBox();
			this.ReportCheckBox5 = new CheckBox();
			this.ReportCheckBox4 = new CheckBox();
			this.ReportCheckBox3 = new CheckBox();
			this.ReportCheckBox2 = new CheckBox();
			this.ReportCheckBox1 = new CheckBox();
			this.ReportExportButton = new Button();
			this.ExportButton = new ToolStripButton();
			this.HistoryTabPage = new TabPage();
			this.HistoryGroupBox = new GroupBox();
			this.HistoryButton1 = new Button();
			this.HistoryGridGroupBox = new GroupBox();
			this.HistoryGrid = new DataGridView();
			this.HistoryButton2 = new Button();
			this.HistoryButton3 = new Button();
			this.HistoryButton4 = new Button();
			this.previewGrid = new FlexCell.Grid();
			this.MainMenuStrip1 = new MenuStrip();
			this.UtilizationLabel = new Label();
			this.MainPanel.SuspendLayout();
			this.MainStatusStrip.SuspendLayout();
			this.MainTabControl.SuspendLayout();
			this.LayoutTabPage.SuspendLayout();
			this.LayoutSplitContainer.SuspendLayout();
			this.PartsGroupBox.SuspendLayout();
			this.ResultsGroupBox.SuspendLayout();
			this.OptionsGroupBox.SuspendLayout();
			this.SizeGroupBox.SuspendLayout();
			this.GridSplit.SuspendLayout();
			this.ViewGroupBox.SuspendLayout();
			this.ViewSettingsGroupBox.SuspendLayout();
			this.SecondTabPage.SuspendLayout();
			this.SecondSplitContainer.SuspendLayout();
			this.SecondGroupBox1.SuspendLayout();
			this.SecondGroupBox2.SuspendLayout();
			this.ThirdSplitContainer.SuspendLayout();
			this.ThirdGroupBox.SuspendLayout();
			this.ThirdPanel.SuspendLayout();
			this.FourthTabPage.SuspendLayout();
			this.FourthSplitContainer.SuspendLayout();
			this.FourthGroupBox.SuspendLayout();
			this.KerfGroupBox.SuspendLayout();
			this.ReportTabPage.SuspendLayout();
			this.ReportGroupBox1.SuspendLayout();
			this.ReportGroupBox2.SuspendLayout();
			this.ReportSplitContainer.SuspendLayout();
			this.ReportOptionsGroupBox.SuspendLayout();
			this.ExportGroupBox.SuspendLayout();
			this.HistoryTabPage.SuspendLayout();
			this.HistoryGroupBox.SuspendLayout();
			this.HistoryGridGroupBox.SuspendLayout();
			this.MainMenuStrip1.SuspendLayout();
			this.MainToolStrip.SuspendLayout();
			this.SecondaryToolStrip.SuspendLayout();
			this.ViewToolStrip.SuspendLayout();
			this.ViewSettingsToolStrip.SuspendLayout();
			this.ReportToolStrip.SuspendLayout();
			this.SuspendLayout();
			// MainToolbarButton1
			this.MainToolbarButton1.Name = "MainToolbarButton1";
			this.MainToolbarButton1.Text = "Import Excel";
			this.MainToolbarButton1.Click += new System.EventHandler(this.ImportSelection);
			// MainToolbarButton2
			this.MainToolbarButton2.Name = "MainToolbarButton2";
			this.MainToolbarButton2.Text = "Sheets";
			this.MainToolbarButton2.Click += new System.EventHandler(this.OpenSheetManager);
			// MainToolbarButton3
			this.MainToolbarButton3.Name = "MainToolbarButton3";
			this.MainToolbarButton3.Text = "Sheet lengths";
			this.MainToolbarButton3.Click += new System.EventHandler(this.ShowSheetStockDialog);
			// MainToolbarButton4
			this.MainToolbarButton4.Name = "MainToolbarButton4";
			this.MainToolbarButton4.Text = "Print preview";
			this.MainToolbarButton4.Click += new System.EventHandler(this.OnPrintPreviewClick);
			// MainToolbarSeparator1
			this.MainToolbarSeparator1.Name = "MainToolbarSeparator1";
			// MainPanel
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Dock = DockStyle.Fill;
			this.MainPanel.Controls.Add(this.MainTabControl);
			// MainToolbarButton5
			this.MainToolbarButton5.Name = "MainToolbarButton5";
			this.MainToolbarButton5.Text = "Export Excel";
			this.MainToolbarButton5.Click += new System.EventHandler(this.OnExportExcelClick);
			// FileMenuItem
			this.FileMenuItem.Name = "FileMenuItem";
			this.FileMenuItem.Text = "&File";
			this.FileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.ExitMenuItem });
			// EditMenuItem
			this.EditMenuItem.Name = "EditMenuItem";
			this.EditMenuItem.Text = "&Edit";
			// ViewMenuItem
			this.ViewMenuItem.Name = "ViewMenuItem";
			this.ViewMenuItem.Text = "&View";
			this.ViewMenuItem.Click += new System.EventHandler(this.OnNoOpClick);
			// MainToolbarButton6
			this.MainToolbarButton6.Name = "MainToolbarButton6";
			this.MainToolbarButton6.Text = "Export PDF";
			this.MainToolbarButton6.Click += new System.EventHandler(this.OnExportPdfClick);
			// MainToolbarSeparator2
			this.MainToolbarSeparator2.Name = "MainToolbarSeparator2";
			// MainToolStrip
			this.MainToolStrip.Name = "MainToolStrip";
			this.MainToolStrip.Dock = DockStyle.Top;
			this.MainToolStrip.Items.AddRange(new ToolStripItem[] { this.MainToolbarButton1, this.MainToolbarButton2, this.MainToolbarButton3, this.MainToolbarSeparator1, this.MainToolbarButton4, this.MainToolbarButton5, this.MainToolbarButton6, this.MainToolbarSeparator2, this.MainToolbarButton7, this.MainToolbarSeparator3, this.MainToolbarButton8, this.LayoutSelector });
			// MainToolbarButton7
			this.MainToolbarButton7.Name = "MainToolbarButton7";
			this.MainToolbarButton7.Text = "Save layouts";
			this.MainToolbarButton7.Click += new System.EventHandler(this.OnExportClick);
			// MainToolbarSeparator3
			this.MainToolbarSeparator3.Name = "MainToolbarSeparator3";
			// MainToolbarButton8
			this.MainToolbarButton8.Name = "MainToolbarButton8";
			this.MainToolbarButton8.Text = "Help";
			this.MainToolbarButton8.Click += new System.EventHandler(this.OpenHelpFile);
			// HelpMenuItem
			this.HelpMenuItem.Name = "HelpMenuItem";
			this.HelpMenuItem.Text = "&Help";
			// StatusLabel1
			this.StatusLabel1.Name = "StatusLabel1";
			this.StatusLabel1.Text = "Quantity:";
			// QuantityTotalLabel
			this.QuantityTotalLabel.Name = "QuantityTotalLabel";
			this.QuantityTotalLabel.Text = "0";
			// progressBar
			this.progressBar.Name = "progressBar";
			// MainStatusStrip
			this.MainStatusStrip.Name = "MainStatusStrip";
			this.MainStatusStrip.Dock = DockStyle.Bottom;
			this.MainStatusStrip.Items.AddRange(new ToolStripItem[] { this.StatusLabel1, this.QuantityTotalLabel, this.StatusLabel3, this.PerimeterTotalLabel, this.StatusLabel5, this.ReportStatusLabel3, this.StatusLabel7, this.RowCountLabel, this.progressBar, this.ReportStatusLabel, this.ExportStatusLabel, this.ReportStatusLabel2 });
			// StatusLabel3
			this.StatusLabel3.Name = "StatusLabel3";
			this.StatusLabel3.Text = "Perimeter:";
			// PerimeterTotalLabel
			this.PerimeterTotalLabel.Name = "PerimeterTotalLabel";
			this.PerimeterTotalLabel.Text = "0";
			// StatusLabel5
			this.StatusLabel5.Name = "StatusLabel5";
			this.StatusLabel5.Text = "Area:";
			// RowCountLabel
			this.RowCountLabel.Name = "RowCountLabel";
			this.RowCountLabel.Text = "0";
			// StatusLabel7
			this.StatusLabel7.Name = "StatusLabel7";
			this.StatusLabel7.Text = "Rows:";
			// ToolsMenuItem
			this.ToolsMenuItem.Name = "ToolsMenuItem";
			this.ToolsMenuItem.Text = "&Tools";
			this.ToolsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.OptionsMenuItem, this.ToolsMenuSeparator });
			// ToolsMenuSeparator
			this.ToolsMenuSeparator.Name = "ToolsMenuSeparator";
			// OptionsMenuItem
			this.OptionsMenuItem.Name = "OptionsMenuItem";
			this.OptionsMenuItem.Text = "&Options...";
			this.OptionsMenuItem.Click += new System.EventHandler(this.OnSettingsClick);
			// ExitMenuItem
			this.ExitMenuItem.Name = "ExitMenuItem";
			this.ExitMenuItem.Text = "E&xit";
			this.ExitMenuItem.Click += new System.EventHandler(this.CloseMainForm);
			// GridContextMenu
			this.GridContextMenu.Name = "GridContextMenu";
			this.GridContextMenu.Items.AddRange(new ToolStripItem[] { this.ContextButton1, this.ContextButton2, this.ContextButton3 });
			// ContextButton1
			this.ContextButton1.Name = "ContextButton1";
			this.ContextButton1.Text = "Copy";
			this.ContextButton1.Click += new System.EventHandler(this.CopySelection);
			// ContextButton2
			this.ContextButton2.Name = "ContextButton2";
			this.ContextButton2.Text = "Paste";
			this.ContextButton2.Click += new System.EventHandler(this.PasteSelection);
			// ContextButton3
			this.ContextButton3.Name = "ContextButton3";
			this.ContextButton3.Text = "Clear rows";
			this.ContextButton3.Click += new System.EventHandler(this.ClearRows);
			// LayoutSelector
			this.LayoutSelector.Name = "LayoutSelector";
			this.LayoutSelector.DropDownStyle = ComboBoxStyle.DropDownList;
			this.LayoutSelector.Items.AddRange(new object[] { "1/1", "1/2", "1/4", "1/6", "1/10" });
			// MainTabControl
			this.MainTabControl.Name = "MainTabControl";
			this.MainTabControl.Dock = DockStyle.Fill;
			this.MainTabControl.Controls.Add(this.LayoutTabPage);
			this.MainTabControl.Controls.Add(this.SecondTabPage);
			this.MainTabControl.Controls.Add(this.FourthTabPage);
			this.MainTabControl.Controls.Add(this.ReportTabPage);
			this.MainTabControl.Controls.Add(this.HistoryTabPage);
			// LayoutTabPage
			this.LayoutTabPage.Name = "LayoutTabPage";
			this.LayoutTabPage.Text = "Parts and sheets";
			this.LayoutTabPage.Controls.Add(this.LayoutSplitContainer);
			// LayoutSplitContainer
			this.LayoutSplitContainer.Name = "LayoutSplitContainer";
			this.LayoutSplitContainer.Dock = DockStyle.Fill;
			this.LayoutSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.LayoutSplitContainer.Size = new Size(1160, 640);
			this.LayoutSplitContainer.SplitterDistance = 360;
			this.LayoutSplitContainer.Panel1.Controls.Add(this.ResultsGroupBox);
			this.LayoutSplitContainer.Panel1.Controls.Add(this.SizeGroupBox);
			this.LayoutSplitContainer.Panel1.Controls.Add(this.OptionsGroupBox);
			this.LayoutSplitContainer.Panel1.Controls.Add(this.PartsGroupBox);
			this.LayoutSplitContainer.Panel2.Controls.Add(this.GridSplit);
			// PartsGroupBox
			this.PartsGroupBox.Name = "PartsGroupBox";
			this.PartsGroupBox.Dock = DockStyle.Top;
			this.PartsGroupBox.Height = 150;
			this.PartsGroupBox.Text = "Result";
			this.PartsGroupBox.Controls.Add(this.PartsLabel1);
			this.PartsGroupBox.Controls.Add(this.UtilizationLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel2);
			this.PartsGroupBox.Controls.Add(this.PartsLabel6);
			this.PartsGroupBox.Controls.Add(this.PartsLabel9);
			this.PartsGroupBox.Controls.Add(this.FirstValueLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel10);
			this.PartsGroupBox.Controls.Add(this.FirstHeaderLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel11);
			this.PartsGroupBox.Controls.Add(this.CostTotalLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel12);
			this.PartsGroupBox.Controls.Add(this.ExtendedTotalLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel13);
			this.PartsGroupBox.Controls.Add(this.summaryLabel);
			this.PartsGroupBox.Controls.Add(this.PartsLabel14);
			// PartsLabel1
			this.PartsLabel1.Name = "PartsLabel1";
			this.PartsLabel1.Location = new Point(8, 20);
			this.PartsLabel1.Size = new Size(60, 23);
			this.PartsLabel1.Text = "Utilization:";
			// PartsLabel2
			this.PartsLabel2.Name = "PartsLabel2";
			this.PartsLabel2.Location = new Point(140, 20);
			this.PartsLabel2.Size = new Size(60, 23);
			this.PartsLabel2.Text = "Best util.:";
			// CostTotalLabel
			this.CostTotalLabel.Name = "CostTotalLabel";
			this.CostTotalLabel.Location = new Point(206, 48);
			this.CostTotalLabel.Size = new Size(60, 23);
			// summaryLabel
			this.summaryLabel.Name = "summaryLabel";
			this.summaryLabel.Location = new Point(104, 76);
			this.summaryLabel.Size = new Size(60, 23);
			// ExtendedTotalLabel
			this.ExtendedTotalLabel.Name = "ExtendedTotalLabel";
			this.ExtendedTotalLabel.Location = new Point(338, 48);
			this.ExtendedTotalLabel.Size = new Size(60, 23);
			// PartsLabel6
			this.PartsLabel6.Name = "PartsLabel6";
			this.PartsLabel6.Location = new Point(206, 20);
			this.PartsLabel6.Size = new Size(60, 23);
			// FirstValueLabel
			this.FirstValueLabel.Name = "FirstValueLabel";
			this.FirstValueLabel.Location = new Point(338, 20);
			this.FirstValueLabel.Size = new Size(60, 23);
			// FirstHeaderLabel
			this.FirstHeaderLabel.Name = "FirstHeaderLabel";
			this.FirstHeaderLabel.Location = new Point(74, 48);
			this.FirstHeaderLabel.Size = new Size(60, 23);
			// PartsLabel9
			this.PartsLabel9.Name = "PartsLabel9";
			this.PartsLabel9.Location = new Point(272, 20);
			this.PartsLabel9.Size = new Size(60, 23);
			this.PartsLabel9.Text = "Parts:";
			// PartsLabel10
			this.PartsLabel10.Name = "PartsLabel10";
			this.PartsLabel10.Location = new Point(8, 48);
			this.PartsLabel10.Size = new Size(60, 23);
			this.PartsLabel10.Text = "Part area:";
			// PartsLabel11
			this.PartsLabel11.Name = "PartsLabel11";
			this.PartsLabel11.Location = new Point(140, 48);
			this.PartsLabel11.Size = new Size(66, 23);
			this.PartsLabel11.Text = "Sheet area:";
			// PartsLabel12
			this.PartsLabel12.Name = "PartsLabel12";
			this.PartsLabel12.Location = new Point(272, 48);
			this.PartsLabel12.Size = new Size(60, 23);
			this.PartsLabel12.Text = "Cost:";
			// PartsLabel13
			this.PartsLabel13.Name = "PartsLabel13";
			this.PartsLabel13.Location = new Point(8, 76);
			this.PartsLabel13.Size = new Size(90, 23);
			this.PartsLabel13.Text = "Sheets/layouts:";
			// PartsLabel14
			this.PartsLabel14.Name = "PartsLabel14";
			this.PartsLabel14.Location = new Point(140, 76);
			this.PartsLabel14.Size = new Size(60, 23);
			this.PartsLabel14.Text = "";
			// ResultsGroupBox
			this.ResultsGroupBox.Name = "ResultsGroupBox";
			this.ResultsGroupBox.Dock = DockStyle.Fill;
			this.ResultsGroupBox.Text = "Orders";
			this.ResultsGroupBox.Controls.Add(this.ResultsDataGrid);
			this.ResultsGroupBox.Controls.Add(this.SaveDetailsCheckBox);
			this.ResultsGroupBox.Controls.Add(this.SecondaryToolStrip);
			// ResultsDataGrid
			this.ResultsDataGrid.Name = "ResultsDataGrid";
			this.ResultsDataGrid.Dock = DockStyle.Fill;
			this.ResultsDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.ResultsDataGrid.MultiSelect = false;
			this.ResultsDataGrid.AutoGenerateColumns = false;
			this.ResultsDataGrid.AllowUserToAddRows = false;
			this.ResultsDataGrid.Columns.AddRange(new DataGridViewColumn[] { this.IdColumn, this.NameFilterColumn, this.QuantityColumn, this.SizeFilterColumn, this.WidthColumn, this.DepthFilterColumn, this.HeightColumn, this.NoteColumn, this.StatusColumn });
			this.ResultsDataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnRecordRowSelected);
			this.ResultsDataGrid.SelectionChanged += new System.EventHandler(this.LoadSelectedRecordDetails);
			this.ResultsDataGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.CacheEditedRow);
			this.ResultsDataGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.UpdateRecordCountLabels);
			// IdColumn
			this.IdColumn.Name = "ID";
			this.IdColumn.DataPropertyName = "ID";
			this.IdColumn.HeaderText = "ID";
			this.IdColumn.Visible = false;
			// NameFilterColumn
			this.NameFilterColumn.Name = "OrderName";
			this.NameFilterColumn.DataPropertyName = "OrderName";
			this.NameFilterColumn.HeaderText = "OrderName";
			// QuantityColumn
			this.QuantityColumn.Name = "Customer";
			this.QuantityColumn.DataPropertyName = "Customer";
			this.QuantityColumn.HeaderText = "Customer";
			// SizeFilterColumn
			this.SizeFilterColumn.Name = "OrderDate";
			this.SizeFilterColumn.DataPropertyName = "OrderDate";
			this.SizeFilterColumn.HeaderText = "OrderDate";
			// WidthColumn
			this.WidthColumn.Name = "Tel";
			this.WidthColumn.DataPropertyName = "Tel";
			this.WidthColumn.HeaderText = "Tel";
			// DepthFilterColumn
			this.DepthFilterColumn.Name = "Address";
			this.DepthFilterColumn.DataPropertyName = "Address";
			this.DepthFilterColumn.HeaderText = "Address";
			// HeightColumn
			this.HeightColumn.Name = "Linkman";
			this.HeightColumn.DataPropertyName = "Linkman";
			this.HeightColumn.HeaderText = "Linkman";
			// NoteColumn
			this.NoteColumn.Name = "Due";
			this.NoteColumn.DataPropertyName = "Due";
			this.NoteColumn.HeaderText = "Due";
			// StatusColumn
			this.StatusColumn.Name = "Memo";
			this.StatusColumn.DataPropertyName = "Memo";
			this.StatusColumn.HeaderText = "Memo";
			// SaveDetailsCheckBox
			this.SaveDetailsCheckBox.Name = "SaveDetailsCheckBox";
			this.SaveDetailsCheckBox.Dock = DockStyle.Bottom;
			this.SaveDetailsCheckBox.Checked = true;
			this.SaveDetailsCheckBox.Text = "Save the plan with the order";
			// SecondaryToolStrip
			this.SecondaryToolStrip.Name = "SecondaryToolStrip";
			this.SecondaryToolStrip.Dock = DockStyle.Top;
			this.SecondaryToolStrip.Items.AddRange(new ToolStripItem[] { this.SecondaryButton1, this.SecondaryButton2, this.SecondaryButton3, this.SecondaryButton4, this.SecondaryButton5, this.ReportButton8, this.SecondarySeparator, this.SecondaryButton6, this.SecondaryButton7, this.SecondaryLabel1, this.SecondaryLabel2, this.SecondaryLabel3 });
			// SecondaryButton1
			this.SecondaryButton1.Name = "SecondaryButton1";
			this.SecondaryButton1.Text = "Load";
			this.SecondaryButton1.Click += new System.EventHandler(this.LoadRecordsFromDatabase);
			// SecondaryButton2
			this.SecondaryButton2.Name = "SecondaryButton2";
			this.SecondaryButton2.Text = "New";
			this.SecondaryButton2.Click += new System.EventHandler(this.SaveNewRecord);
			// SecondaryButton3
			this.SecondaryButton3.Name = "SecondaryButton3";
			this.SecondaryButton3.Text = "Delete";
			this.SecondaryButton3.Click += new System.EventHandler(this.DeleteSelectedRecord);
			// SecondaryButton4
			this.SecondaryButton4.Name = "SecondaryButton4";
			this.SecondaryButton4.Text = "Save orders";
			this.SecondaryButton4.Click += new System.EventHandler(this.SaveCachedRows);
			// SecondaryButton5
			this.SecondaryButton5.Name = "SecondaryButton5";
			this.SecondaryButton5.Text = "Save parts";
			this.SecondaryButton5.Click += new System.EventHandler(this.SaveGridRecords);
			// SecondarySeparator
			this.SecondarySeparator.Name = "SecondarySeparator";
			// SecondaryButton6
			this.SecondaryButton6.Name = "SecondaryButton6";
			this.SecondaryButton6.Text = "Delete all";
			this.SecondaryButton6.Click += new System.EventHandler(this.DeleteAllRecords);
			// SecondaryButton7
			this.SecondaryButton7.Name = "SecondaryButton7";
			this.SecondaryButton7.Text = "Remove filter";
			this.SecondaryButton7.Visible = false;
			this.SecondaryButton7.Click += new System.EventHandler(this.RemoveGridFilter);
			// SecondaryLabel1
			this.SecondaryLabel1.Name = "SecondaryLabel1";
			// SecondaryLabel2
			this.SecondaryLabel2.Name = "SecondaryLabel2";
			this.SecondaryLabel2.Text = "|";
			// SecondaryLabel3
			this.SecondaryLabel3.Name = "SecondaryLabel3";
			// OptionsGroupBox
			this.OptionsGroupBox.Name = "OptionsGroupBox";
			this.OptionsGroupBox.Dock = DockStyle.Bottom;
			this.OptionsGroupBox.Height = 150;
			this.OptionsGroupBox.Text = "Options";
			this.OptionsGroupBox.Controls.Add(this.ModeRadioButton1);
			this.OptionsGroupBox.Controls.Add(this.ModeRadioButton2);
			this.OptionsGroupBox.Controls.Add(this.ModeRadioButton3);
			this.OptionsGroupBox.Controls.Add(this.RunButton);
			this.OptionsGroupBox.Controls.Add(this.DescriptionLabel);
			this.OptionsGroupBox.Controls.Add(this.SourceComboBox);
			this.OptionsGroupBox.Controls.Add(this.NameLabel);
			this.OptionsGroupBox.Controls.Add(this.TargetComboBox);
			this.OptionsGroupBox.Controls.Add(this.ValueLabel);
			this.OptionsGroupBox.Controls.Add(this.HeightTextBox);
			this.OptionsGroupBox.Controls.Add(this.UnitLabel);
			this.OptionsGroupBox.Controls.Add(this.ThresholdTextBox);
			// RunButton
			this.RunButton.Name = "RunButton";
			this.RunButton.Location = new Point(8, 48);
			this.RunButton.Size = new Size(110, 23);
			this.RunButton.Text = "Run";
			this.RunButton.Click += new System.EventHandler(this.OnProcessClick);
			// ModeRadioButton1
			this.ModeRadioButton1.Name = "ModeRadioButton1";
			this.ModeRadioButton1.Location = new Point(8, 20);
			this.ModeRadioButton1.Size = new Size(120, 23);
			this.ModeRadioButton1.Text = "Cut to the same";
			// ModeRadioButton2
			this.ModeRadioButton2.Name = "ModeRadioButton2";
			this.ModeRadioButton2.Location = new Point(134, 20);
			this.ModeRadioButton2.Size = new Size(120, 23);
			this.ModeRadioButton2.Text = "Guillotine";
			this.ModeRadioButton2.Checked = true;
			// ModeRadioButton3
			this.ModeRadioButton3.Name = "ModeRadioButton3";
			this.ModeRadioButton3.Location = new Point(260, 20);
			this.ModeRadioButton3.Size = new Size(120, 23);
			this.ModeRadioButton3.Text = "Linear";
			// SourceComboBox
			this.SourceComboBox.Name = "SourceComboBox";
			this.SourceComboBox.Location = new Point(190, 48);
			this.SourceComboBox.Size = new Size(120, 23);
			// TargetComboBox
			this.TargetComboBox.Name = "TargetComboBox";
			this.TargetComboBox.Location = new Point(74, 76);
			this.TargetComboBox.Size = new Size(54, 23);
			// DescriptionLabel
			this.DescriptionLabel.Name = "DescriptionLabel";
			this.DescriptionLabel.Location = new Point(124, 48);
			this.DescriptionLabel.Size = new Size(60, 23);
			this.DescriptionLabel.Text = "Tool offset";
			// NameLabel
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Location = new Point(8, 76);
			this.NameLabel.Size = new Size(60, 23);
			this.NameLabel.Text = "Reserve";
			// HeightTextBox
			this.HeightTextBox.Name = "HeightTextBox";
			this.HeightTextBox.Location = new Point(200, 76);
			this.HeightTextBox.Size = new Size(120, 23);
			// ThresholdTextBox
			this.ThresholdTextBox.Name = "ThresholdTextBox";
			this.ThresholdTextBox.Location = new Point(200, 104);
			this.ThresholdTextBox.Size = new Size(120, 23);
			// ValueLabel
			this.ValueLabel.Name = "ValueLabel";
			this.ValueLabel.Location = new Point(134, 76);
			this.ValueLabel.Size = new Size(60, 23);
			this.ValueLabel.Text = "Height";
			// UnitLabel
			this.UnitLabel.Name = "UnitLabel";
			this.UnitLabel.Location = new Point(134, 104);
			this.UnitLabel.Size = new Size(60, 23);
			this.UnitLabel.Text = "Limit";
			// SizeGroupBox
			this.SizeGroupBox.Name = "SizeGroupBox";
			this.SizeGroupBox.Dock = DockStyle.Bottom;
			this.SizeGroupBox.Height = 150;
			this.SizeGroupBox.Text = "Saw and trims";
			this.SizeGroupBox.Controls.Add(this.OffsetLabel);
			this.SizeGroupBox.Controls.Add(this.OffsetTextBox);
			this.SizeGroupBox.Controls.Add(this.MarginLabel);
			this.SizeGroupBox.Controls.Add(this.MarginTextBox);
			this.SizeGroupBox.Controls.Add(this.DepthLabel);
			this.SizeGroupBox.Controls.Add(this.DepthTextBox);
			this.SizeGroupBox.Controls.Add(this.HeightLabel);
			this.SizeGroupBox.Controls.Add(this.HeightTextBox2);
			this.SizeGroupBox.Controls.Add(this.WidthLabel);
			this.SizeGroupBox.Controls.Add(this.BottomTextBox);
			this.SizeGroupBox.Controls.Add(this.EnableCheckBox1);
			this.SizeGroupBox.Controls.Add(this.EnableCheckBox2);
			// BottomTextBox
			this.BottomTextBox.Name = "BottomTextBox";
			this.BottomTextBox.Location = new Point(74, 76);
			this.BottomTextBox.Size = new Size(120, 23);
			this.BottomTextBox.Text = "0";
			// WidthLabel
			this.WidthLabel.Name = "WidthLabel";
			this.WidthLabel.Location = new Point(8, 76);
			this.WidthLabel.Size = new Size(60, 23);
			this.WidthLabel.Text = "Bottom";
			// HeightTextBox2
			this.HeightTextBox2.Name = "HeightTextBox2";
			this.HeightTextBox2.Location = new Point(266, 48);
			this.HeightTextBox2.Size = new Size(120, 23);
			this.HeightTextBox2.Text = "0";
			// HeightLabel
			this.HeightLabel.Name = "HeightLabel";
			this.HeightLabel.Location = new Point(200, 48);
			this.HeightLabel.Size = new Size(60, 23);
			this.HeightLabel.Text = "Top";
			// DepthTextBox
			this.DepthTextBox.Name = "DepthTextBox";
			this.DepthTextBox.Location = new Point(74, 48);
			this.DepthTextBox.Size = new Size(120, 23);
			this.DepthTextBox.Text = "0";
			// DepthLabel
			this.DepthLabel.Name = "DepthLabel";
			this.DepthLabel.Location = new Point(8, 48);
			this.DepthLabel.Size = new Size(60, 23);
			this.DepthLabel.Text = "Right";
			// MarginTextBox
			this.MarginTextBox.Name = "MarginTextBox";
			this.MarginTextBox.Location = new Point(266, 20);
			this.MarginTextBox.Size = new Size(120, 23);
			this.MarginTextBox.Text = "0";
			// MarginLabel
			this.MarginLabel.Name = "MarginLabel";
			this.MarginLabel.Location = new Point(200, 20);
			this.MarginLabel.Size = new Size(60, 23);
			this.MarginLabel.Text = "Left";
			// OffsetTextBox
			this.OffsetTextBox.Name = "OffsetTextBox";
			this.OffsetTextBox.Location = new Point(74, 20);
			this.OffsetTextBox.Size = new Size(120, 23);
			this.OffsetTextBox.Text = "0";
			// OffsetLabel
			this.OffsetLabel.Name = "OffsetLabel";
			this.OffsetLabel.Location = new Point(8, 20);
			this.OffsetLabel.Size = new Size(60, 23);
			this.OffsetLabel.Text = "Saw";
			// EnableCheckBox1
			this.EnableCheckBox1.Name = "EnableCheckBox1";
			this.EnableCheckBox1.Location = new Point(200, 76);
			this.EnableCheckBox1.Size = new Size(120, 23);
			this.EnableCheckBox1.Text = "Box messages";
			// EnableCheckBox2
			this.EnableCheckBox2.Name = "EnableCheckBox2";
			this.EnableCheckBox2.Location = new Point(8, 104);
			this.EnableCheckBox2.Size = new Size(120, 23);
			this.EnableCheckBox2.Text = "Fewer layouts";
			// GridSplit
			this.GridSplit.Name = "GridSplit";
			this.GridSplit.Dock = DockStyle.Fill;
			this.GridSplit.FixedPanel = FixedPanel.Panel1;
			this.GridSplit.Size = new Size(1160, 640);
			this.GridSplit.Orientation = Orientation.Horizontal;
			this.GridSplit.SplitterDistance = 330;
			this.GridSplit.Panel1.Controls.Add(this.ViewGroupBox);
			this.GridSplit.Panel2.Controls.Add(this.ViewSettingsGroupBox);
			// ViewGroupBox
			this.ViewGroupBox.Name = "ViewGroupBox";
			this.ViewGroupBox.Dock = DockStyle.Fill;
			this.ViewGroupBox.Text = "Parts";
			this.ViewGroupBox.Controls.Add(this.sourceGrid);
			this.ViewGroupBox.Controls.Add(this.ViewToolStrip);
			// ViewToolStrip
			this.ViewToolStrip.Name = "ViewToolStrip";
			this.ViewToolStrip.Dock = DockStyle.Top;
			this.ViewToolStrip.Items.AddRange(new ToolStripItem[] { this.ViewButton1, this.ViewButton2, this.ViewButton3, this.ViewButton4, this.ViewButton5, this.ViewButton6, this.ViewButton7, this.TitlePrefixLabel, this.QuantityLabel });
			// ViewButton1
			this.ViewButton1.Name = "ViewButton1";
			this.ViewButton1.Text = "Insert row";
			this.ViewButton1.Click += new System.EventHandler(this.InsertRowClick);
			// ViewButton2
			this.ViewButton2.Name = "ViewButton2";
			this.ViewButton2.Text = "Delete row";
			this.ViewButton2.Click += new System.EventHandler(this.DeleteRowClick);
			// ViewButton3
			this.ViewButton3.Name = "ViewButton3";
			this.ViewButton3.Text = "Up";
			this.ViewButton3.Click += new System.EventHandler(this.MoveRowUp);
			// ViewButton4
			this.ViewButton4.Name = "ViewButton4";
			this.ViewButton4.Text = "Down";
			this.ViewButton4.Click += new System.EventHandler(this.MoveRowDown);
			// ViewButton5
			this.ViewButton5.Name = "ViewButton5";
			this.ViewButton5.Text = "Sort up";
			this.ViewButton5.Click += new System.EventHandler(this.HandleSortAscendingClick);
			// ViewButton6
			this.ViewButton6.Name = "ViewButton6";
			this.ViewButton6.Text = "Sort down";
			this.ViewButton6.Click += new System.EventHandler(this.HandleSortDescendingClick);
			// ViewButton7
			this.ViewButton7.Name = "ViewButton7";
			this.ViewButton7.Text = "Merge same";
			this.ViewButton7.Click += new System.EventHandler(this.MergeRowsByKey);
			// TitlePrefixLabel
			this.TitlePrefixLabel.Name = "TitlePrefixLabel";
			// QuantityLabel
			this.QuantityLabel.Name = "QuantityLabel";
			// sourceGrid
			this.sourceGrid.Name = "sourceGrid";
			this.sourceGrid.Dock = DockStyle.Fill;
			this.sourceGrid.ContextMenuStrip = this.GridContextMenu;
			this.sourceGrid.CellChange += new FlexCell.Grid.CellChangeEventHandler(this.OnCellChanged);
			this.sourceGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ToggleCheckColumn);
			this.sourceGrid.ButtonClick += new FlexCell.Grid.ButtonClickEventHandler(this.OnCalculateClick);
			// ViewSettingsGroupBox
			this.ViewSettingsGroupBox.Name = "ViewSettingsGroupBox";
			this.ViewSettingsGroupBox.Dock = DockStyle.Fill;
			this.ViewSettingsGroupBox.Text = "Sheets";
			this.ViewSettingsGroupBox.Controls.Add(this.InfoGrid);
			this.ViewSettingsGroupBox.Controls.Add(this.ViewSettingsToolStrip);
			// ViewSettingsToolStrip
			this.ViewSettingsToolStrip.Name = "ViewSettingsToolStrip";
			this.ViewSettingsToolStrip.Dock = DockStyle.Top;
			this.ViewSettingsToolStrip.Items.AddRange(new ToolStripItem[] { this.ViewSettingsButton1, this.ViewSettingsButton2, this.ViewSettingsButton3, this.CalculateButton });
			// ViewSettingsButton1
			this.ViewSettingsButton1.Name = "ViewSettingsButton1";
			this.ViewSettingsButton1.Text = "Sheets";
			this.ViewSettingsButton1.Click += new System.EventHandler(this.OpenSheetManager);
			// ViewSettingsButton2
			this.ViewSettingsButton2.Name = "ViewSettingsButton2";
			this.ViewSettingsButton2.Text = "Sheet lengths";
			this.ViewSettingsButton2.Click += new System.EventHandler(this.ShowSheetStockDialog);
			// ViewSettingsButton3
			this.ViewSettingsButton3.Name = "ViewSettingsButton3";
			this.ViewSettingsButton3.Text = "+10 rows";
			this.ViewSettingsButton3.Click += new System.EventHandler(this.AddTenPartRows);
			// CalculateButton
			this.CalculateButton.Name = "CalculateButton";
			this.CalculateButton.Text = "Calculate";
			this.CalculateButton.Click += new System.EventHandler(this.OnProcessClick);
			// InfoGrid
			this.InfoGrid.Name = "InfoGrid";
			this.InfoGrid.Dock = DockStyle.Fill;
			this.InfoGrid.ContextMenuStrip = this.GridContextMenu;
			// SecondTabPage
			this.SecondTabPage.Name = "SecondTabPage";
			this.SecondTabPage.Text = "Layouts";
			this.SecondTabPage.Controls.Add(this.SecondSplitContainer);
			// SecondSplitContainer
			this.SecondSplitContainer.Name = "SecondSplitContainer";
			this.SecondSplitContainer.Dock = DockStyle.Fill;
			this.SecondSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.SecondSplitContainer.Size = new Size(1160, 640);
			this.SecondSplitContainer.SplitterDistance = 420;
			this.SecondSplitContainer.Panel1.Controls.Add(this.SecondGroupBox2);
			this.SecondSplitContainer.Panel1.Controls.Add(this.SecondGroupBox1);
			this.SecondSplitContainer.Panel2.Controls.Add(this.ThirdSplitContainer);
			// SecondGroupBox1
			this.SecondGroupBox1.Name = "SecondGroupBox1";
			this.SecondGroupBox1.Dock = DockStyle.Bottom;
			this.SecondGroupBox1.Height = 220;
			this.SecondGroupBox1.Text = "Offcuts";
			this.SecondGroupBox1.Controls.Add(this.ResultGrid);
			// ResultGrid
			this.ResultGrid.Name = "ResultGrid";
			this.ResultGrid.Dock = DockStyle.Fill;
			// SecondGroupBox2
			this.SecondGroupBox2.Name = "SecondGroupBox2";
			this.SecondGroupBox2.Dock = DockStyle.Fill;
			this.SecondGroupBox2.Text = "Layouts";
			this.SecondGroupBox2.Controls.Add(this.sourceGrid2);
			// sourceGrid2
			this.sourceGrid2.Name = "sourceGrid2";
			this.sourceGrid2.Dock = DockStyle.Fill;
			this.sourceGrid2.EnterRow += new FlexCell.Grid.EnterRowEventHandler(this.OnGridEnterRow);
			// ThirdSplitContainer
			this.ThirdSplitContainer.Name = "ThirdSplitContainer";
			this.ThirdSplitContainer.Dock = DockStyle.Fill;
			this.ThirdSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.ThirdSplitContainer.Size = new Size(1160, 640);
			this.ThirdSplitContainer.Orientation = Orientation.Horizontal;
			this.ThirdSplitContainer.SplitterDistance = 160;
			this.ThirdSplitContainer.Panel1.Controls.Add(this.ThirdGroupBox);
			this.ThirdSplitContainer.Panel2.Controls.Add(this.ThirdPanel);
			// ThirdGroupBox
			this.ThirdGroupBox.Name = "ThirdGroupBox";
			this.ThirdGroupBox.Dock = DockStyle.Fill;
			this.ThirdGroupBox.Text = "Pages";
			this.ThirdGroupBox.Controls.Add(this.SplitGrid);
			this.ThirdGroupBox.Controls.Add(this.TargetTextBox);
			this.ThirdGroupBox.Controls.Add(this.TargetLabel2);
			this.ThirdGroupBox.Controls.Add(this.TargetComboBox2);
			this.ThirdGroupBox.Controls.Add(this.TargetLabel);
			// SplitGrid
			this.SplitGrid.Name = "SplitGrid";
			this.SplitGrid.Dock = DockStyle.Fill;
			this.SplitGrid.EnterRow += new FlexCell.Grid.EnterRowEventHandler(this.PopulatePageSelector);
			// ThirdPanel
			this.ThirdPanel.Name = "ThirdPanel";
			this.ThirdPanel.Dock = DockStyle.Fill;
			this.ThirdPanel.BackColor = Color.White;
			this.ThirdPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLayoutPaint);
			// FourthTabPage
			this.FourthTabPage.Name = "FourthTabPage";
			this.FourthTabPage.Text = "Labels";
			this.FourthTabPage.Controls.Add(this.FourthSplitContainer);
			// FourthSplitContainer
			this.FourthSplitContainer.Name = "FourthSplitContainer";
			this.FourthSplitContainer.Dock = DockStyle.Fill;
			this.FourthSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.FourthSplitContainer.Size = new Size(1160, 640);
			this.FourthSplitContainer.SplitterDistance = 420;
			this.FourthSplitContainer.Panel1.Controls.Add(this.KerfGroupBox);
			this.FourthSplitContainer.Panel1.Controls.Add(this.FourthGroupBox);
			this.FourthSplitContainer.Panel2.Controls.Add(this.outputGrid);
			// FourthGroupBox
			this.FourthGroupBox.Name = "FourthGroupBox";
			this.FourthGroupBox.Dock = DockStyle.Top;
			this.FourthGroupBox.Height = 250;
			this.FourthGroupBox.Text = "Label sheet";
			this.FourthGroupBox.Controls.Add(this.ActionButton1);
			this.FourthGroupBox.Controls.Add(this.ActionButton2);
			this.FourthGroupBox.Controls.Add(this.ActionButton3);
			this.FourthGroupBox.Controls.Add(this.ActionButton4);
			this.FourthGroupBox.Controls.Add(this.OrientationRadioButton1);
			this.FourthGroupBox.Controls.Add(this.OrientationRadioButton2);
			this.FourthGroupBox.Controls.Add(this.CountLabel1);
			this.FourthGroupBox.Controls.Add(this.CountNumericUpDown1);
			this.FourthGroupBox.Controls.Add(this.CountLabel2);
			this.FourthGroupBox.Controls.Add(this.CountNumericUpDown2);
			this.FourthGroupBox.Controls.Add(this.SpacingLabel);
			this.FourthGroupBox.Controls.Add(this.SpacingNumericUpDown);
			this.FourthGroupBox.Controls.Add(this.LimitLabel);
			this.FourthGroupBox.Controls.Add(this.LimitNumericUpDown);
			this.FourthGroupBox.Controls.Add(this.TrimLabel1);
			this.FourthGroupBox.Controls.Add(this.TrimNumericUpDown1);
			this.FourthGroupBox.Controls.Add(this.TrimLabel2);
			this.FourthGroupBox.Controls.Add(this.TrimNumericUpDown2);
			this.FourthGroupBox.Controls.Add(this.TrimLabel3);
			this.FourthGroupBox.Controls.Add(this.RowNavigator);
			this.FourthGroupBox.Controls.Add(this.TrimLabel4);
			this.FourthGroupBox.Controls.Add(this.TrimNumericUpDown4);
			// OrientationRadioButton1
			this.OrientationRadioButton1.Name = "OrientationRadioButton1";
			this.OrientationRadioButton1.Location = new Point(124, 48);
			this.OrientationRadioButton1.Size = new Size(120, 23);
			this.OrientationRadioButton1.Text = "Portrait";
			this.OrientationRadioButton1.Checked = true;
			// OrientationRadioButton2
			this.OrientationRadioButton2.Name = "OrientationRadioButton2";
			this.OrientationRadioButton2.Location = new Point(250, 48);
			this.OrientationRadioButton2.Size = new Size(120, 23);
			this.OrientationRadioButton2.Text = "Landscape";
			// CountNumericUpDown1
			this.CountNumericUpDown1.Name = "CountNumericUpDown1";
			this.CountNumericUpDown1.Location = new Point(74, 76);
			this.CountNumericUpDown1.Size = new Size(120, 23);
			// CountNumericUpDown2
			this.CountNumericUpDown2.Name = "CountNumericUpDown2";
			this.CountNumericUpDown2.Location = new Point(266, 76);
			this.CountNumericUpDown2.Size = new Size(120, 23);
			// CountLabel1
			this.CountLabel1.Name = "CountLabel1";
			this.CountLabel1.Location = new Point(8, 76);
			this.CountLabel1.Size = new Size(60, 23);
			this.CountLabel1.Text = "Columns";
			// CountLabel2
			this.CountLabel2.Name = "CountLabel2";
			this.CountLabel2.Location = new Point(200, 76);
			this.CountLabel2.Size = new Size(60, 23);
			this.CountLabel2.Text = "Rows";
			// SpacingNumericUpDown
			this.SpacingNumericUpDown.Name = "SpacingNumericUpDown";
			this.SpacingNumericUpDown.Location = new Point(74, 104);
			this.SpacingNumericUpDown.Size = new Size(120, 23);
			// SpacingLabel
			this.SpacingLabel.Name = "SpacingLabel";
			this.SpacingLabel.Location = new Point(8, 104);
			this.SpacingLabel.Size = new Size(60, 23);
			this.SpacingLabel.Text = "Spacing";
			// LimitNumericUpDown
			this.LimitNumericUpDown.Name = "LimitNumericUpDown";
			this.LimitNumericUpDown.Location = new Point(266, 104);
			this.LimitNumericUpDown.Size = new Size(120, 23);
			// LimitLabel
			this.LimitLabel.Name = "LimitLabel";
			this.LimitLabel.Location = new Point(200, 104);
			this.LimitLabel.Size = new Size(60, 23);
			this.LimitLabel.Text = "Limit";
			// TrimLabel1
			this.TrimLabel1.Name = "TrimLabel1";
			this.TrimLabel1.Location = new Point(8, 132);
			this.TrimLabel1.Size = new Size(60, 23);
			this.TrimLabel1.Text = "Top";
			// TrimLabel2
			this.TrimLabel2.Name = "TrimLabel2";
			this.TrimLabel2.Location = new Point(200, 132);
			this.TrimLabel2.Size = new Size(60, 23);
			this.TrimLabel2.Text = "Left";
			// TrimLabel3
			this.TrimLabel3.Name = "TrimLabel3";
			this.TrimLabel3.Location = new Point(8, 160);
			this.TrimLabel3.Size = new Size(60, 23);
			this.TrimLabel3.Text = "Row";
			// TrimNumericUpDown1
			this.TrimNumericUpDown1.Name = "TrimNumericUpDown1";
			this.TrimNumericUpDown1.Location = new Point(74, 132);
			this.TrimNumericUpDown1.Size = new Size(120, 23);
			// TrimNumericUpDown2
			this.TrimNumericUpDown2.Name = "TrimNumericUpDown2";
			this.TrimNumericUpDown2.Location = new Point(266, 132);
			this.TrimNumericUpDown2.Size = new Size(120, 23);
			// RowNavigator
			this.RowNavigator.Name = "RowNavigator";
			this.RowNavigator.Location = new Point(74, 160);
			this.RowNavigator.Size = new Size(120, 23);
			// TrimNumericUpDown4
			this.TrimNumericUpDown4.Name = "TrimNumericUpDown4";
			this.TrimNumericUpDown4.Location = new Point(266, 160);
			this.TrimNumericUpDown4.Size = new Size(120, 23);
			// TrimLabel4
			this.TrimLabel4.Name = "TrimLabel4";
			this.TrimLabel4.Location = new Point(200, 160);
			this.TrimLabel4.Size = new Size(60, 23);
			this.TrimLabel4.Text = "Bottom";
			// KerfGroupBox
			this.KerfGroupBox.Name = "KerfGroupBox";
			this.KerfGroupBox.Dock = DockStyle.Fill;
			this.KerfGroupBox.Text = "Part grid and sheet grid";
			this.KerfGroupBox.Controls.Add(this.KerfButton);
			this.KerfGroupBox.Controls.Add(this.KerfButton2);
			this.KerfGroupBox.Controls.Add(this.KerfButton3);
			this.KerfGroupBox.Controls.Add(this.KerfButton4);
			this.KerfGroupBox.Controls.Add(this.KerfCheckBox);
			this.KerfGroupBox.Controls.Add(this.KerfCheckBox2);
			this.KerfGroupBox.Controls.Add(this.KerfCheckBox3);
			this.KerfGroupBox.Controls.Add(this.KerfCheckBox4);
			this.KerfGroupBox.Controls.Add(this.KerfLabel1);
			this.KerfGroupBox.Controls.Add(this.KerfNumericUpDown);
			this.KerfGroupBox.Controls.Add(this.KerfLabel2);
			this.KerfGroupBox.Controls.Add(this.KerfComboBox);
			this.KerfGroupBox.Controls.Add(this.KerfLabel3);
			this.KerfGroupBox.Controls.Add(this.KerfNumericUpDown2);
			this.KerfGroupBox.Controls.Add(this.KerfLabel4);
			this.KerfGroupBox.Controls.Add(this.KerfComboBox2);
			this.KerfGroupBox.Controls.Add(this.KerfLabel5);
			this.KerfGroupBox.Controls.Add(this.KerfNumericUpDown3);
			this.KerfGroupBox.Controls.Add(this.KerfLabel6);
			this.KerfGroupBox.Controls.Add(this.KerfComboBox3);
			this.KerfGroupBox.Controls.Add(this.KerfLabel7);
			this.KerfGroupBox.Controls.Add(this.KerfNumericUpDown4);
			this.KerfGroupBox.Controls.Add(this.KerfLabel8);
			this.KerfGroupBox.Controls.Add(this.KerfNumericUpDown5);
			this.KerfGroupBox.Controls.Add(this.KerfLabel9);
			this.KerfGroupBox.Controls.Add(this.KerfComboBox4);
			// KerfNumericUpDown
			this.KerfNumericUpDown.Name = "KerfNumericUpDown";
			this.KerfNumericUpDown.Location = new Point(8, 104);
			this.KerfNumericUpDown.Size = new Size(120, 23);
			// KerfLabel1
			this.KerfLabel1.Name = "KerfLabel1";
			this.KerfLabel1.Location = new Point(260, 76);
			this.KerfLabel1.Size = new Size(60, 23);
			this.KerfLabel1.Text = "Kerf 1";
			// KerfLabel2
			this.KerfLabel2.Name = "KerfLabel2";
			this.KerfLabel2.Location = new Point(134, 104);
			this.KerfLabel2.Size = new Size(60, 23);
			this.KerfLabel2.Text = "Kerf 2";
			// KerfComboBox
			this.KerfComboBox.Name = "KerfComboBox";
			this.KerfComboBox.Location = new Point(200, 104);
			this.KerfComboBox.Size = new Size(120, 23);
			// KerfButton
			this.KerfButton.Name = "KerfButton";
			this.KerfButton.Location = new Point(8, 20);
			this.KerfButton.Size = new Size(110, 23);
			this.KerfButton.Text = "Export parts";
			this.KerfButton.Click += new System.EventHandler(this.OnInsertPartRowClick);
			// KerfCheckBox
			this.KerfCheckBox.Name = "KerfCheckBox";
			this.KerfCheckBox.Location = new Point(124, 48);
			this.KerfCheckBox.Size = new Size(120, 23);
			this.KerfCheckBox.Text = "Reset parts";
			this.KerfCheckBox.Appearance = Appearance.Button;
			this.KerfCheckBox.Click += new System.EventHandler(this.OnClearPartRowsClick);
			// KerfNumericUpDown2
			this.KerfNumericUpDown2.Name = "KerfNumericUpDown2";
			this.KerfNumericUpDown2.Location = new Point(8, 132);
			this.KerfNumericUpDown2.Size = new Size(120, 23);
			// KerfLabel3
			this.KerfLabel3.Name = "KerfLabel3";
			this.KerfLabel3.Location = new Point(326, 104);
			this.KerfLabel3.Size = new Size(60, 23);
			this.KerfLabel3.Text = "Kerf 3";
			// KerfLabel4
			this.KerfLabel4.Name = "KerfLabel4";
			this.KerfLabel4.Location = new Point(134, 132);
			this.KerfLabel4.Size = new Size(60, 23);
			this.KerfLabel4.Text = "Kerf 4";
			// KerfComboBox2
			this.KerfComboBox2.Name = "KerfComboBox2";
			this.KerfComboBox2.Location = new Point(200, 132);
			this.KerfComboBox2.Size = new Size(120, 23);
			// KerfButton2
			this.KerfButton2.Name = "KerfButton2";
			this.KerfButton2.Location = new Point(124, 20);
			this.KerfButton2.Size = new Size(110, 23);
			this.KerfButton2.Text = "Export sheets";
			this.KerfButton2.Click += new System.EventHandler(this.OnInsertSheetRowClick);
			// KerfCheckBox2
			this.KerfCheckBox2.Name = "KerfCheckBox2";
			this.KerfCheckBox2.Location = new Point(250, 48);
			this.KerfCheckBox2.Size = new Size(120, 23);
			this.KerfCheckBox2.Text = "Reset sheets";
			this.KerfCheckBox2.Appearance = Appearance.Button;
			this.KerfCheckBox2.Click += new System.EventHandler(this.OnClearSheetRowsClick);
			// KerfNumericUpDown3
			this.KerfNumericUpDown3.Name = "KerfNumericUpDown3";
			this.KerfNumericUpDown3.Location = new Point(8, 160);
			this.KerfNumericUpDown3.Size = new Size(120, 23);
			// KerfLabel5
			this.KerfLabel5.Name = "KerfLabel5";
			this.KerfLabel5.Location = new Point(326, 132);
			this.KerfLabel5.Size = new Size(60, 23);
			this.KerfLabel5.Text = "Kerf 5";
			// KerfLabel6
			this.KerfLabel6.Name = "KerfLabel6";
			this.KerfLabel6.Location = new Point(134, 160);
			this.KerfLabel6.Size = new Size(60, 23);
			this.KerfLabel6.Text = "Kerf 6";
			// KerfComboBox3
			this.KerfComboBox3.Name = "KerfComboBox3";
			this.KerfComboBox3.Location = new Point(200, 160);
			this.KerfComboBox3.Size = new Size(120, 23);
			// KerfButton3
			this.KerfButton3.Name = "KerfButton3";
			this.KerfButton3.Location = new Point(240, 20);
			this.KerfButton3.Size = new Size(110, 23);
			this.KerfButton3.Text = "Delete part row";
			this.KerfButton3.Click += new System.EventHandler(this.OnDeletePartRowClick);
			// KerfCheckBox3
			this.KerfCheckBox3.Name = "KerfCheckBox3";
			this.KerfCheckBox3.Location = new Point(8, 76);
			this.KerfCheckBox3.Size = new Size(120, 23);
			this.KerfCheckBox3.Text = "Header font";
			this.KerfCheckBox3.Appearance = Appearance.Button;
			this.KerfCheckBox3.Click += new System.EventHandler(this.OnHeaderFontClick);
			// KerfNumericUpDown4
			this.KerfNumericUpDown4.Name = "KerfNumericUpDown4";
			this.KerfNumericUpDown4.Location = new Point(8, 188);
			this.KerfNumericUpDown4.Size = new Size(120, 23);
			// KerfLabel7
			this.KerfLabel7.Name = "KerfLabel7";
			this.KerfLabel7.Location = new Point(326, 160);
			this.KerfLabel7.Size = new Size(60, 23);
			this.KerfLabel7.Text = "Kerf 7";
			// KerfNumericUpDown5
			this.KerfNumericUpDown5.Name = "KerfNumericUpDown5";
			this.KerfNumericUpDown5.Location = new Point(200, 188);
			this.KerfNumericUpDown5.Size = new Size(120, 23);
			// KerfLabel8
			this.KerfLabel8.Name = "KerfLabel8";
			this.KerfLabel8.Location = new Point(134, 188);
			this.KerfLabel8.Size = new Size(60, 23);
			this.KerfLabel8.Text = "Kerf 8";
			// KerfLabel9
			this.KerfLabel9.Name = "KerfLabel9";
			this.KerfLabel9.Location = new Point(326, 188);
			this.KerfLabel9.Size = new Size(60, 23);
			this.KerfLabel9.Text = "Kerf 9";
			// KerfComboBox4
			this.KerfComboBox4.Name = "KerfComboBox4";
			this.KerfComboBox4.Location = new Point(8, 216);
			this.KerfComboBox4.Size = new Size(120, 23);
			// KerfButton4
			this.KerfButton4.Name = "KerfButton4";
			this.KerfButton4.Location = new Point(8, 48);
			this.KerfButton4.Size = new Size(110, 23);
			this.KerfButton4.Text = "Delete sheet row";
			this.KerfButton4.Click += new System.EventHandler(this.OnDeleteSheetRowClick);
			// KerfCheckBox4
			this.KerfCheckBox4.Name = "KerfCheckBox4";
			this.KerfCheckBox4.Location = new Point(134, 76);
			this.KerfCheckBox4.Size = new Size(120, 23);
			this.KerfCheckBox4.Text = "Body font";
			this.KerfCheckBox4.Appearance = Appearance.Button;
			this.KerfCheckBox4.Click += new System.EventHandler(this.OnBodyFontClick);
			// outputGrid
			this.outputGrid.Name = "outputGrid";
			this.outputGrid.Dock = DockStyle.Fill;
			this.outputGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BlockCopyShortcut);
			// ActionButton1
			this.ActionButton1.Name = "ActionButton1";
			this.ActionButton1.Location = new Point(8, 20);
			this.ActionButton1.Size = new Size(110, 23);
			this.ActionButton1.Text = "Labels";
			this.ActionButton1.Click += new System.EventHandler(this.GenerateLabels);
			// ActionButton2
			this.ActionButton2.Name = "ActionButton2";
			this.ActionButton2.Location = new Point(124, 20);
			this.ActionButton2.Size = new Size(110, 23);
			this.ActionButton2.Text = "Templates";
			this.ActionButton2.Click += new System.EventHandler(this.ShowTemplateManager);
			// ActionButton3
			this.ActionButton3.Name = "ActionButton3";
			this.ActionButton3.Location = new Point(240, 20);
			this.ActionButton3.Size = new Size(110, 23);
			this.ActionButton3.Text = "Preview";
			this.ActionButton3.Click += new System.EventHandler(this.OnPreviewClick);
			// ActionButton4
			this.ActionButton4.Name = "ActionButton4";
			this.ActionButton4.Location = new Point(8, 48);
			this.ActionButton4.Size = new Size(110, 23);
			this.ActionButton4.Text = "Parts to Excel";
			this.ActionButton4.Click += new System.EventHandler(this.OnExportClicked);
			// TargetLabel
			this.TargetLabel.Name = "TargetLabel";
			this.TargetLabel.Dock = DockStyle.Top;
			this.TargetLabel.Text = "Page";
			// TargetComboBox2
			this.TargetComboBox2.Name = "TargetComboBox2";
			this.TargetComboBox2.Dock = DockStyle.Top;
			this.TargetComboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
			this.TargetComboBox2.SelectedIndexChanged += new System.EventHandler(this.OnPageSelected);
			// TargetTextBox
			this.TargetTextBox.Name = "TargetTextBox";
			this.TargetTextBox.Dock = DockStyle.Top;
			this.TargetTextBox.ReadOnly = true;
			// TargetLabel2
			this.TargetLabel2.Name = "TargetLabel2";
			this.TargetLabel2.Dock = DockStyle.Top;
			this.TargetLabel2.Text = "Parts on the page";
			// SolveWorker
			this.SolveWorker.WorkerReportsProgress = true;
			this.SolveWorker.WorkerSupportsCancellation = true;
			this.SolveWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.HandleWorkerDoWork);
			this.SolveWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.HandleProgressChanged);
			this.SolveWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.HandleWorkerCompleted);
			// ReportTabPage
			this.ReportTabPage.Name = "ReportTabPage";
			this.ReportTabPage.Text = "Linear stock";
			this.ReportTabPage.Controls.Add(this.ReportSplitContainer);
			// InputGrid
			this.InputGrid.Name = "InputGrid";
			this.InputGrid.Dock = DockStyle.Fill;
			this.InputGrid.ButtonClick += new FlexCell.Grid.ButtonClickEventHandler(this.HandleRunClick);
			// ReportGroupBox1
			this.ReportGroupBox1.Name = "ReportGroupBox1";
			this.ReportGroupBox1.Dock = DockStyle.Fill;
			this.ReportGroupBox1.Text = "Stock lengths";
			this.ReportGroupBox1.Controls.Add(this.InputGrid);
			this.ReportGroupBox1.Controls.Add(this.ReportToolStrip);
			// ReportGroupBox2
			this.ReportGroupBox2.Name = "ReportGroupBox2";
			this.ReportGroupBox2.Dock = DockStyle.Top;
			this.ReportGroupBox2.Height = 140;
			this.ReportGroupBox2.Text = "Print labels";
			this.ReportGroupBox2.Controls.Add(this.ReportLabel);
			this.ReportGroupBox2.Controls.Add(this.titleTextBox);
			this.ReportGroupBox2.Controls.Add(this.ReportRadioButton1);
			this.ReportGroupBox2.Controls.Add(this.ReportRadioButton2);
			this.ReportGroupBox2.Controls.Add(this.ReportCheckBox1);
			this.ReportGroupBox2.Controls.Add(this.ReportCheckBox2);
			this.ReportGroupBox2.Controls.Add(this.ReportCheckBox3);
			this.ReportGroupBox2.Controls.Add(this.ReportCheckBox4);
			this.ReportGroupBox2.Controls.Add(this.ReportCheckBox5);
			this.ReportGroupBox2.Controls.Add(this.ReportExportButton);
			// ReportSplitContainer
			this.ReportSplitContainer.Name = "ReportSplitContainer";
			this.ReportSplitContainer.Dock = DockStyle.Fill;
			this.ReportSplitContainer.FixedPanel = FixedPanel.Panel1;
			this.ReportSplitContainer.Size = new Size(1160, 640);
			this.ReportSplitContainer.SplitterDistance = 520;
			this.ReportSplitContainer.Panel1.Controls.Add(this.ReportGroupBox1);
			this.ReportSplitContainer.Panel2.Controls.Add(this.logBox);
			this.ReportSplitContainer.Panel2.Controls.Add(this.ExportGroupBox);
			this.ReportSplitContainer.Panel2.Controls.Add(this.ReportOptionsGroupBox);
			this.ReportSplitContainer.Panel2.Controls.Add(this.ReportGroupBox2);
			// logBox
			this.logBox.Name = "logBox";
			this.logBox.Dock = DockStyle.Fill;
			// ReportToolStrip
			this.ReportToolStrip.Name = "ReportToolStrip";
			this.ReportToolStrip.Dock = DockStyle.Top;
			this.ReportToolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.ReportToolStrip.Items.AddRange(new ToolStripItem[] { this.ReportButton1, this.ReportButton2, this.ReportButton3, this.ReportButton4, this.ReportButton5, this.ReportButton6, this.ReportButton7, this.ReportButton10, this.ReportButton11, this.ReportButton12, this.ExportButton });
			// ReportButton1
			this.ReportButton1.Name = "ReportButton1";
			this.ReportButton1.Text = "Add row";
			this.ReportButton1.Click += new System.EventHandler(this.HandleInsertInputRowClick);
			// ReportButton2
			this.ReportButton2.Name = "ReportButton2";
			this.ReportButton2.Text = "Delete row";
			this.ReportButton2.Click += new System.EventHandler(this.HandleDeleteInputRowClick);
			// ReportButton3
			this.ReportButton3.Name = "ReportButton3";
			this.ReportButton3.Text = "Clear";
			this.ReportButton3.Click += new System.EventHandler(this.HandleClearClick);
			// ReportButton4
			this.ReportButton4.Name = "ReportButton4";
			this.ReportButton4.Text = "Run";
			this.ReportButton4.Click += new System.EventHandler(this.OnProcessClick);
			// ReportButton5
			this.ReportButton5.Name = "ReportButton5";
			this.ReportButton5.Text = "Save offcuts";
			this.ReportButton5.Click += new System.EventHandler(this.HandleSaveRemnantsClick);
			// ReportButton6
			this.ReportButton6.Name = "ReportButton6";
			this.ReportButton6.Text = "Status";
			this.ReportButton6.Click += new System.EventHandler(this.HandleRefreshClick);
			// ReportButton7
			this.ReportButton7.Name = "ReportButton7";
			this.ReportButton7.Text = "About";
			this.ReportButton7.Click += new System.EventHandler(this.HandleAboutClick);
			// ReportStatusLabel
			this.ReportStatusLabel.Name = "ReportStatusLabel";
			// ReportOptionsGroupBox
			this.ReportOptionsGroupBox.Name = "ReportOptionsGroupBox";
			this.ReportOptionsGroupBox.Dock = DockStyle.Top;
			this.ReportOptionsGroupBox.Height = 60;
			this.ReportOptionsGroupBox.Text = "Templates";
			this.ReportOptionsGroupBox.Controls.Add(this.ExportLabel);
			this.ReportOptionsGroupBox.Controls.Add(this.ExportComboBox);
			this.ReportOptionsGroupBox.Controls.Add(this.ReportOptionsButton);
			// ReportOptionsButton
			this.ReportOptionsButton.Name = "ReportOptionsButton";
			this.ReportOptionsButton.Location = new Point(200, 20);
			this.ReportOptionsButton.Size = new Size(110, 23);
			this.ReportOptionsButton.Text = "Manage...";
			this.ReportOptionsButton.Click += new System.EventHandler(this.ShowTemplateManager);
			// ExportGroupBox
			this.ExportGroupBox.Name = "ExportGroupBox";
			this.ExportGroupBox.Dock = DockStyle.Top;
			this.ExportGroupBox.Height = 110;
			this.ExportGroupBox.Text = "Edge banding";
			this.ExportGroupBox.Controls.Add(this.ExportCheckBox1);
			this.ExportGroupBox.Controls.Add(this.ExportCheckBox2);
			this.ExportGroupBox.Controls.Add(this.ExportCheckBox3);
			this.ExportGroupBox.Controls.Add(this.ExportFormatComboBox);
			this.ExportGroupBox.Controls.Add(this.ExportPathLabel);
			this.ExportGroupBox.Controls.Add(this.ExportPathTextBox);
			this.ExportGroupBox.Controls.Add(this.ReportButton9);
			this.ExportGroupBox.Controls.Add(this.ExportGrid);
			// ExportComboBox
			this.ExportComboBox.Name = "ExportComboBox";
			this.ExportComboBox.Location = new Point(74, 20);
			this.ExportComboBox.Size = new Size(120, 23);
			this.ExportComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			// ExportLabel
			this.ExportLabel.Name = "ExportLabel";
			this.ExportLabel.Location = new Point(8, 20);
			this.ExportLabel.Size = new Size(60, 23);
			this.ExportLabel.Text = "Template";
			// ExportCheckBox1
			this.ExportCheckBox1.Name = "ExportCheckBox1";
			this.ExportCheckBox1.Location = new Point(8, 20);
			this.ExportCheckBox1.Size = new Size(120, 23);
			this.ExportCheckBox1.Text = "Column 12";
			this.ExportCheckBox1.CheckedChanged += new System.EventHandler(this.UpdateColumn12Text);
			// ExportCheckBox2
			this.ExportCheckBox2.Name = "ExportCheckBox2";
			this.ExportCheckBox2.Location = new Point(134, 20);
			this.ExportCheckBox2.Size = new Size(120, 23);
			this.ExportCheckBox2.Text = "Column 11";
			this.ExportCheckBox2.CheckedChanged += new System.EventHandler(this.UpdateColumn11Text);
			// ExportCheckBox3
			this.ExportCheckBox3.Name = "ExportCheckBox3";
			this.ExportCheckBox3.Location = new Point(260, 20);
			this.ExportCheckBox3.Size = new Size(120, 23);
			this.ExportCheckBox3.Text = "Column 10";
			this.ExportCheckBox3.CheckedChanged += new System.EventHandler(this.UpdateAltTextCells);
			// ExportStatusLabel
			this.ExportStatusLabel.Name = "ExportStatusLabel";
			// ReportButton8
			this.ReportButton8.Name = "ReportButton8";
			this.ReportButton8.Text = "Clear";
			this.ReportButton8.Click += new System.EventHandler(this.ClearRecordGrid);
			// ExportPathTextBox
			this.ExportPathTextBox.Name = "ExportPathTextBox";
			this.ExportPathTextBox.Location = new Point(200, 48);
			this.ExportPathTextBox.Size = new Size(120, 23);
			// ExportPathLabel
			this.ExportPathLabel.Name = "ExportPathLabel";
			this.ExportPathLabel.Location = new Point(134, 48);
			this.ExportPathLabel.Size = new Size(60, 23);
			this.ExportPathLabel.Text = "File";
			// ExportFormatComboBox
			this.ExportFormatComboBox.Name = "ExportFormatComboBox";
			this.ExportFormatComboBox.Location = new Point(8, 48);
			this.ExportFormatComboBox.Size = new Size(120, 23);
			this.ExportFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ExportFormatComboBox.Items.AddRange(new object[] { "长边", "短边", "四边" });
			this.ExportFormatComboBox.SelectedIndexChanged += new System.EventHandler(this.ApplyModeSelection);
			// ReportButton9
			this.ReportButton9.Name = "ReportButton9";
			this.ReportButton9.Location = new Point(8, 76);
			this.ReportButton9.Size = new Size(110, 23);
			this.ReportButton9.Text = "Export summary";
			this.ReportButton9.Click += new System.EventHandler(this.BuildSummaryAndExport);
			// ReportButton10
			this.ReportButton10.Name = "ReportButton10";
			this.ReportButton10.Text = "History";
			this.ReportButton10.Click += new System.EventHandler(this.GenerateReport);
			// ReportButton11
			this.ReportButton11.Name = "ReportButton11";
			this.ReportButton11.Text = "Report";
			this.ReportButton11.Click += new System.EventHandler(this.ExportGridToReport);
			// ReportStatusLabel2
			this.ReportStatusLabel2.Name = "ReportStatusLabel2";
			// ReportStatusLabel3
			this.ReportStatusLabel3.Name = "ReportStatusLabel3";
			this.ReportStatusLabel3.Text = "0";
			// ExportGrid
			this.ExportGrid.Name = "ExportGrid";
			this.ExportGrid.Location = new Point(124, 76);
			this.ExportGrid.Size = new Size(120, 23);
			this.ExportGrid.Visible = false;
			// ReportButton12
			this.ReportButton12.Name = "ReportButton12";
			this.ReportButton12.Text = "Code39 labels";
			this.ReportButton12.Click += new System.EventHandler(this.OnGenerateClick);
			// ReportRadioButton1
			this.ReportRadioButton1.Name = "ReportRadioButton1";
			this.ReportRadioButton1.Location = new Point(200, 20);
			this.ReportRadioButton1.Size = new Size(120, 23);
			this.ReportRadioButton1.Text = "Part list";
			this.ReportRadioButton1.Checked = true;
			// ReportRadioButton2
			this.ReportRadioButton2.Name = "ReportRadioButton2";
			this.ReportRadioButton2.Location = new Point(8, 48);
			this.ReportRadioButton2.Size = new Size(120, 23);
			this.ReportRadioButton2.Text = "Layouts";
			// ReportLabel
			this.ReportLabel.Name = "ReportLabel";
			this.ReportLabel.Location = new Point(8, 20);
			this.ReportLabel.Size = new Size(60, 23);
			this.ReportLabel.Text = "Title";
			// titleTextBox
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.Location = new Point(74, 20);
			this.titleTextBox.Size = new Size(120, 23);
			// ReportCheckBox5
			this.ReportCheckBox5.Name = "ReportCheckBox5";
			this.ReportCheckBox5.Location = new Point(260, 76);
			this.ReportCheckBox5.Size = new Size(120, 23);
			this.ReportCheckBox5.Text = "Option 5";
			// ReportCheckBox4
			this.ReportCheckBox4.Name = "ReportCheckBox4";
			this.ReportCheckBox4.Location = new Point(134, 76);
			this.ReportCheckBox4.Size = new Size(120, 23);
			this.ReportCheckBox4.Text = "Option 4";
			// ReportCheckBox3
			this.ReportCheckBox3.Name = "ReportCheckBox3";
			this.ReportCheckBox3.Location = new Point(8, 76);
			this.ReportCheckBox3.Size = new Size(120, 23);
			this.ReportCheckBox3.Text = "Option 3";
			// ReportCheckBox2
			this.ReportCheckBox2.Name = "ReportCheckBox2";
			this.ReportCheckBox2.Location = new Point(260, 48);
			this.ReportCheckBox2.Size = new Size(120, 23);
			this.ReportCheckBox2.Text = "Option 2";
			// ReportCheckBox1
			this.ReportCheckBox1.Name = "ReportCheckBox1";
			this.ReportCheckBox1.Location = new Point(134, 48);
			this.ReportCheckBox1.Size = new Size(120, 23);
			this.ReportCheckBox1.Text = "Option 1";
			// ReportExportButton
			this.ReportExportButton.Name = "ReportExportButton";
			this.ReportExportButton.Location = new Point(8, 104);
			this.ReportExportButton.Size = new Size(110, 23);
			this.ReportExportButton.Text = "QR labels";
			this.ReportExportButton.Click += new System.EventHandler(this.GenerateLabels2);
			// ExportButton
			this.ExportButton.Name = "ExportButton";
			this.ExportButton.Text = "Report designer";
			this.ExportButton.Click += new System.EventHandler(this.OpenCustomReport);
			// HistoryTabPage
			this.HistoryTabPage.Name = "HistoryTabPage";
			this.HistoryTabPage.Text = "History";
			this.HistoryTabPage.Controls.Add(this.HistoryGridGroupBox);
			this.HistoryTabPage.Controls.Add(this.HistoryGroupBox);
			// HistoryGroupBox
			this.HistoryGroupBox.Name = "HistoryGroupBox";
			this.HistoryGroupBox.Dock = DockStyle.Top;
			this.HistoryGroupBox.Height = 56;
			this.HistoryGroupBox.Text = "Order";
			this.HistoryGroupBox.Controls.Add(this.HistoryButton1);
			this.HistoryGroupBox.Controls.Add(this.HistoryButton2);
			this.HistoryGroupBox.Controls.Add(this.HistoryButton3);
			this.HistoryGroupBox.Controls.Add(this.HistoryButton4);
			// HistoryButton1
			this.HistoryButton1.Name = "HistoryButton1";
			this.HistoryButton1.Location = new Point(8, 20);
			this.HistoryButton1.Size = new Size(110, 23);
			this.HistoryButton1.Text = "Load";
			this.HistoryButton1.Click += new System.EventHandler(this.GenerateReport);
			// HistoryGridGroupBox
			this.HistoryGridGroupBox.Name = "HistoryGridGroupBox";
			this.HistoryGridGroupBox.Dock = DockStyle.Fill;
			this.HistoryGridGroupBox.Text = "Parts cut";
			this.HistoryGridGroupBox.Controls.Add(this.HistoryGrid);
			this.HistoryGridGroupBox.Controls.Add(this.previewGrid);
			// HistoryGrid
			this.HistoryGrid.Name = "HistoryGrid";
			this.HistoryGrid.Dock = DockStyle.Fill;
			this.HistoryGrid.AllowUserToAddRows = false;
			this.HistoryGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.HistoryGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridCellClick);
			// HistoryButton2
			this.HistoryButton2.Name = "HistoryButton2";
			this.HistoryButton2.Location = new Point(124, 20);
			this.HistoryButton2.Size = new Size(110, 23);
			this.HistoryButton2.Text = "Remove rows";
			this.HistoryButton2.Click += new System.EventHandler(this.RemoveSelectedRows);
			// HistoryButton3
			this.HistoryButton3.Name = "HistoryButton3";
			this.HistoryButton3.Location = new Point(240, 20);
			this.HistoryButton3.Size = new Size(110, 23);
			this.HistoryButton3.Text = "Print and save";
			this.HistoryButton3.Click += new System.EventHandler(this.ExportGridToReport);
			// HistoryButton4
			this.HistoryButton4.Name = "HistoryButton4";
			this.HistoryButton4.Location = new Point(356, 20);
			this.HistoryButton4.Size = new Size(110, 23);
			this.HistoryButton4.Text = "Report designer";
			this.HistoryButton4.Click += new System.EventHandler(this.OpenCustomReport);
			// previewGrid
			this.previewGrid.Name = "previewGrid";
			this.previewGrid.Location = new Point(8, 20);
			this.previewGrid.Size = new Size(120, 23);
			this.previewGrid.Visible = false;
			// MainMenuStrip1
			this.MainMenuStrip1.Name = "MainMenuStrip1";
			this.MainMenuStrip1.Dock = DockStyle.Top;
			this.MainMenuStrip1.Items.AddRange(new ToolStripItem[] { this.FileMenuItem, this.EditMenuItem, this.ViewMenuItem, this.ToolsMenuItem, this.HelpMenuItem });
			// UtilizationLabel
			this.UtilizationLabel.Name = "UtilizationLabel";
			this.UtilizationLabel.Location = new Point(74, 20);
			this.UtilizationLabel.Size = new Size(60, 23);
			// MainForm
			this.ClientSize = new Size(1180, 760);
			this.MainMenuStrip = this.MainMenuStrip1;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "LabelPrinting";
			this.Controls.Add(this.MainPanel);
			this.Controls.Add(this.MainStatusStrip);
			this.Controls.Add(this.MainToolStrip);
			this.Controls.Add(this.MainMenuStrip1);
			this.Load += new EventHandler(this.LoadFormState);
			this.FormClosed += new FormClosedEventHandler(this.SaveSettingsOnClose);
			this.ReportToolStrip.ResumeLayout(false);
			this.ViewSettingsToolStrip.ResumeLayout(false);
			this.ViewToolStrip.ResumeLayout(false);
			this.SecondaryToolStrip.ResumeLayout(false);
			this.MainToolStrip.ResumeLayout(false);
			this.MainMenuStrip1.ResumeLayout(false);
			this.HistoryGridGroupBox.ResumeLayout(false);
			this.HistoryGroupBox.ResumeLayout(false);
			this.HistoryTabPage.ResumeLayout(false);
			this.ExportGroupBox.ResumeLayout(false);
			this.ReportOptionsGroupBox.ResumeLayout(false);
			this.ReportSplitContainer.ResumeLayout(false);
			this.ReportGroupBox2.ResumeLayout(false);
			this.ReportGroupBox1.ResumeLayout(false);
			this.ReportTabPage.ResumeLayout(false);
			this.KerfGroupBox.ResumeLayout(false);
			this.FourthGroupBox.ResumeLayout(false);
			this.FourthSplitContainer.ResumeLayout(false);
			this.FourthTabPage.ResumeLayout(false);
			this.ThirdPanel.ResumeLayout(false);
			this.ThirdGroupBox.ResumeLayout(false);
			this.ThirdSplitContainer.ResumeLayout(false);
			this.SecondGroupBox2.ResumeLayout(false);
			this.SecondGroupBox1.ResumeLayout(false);
			this.SecondSplitContainer.ResumeLayout(false);
			this.SecondTabPage.ResumeLayout(false);
			this.ViewSettingsGroupBox.ResumeLayout(false);
			this.ViewGroupBox.ResumeLayout(false);
			this.GridSplit.ResumeLayout(false);
			this.SizeGroupBox.ResumeLayout(false);
			this.OptionsGroupBox.ResumeLayout(false);
			this.ResultsGroupBox.ResumeLayout(false);
			this.PartsGroupBox.ResumeLayout(false);
			this.LayoutSplitContainer.ResumeLayout(false);
			this.LayoutTabPage.ResumeLayout(false);
			this.MainTabControl.ResumeLayout(false);
			this.MainStatusStrip.ResumeLayout(false);
			this.MainPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void CloseMainForm(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
