/*
 * Prepares the main form for a cutting run and starts that run. LoadFileList fills the setup-file
 * combo box, InitializeGrids lays out the headers and columns of the grids, and BuildStatusRow
 * fills the status text. When the process button is clicked, OnProcessClick first calls ResetState
 * to clear every per-run list and buffer. It then records the trim and option inputs and takes one
 * of three paths: StartCalculation, Optimize, or the cut engine followed by RunOptimization. On
 * the last two paths it logs how long the run took.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using FlexCell;
using File = System.IO.File;
using PrilaRo;
using Microsoft.VisualBasic;
using System.Threading.Tasks;
using DataGridViewAutoFilter;
using System.Xml.Serialization;
using CutPlanner.Engine;


namespace LabelPrinting
{
    internal partial class MainForm : Form
    {

        /// <summary>
        /// Lists the XML setup files found in the "Setup Files" folder under the program's startup
        /// directory. If any are found, the first one is selected.
        /// </summary>
        private void LoadFileList()
        {
            // Any exception is shown to the user in full instead of being passed to the caller.
            // For example, GetFiles throws if the folder is missing.
            try
            {
                // The list is cleared first, so calling this again rebuilds the list rather than
                // adding duplicate entries.
                ExportComboBox.Items.Clear();
                DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\Setup Files\");
                FileInfo[] rgFiles = di.GetFiles();
                foreach (FileInfo fi in rgFiles)
                {
                    // The extension comparison is ordinal and case-sensitive, so a file named
                    // "A.XML" is not listed.
                    if (fi.Extension.Equals(".xml"))
                    {
                        ExportComboBox.Items.Add(fi.Name);
                    }
                }
                // With an empty folder nothing is selected, and the user is told there are no
                // setup files.
                if (ExportComboBox.Items.Count > 0)
                {
                    ExportComboBox.SelectedIndex = 0;
                }    
                else
                {
                    MessageBox.Show("There aren't any Setup Files.", "Message");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// Sets up every grid on the form. Row 0 and column 0 of each grid hold headers. Each block
        /// turns AutoRedraw off while it sets the layout and turns it back on before Refresh, so
        /// each grid is redrawn once.
        /// </summary>
        void InitializeGrids()
        {
            // ---------------------------------------------
            InfoGrid.AutoRedraw = false;
            // Setting Rows to 1 first drops any rows below the header. Growing to 20 then leaves
            // 19 empty data rows (rows 1 to 19).
            InfoGrid.Rows = 1;
            InfoGrid.Cols = 9;
            InfoGrid.Rows = 20;
            InfoGrid.DisplayFocusRect = false;
            InfoGrid.Column(0).Width = 30;
            InfoGrid.Cell(0, 1).Text = "Sheet Size";
            InfoGrid.Column(1).CellType = CellTypeEnum.ComboBox;
            InfoGrid.Cell(0, 2).Text = "Width";
            InfoGrid.Column(2).Mask = MaskEnum.NumericInteger;
            InfoGrid.Cell(0, 3).Text = "Height";
            InfoGrid.Column(3).Mask = MaskEnum.NumericInteger;
            InfoGrid.Cell(0, 4).Text = "#Req.";
            InfoGrid.Column(4).Mask = MaskEnum.NumericInteger;
            InfoGrid.Cell(0, 5).Text = "Stock";
            InfoGrid.Cell(0, 6).Text = "Price";
            InfoGrid.Cell(0, 7).Text = "Comments";
            InfoGrid.Column(7).CellType = CellTypeEnum.TextBox;
            InfoGrid.Cell(0, 8).Text = "Total $";
            InfoGrid.Column(8).Mask = MaskEnum.NumericInteger;
            InfoGrid.Column(1).Alignment = AlignmentEnum.CenterCenter;
            InfoGrid.Column(2).Alignment = AlignmentEnum.CenterCenter;
            InfoGrid.Column(3).Alignment = AlignmentEnum.CenterCenter;
            InfoGrid.Column(1).Width = 90;
            InfoGrid.Column(2).Width = 70;
            InfoGrid.Column(3).Width = 70;
            InfoGrid.Column(4).Width = 50;
            InfoGrid.Column(5).Width = 50;
            InfoGrid.Column(6).Width = 50;
            InfoGrid.Column(7).Width = 40;
            InfoGrid.Column(8).Width = 90;
            // Header cells in columns 1 to 8 are right-aligned, even where the column itself is
            // centered.
            for (int iCont = 1; iCont <= 8; iCont++)
                InfoGrid.Cell(0, iCont).Alignment = AlignmentEnum.RightCenter;
            // Row 1 is filled with a default sheet of 1220 by 2445 and a required count of 1.
            InfoGrid.Cell(1, 1).Text = "Cut.4";
            InfoGrid.Cell(1, 2).Text = "1220";
            InfoGrid.Cell(1, 3).Text = "2445";
            InfoGrid.Cell(1, 4).Text = "1";
            InfoGrid.Cell(1, 7).Text = "Undefinied Lenght";
            InfoGrid.AutoRedraw = true;
            InfoGrid.Refresh();
            // ---------------------------------------------


            // ---------------------------------------------
            sourceGrid.AutoRedraw = false;
            sourceGrid.Rows = 1;
            sourceGrid.Cols = 12;
            // With 13 columns, indexes 0 to 12 exist, so the header texts in columns 1 to 12 all
            // have a cell.
            sourceGrid.Cols = 13;
            sourceGrid.Rows = 41;
            sourceGrid.DisplayFocusRect = false;
            sourceGrid.Column(0).Width = 30;
            sourceGrid.Cell(0, 1).Text = "Width";
            sourceGrid.Column(1).DecimalLength = 1;
            sourceGrid.Column(1).Mask = MaskEnum.NumericInteger;
            sourceGrid.Cell(0, 2).Text = "Height";
            sourceGrid.Column(2).DecimalLength = 1;
            sourceGrid.Column(2).Mask = MaskEnum.NumericInteger;
            sourceGrid.Cell(0, 3).Text = "#Req.";
            sourceGrid.Column(3).Mask = MaskEnum.NumericInteger;
            sourceGrid.Cell(0, 4).Text = "Designation";
            sourceGrid.Cell(0, 5).Text = "Material";
            sourceGrid.Cell(0, 6).Text = "Thickness";
            sourceGrid.Cell(0, 7).Text = "Price";
            sourceGrid.Cell(0, 8).Text = "Length";
            sourceGrid.Cell(0, 9).Text = "Sheet Id";
            sourceGrid.Cell(0, 10).Text = "W";
            sourceGrid.Cell(0, 11).Text = "H";
            sourceGrid.Cell(0, 12).Text = "G";
            sourceGrid.Column(1).Alignment = AlignmentEnum.CenterCenter;
            sourceGrid.Column(2).Alignment = AlignmentEnum.CenterCenter;
            sourceGrid.Column(3).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(4).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(5).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(6).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(8).Alignment = AlignmentEnum.RightCenter;
            sourceGrid.Column(1).Width = 55;
            sourceGrid.Column(2).Width = 55;
            sourceGrid.Column(3).Width = 50;
            sourceGrid.Column(4).Width = 90;
            sourceGrid.Column(5).Width = 50;
            sourceGrid.Column(6).Width = 50;
            sourceGrid.Column(7).Width = 55;
            sourceGrid.Column(8).Width = 65;
            sourceGrid.Column(9).Width = 65;
            sourceGrid.Column(10).Width = 30;
            sourceGrid.Column(11).Width = 30;
            sourceGrid.Column(12).Width = 30;
            sourceGrid.Column(12).CellType = CellTypeEnum.TextBox;
            sourceGrid.Column(10).CellType = CellTypeEnum.TextBox;
            sourceGrid.Column(11).CellType = CellTypeEnum.TextBox;
            sourceGrid.Column(7).CellType = CellTypeEnum.TextBox;
            // Text pasted from the clipboard is allowed, so part lists can be pasted into this
            // grid.
            sourceGrid.AllowUserPaste = ClipboardDataEnum.ClipboardText;
            sourceGrid.AutoRedraw = true;
            sourceGrid.Refresh();
            // Focus starts in the first data cell of the part grid.
            sourceGrid.Cell(1, 1).SetFocus();
            // ---------------------------------------------



            // ---------------------------------------------
            ExportGrid.AutoRedraw = false;
            ExportGrid.Rows = 30;
            ExportGrid.Cols = 8;
            ExportGrid.DisplayFocusRect = false;
            ExportGrid.Column(0).Width = 30;
            ExportGrid.Cell(0, 1).Text = "Sheet Size";
            ExportGrid.Cell(0, 2).Text = "Width";
            ExportGrid.Cell(0, 3).Text = "Height";
            ExportGrid.Cell(0, 4).Text = "# Used";
            ExportGrid.Cell(0, 5).Text = "Id";
            ExportGrid.Cell(0, 6).Text = "Stock";
            ExportGrid.Cell(0, 7).Text = "Price";
            ExportGrid.Column(1).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(2).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(3).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(4).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(5).Alignment = AlignmentEnum.CenterCenter;
            ExportGrid.Column(6).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
            ExportGrid.Column(1).Width = 55;
            ExportGrid.Column(2).Width = 55;
            ExportGrid.Column(3).Width = 50;
            ExportGrid.Column(4).Width = 90;
            ExportGrid.Column(5).Width = 500;
            ExportGrid.Column(6).Width = 50;
            ExportGrid.Column(7).Width = 50;
            ExportGrid.AllowUserPaste = ClipboardDataEnum.ClipboardText;
            ExportGrid.AutoRedraw = true;
            ExportGrid.Refresh();
            // ---------------------------------------------



            // ---------------------------------------------
            sourceGrid2.AutoRedraw = false;
            sourceGrid2.Rows = 1;
            sourceGrid2.Rows = 31;
            sourceGrid2.Cols = 4;
            sourceGrid2.Cell(0, 0).Text = "Cut Dim.";
            sourceGrid2.Cell(0, 1).Text = "Item";
            sourceGrid2.Cell(0, 2).Text = "Rotat.?";
            sourceGrid2.Cell(0, 3).Text = "Comments";
            sourceGrid2.Column(1).Width = 115;
            sourceGrid2.Column(2).Width = 62;
            sourceGrid2.Column(3).Width = 200;
            // Data rows get a height of 40 while the header row stays at 18, which gives the rows
            // of this grid room for taller content.
            sourceGrid2.DefaultRowHeight = 40;
            sourceGrid2.Row(0).Height = 18;
            sourceGrid2.AutoRedraw = true;
            sourceGrid2.Refresh();
            // --------------------------------------------

            // ---------------------------------------------
            SplitGrid.Rows = 1;
            SplitGrid.Rows = 31;
            SplitGrid.Cols = 5;
            SplitGrid.DefaultRowHeight = 40;
            SplitGrid.Row(0).Height = 18;
            SplitGrid.Cell(0, 0).Text = "Cut Dim.";
            SplitGrid.Cell(0, 1).Text = "Item";
            SplitGrid.Cell(0, 2).Text = "Rotat.?";
            SplitGrid.Cell(0, 3).Text = "Proced";
            SplitGrid.Cell(0, 4).Text = "Comments";
            // ---------------------------------------------


            // ---------------------------------------------
            InputGrid.AutoRedraw = false;
            InputGrid.Rows = 1;
            InputGrid.Rows = 31;
            InputGrid.Cols = 9;
            InputGrid.DisplayFocusRect = false;
            InputGrid.Cell(0, 1).Text = "# Seq.";
            InputGrid.Cell(0, 2).Text = "Part #";
            InputGrid.Cell(0, 3).Text = "Designation";
            InputGrid.Cell(0, 4).Text = "W";
            InputGrid.Cell(0, 5).Text = "H";
            InputGrid.Cell(0, 6).Text = "Original W";
            InputGrid.Cell(0, 7).Text = "Original H";
            InputGrid.Cell(0, 8).Text = "Column 8";
            InputGrid.Column(7).CellType = CellTypeEnum.TextBox;
            InputGrid.Column(1).CellType = CellTypeEnum.ComboBox;
            InputGrid.Column(2).Mask = MaskEnum.NumericInteger;
            InputGrid.Column(3).Mask = MaskEnum.NumericInteger;
            InputGrid.Column(4).Mask = MaskEnum.NumericInteger;
            InputGrid.Column(1).Width = 90;
            InputGrid.Column(2).Width = 70;
            InputGrid.Column(3).Width = 70;
            InputGrid.Column(4).Width = 50;
            InputGrid.Column(5).Width = 50;
            InputGrid.Column(6).Width = 50;
            InputGrid.Column(7).Width = 40;
            InputGrid.Column(8).Width = 90;
            InputGrid.AutoRedraw = true;
            InputGrid.Refresh();
            // ---------------------------------------------

            ResultGrid.Cell(0, 1).Text = "Column 1";
            ResultGrid.Cell(0, 2).Text = "Column 2";
            ResultGrid.Cell(0, 3).Text = "Column 3";

            // The preview title starts at drawing number 1 and the quantity label starts empty.
            TitlePrefixLabel.Text = "PREVIEW DRAWING NO. 1";
            QuantityLabel.Text = "";
        } // InitializeGrids



        /// <summary>
        /// Fills the eight configValues status slots. Slots 0 to 5 and 7 are set empty. Slot 6
        /// shows the launch mode: 0 gives the tumble text, 1 gives the guillotine text, and any
        /// other value gives the library text.
        /// </summary>
        void BuildStatusRow()
        {
            configValues[0] = "";
            configValues[1] = "";
            configValues[2] = "";
            configValues[3] = "";
            configValues[4] = "";
            configValues[5] = "";

            if (Launcher.Program.launchMode == 0)
                configValues[6] = @"TUMBLE MODE!";
            else if (Launcher.Program.launchMode == 1)
                configValues[6] = @"GUILLOTINE MODE!";
            else
                configValues[6] = @"NEST LIB. by Sam Doe";

            configValues[7] = "";


            // planNote is copied from slot 7, so it is empty after this call.
            planNote = configValues[7];
        } // BuildStatusRow ==========================================

                
        /// <summary>
        /// Clears everything left from a previous run so the next run starts empty. This covers the
        /// row lists, the page-to-item map, the engine's own state, the grids below their header
        /// rows, the layout list, and the fixed-size candidate and cut buffers.
        /// </summary>
        void ResetState()
        {
			
            // The text boxes are transformed before anything else is reset.
            TransformTextBoxes();

            UpdateProgress(0);

            ItemRows = new List<List<string>>();

            PrimaryRows = new List<List<string>>();

            SecondaryRows = new List<List<string>>();

            ReportFields = new string[18];

            PageItemIndex = new Dictionary<int, Dictionary<int, int>>();

            cutEngine.Clear();

            // Each of these grids keeps only header row 0, so the new run's results start at row
            // 1.
            sourceGrid2.Rows = 1;                      // NO BORRAR

            SplitGrid.Rows = 1;                     // NO BORRAR

            ResultGrid.Rows = 1;                    // NO BORRAR

			layoutList.Clear();

            // Each per-candidate area and yield array is replaced with a new array of 20 zeros
            // rather than cleared in place.
            CandidateSheetPartArea = new float[20];             // NO BORRAR

            CandidatePartArea = new float[20];                // NO BORRAR

            Counts = new int[20];                     // NO BORRAR

            Totals = new float[20];            // NO BORRAR

			CandidatePartAndOffcutArea = new float[20];               // NO BORRAR

            pieceOrder = new int[20];                    // NO BORRAR

            barScales = new float[20];            // NO BORRAR

			CandidateNetPartArea = new float[20];               // NO BORRAR

            CandidateNetSheetArea = new float[20];                    // NO BORRAR

            CandidateSheetYield = new float[20];                 // NO BORRAR

            CandidateSheetArea = new float[20];                 // NO BORRAR

            // The cut-line and edge buffers are recreated at fixed lengths, so nothing from the
            // previous run carries over into them.
            stockSheets = new CutData.PartInfo[3];

            leftItems = new CutData.CutLine[2009];

            rightItems = new CutData.CutLine[2009];

            candidateItems = new CutData.CutEdge[3];

            bestItems = new CutData.CutEdge[5];

            sheetItems = new CutData.CutEdge[5];

            cutResults = new CutData.CutEdge[9];

            resultItems = new CutData.CutEdge[9];

            pendingItems = new CutData.CutEdge[17];

			} //ResetState --------------------------------------

        /// <summary>
        /// Sets the progress bar directly. The value must lie between the bar's Minimum and
        /// Maximum, or the ProgressBar throws.
        /// </summary>
        void UpdateProgress(int value)
        {
            progressBar.Value = value;
        }
	

        /// <summary>
        /// Handles the process button. Data is created only on the first click and is kept after
        /// that. Every click resets the run state, captures the inputs into ReportFields, and
        /// dispatches on the selected mode radio button.
        /// </summary>
        internal void OnProcessClick(object sender, EventArgs e)
        {
            if (Data == null)
                Data = new CutData();

            ResetState();

            sourceGrid2.Locked = false;

            // ReportFields is rebuilt with 18 slots. Slots 0 to 4 hold the saw-width and trim
            // texts, slots 7 and 8 hold the two checkbox states as "True" or "False", and slot 9
            // holds the source selection. Slots 5 and 6 are filled below, depending on the mode.
            ReportFields = new string[18];
            ReportFields[0] = OffsetTextBox.Text;

            ReportFields[1] = MarginTextBox.Text;
            ReportFields[2] = DepthTextBox.Text;
            ReportFields[3] = HeightTextBox2.Text;
            ReportFields[4] = BottomTextBox.Text;
            ReportFields[7] = EnableCheckBox1.Checked.ToString();
            ReportFields[8] = EnableCheckBox2.Checked.ToString();
            ReportFields[9] = SourceComboBox.Text.ToString();

            // Clears columns 5 and 6 in every data row of the input grid, from row 1 to the last
            // row, before a new result is written.
            InputGrid.Range(1, 5, InputGrid.Rows - 1, 6).ClearText();
            elapsedSeconds = 0.0d;
            // Timing starts here. DateTime ticks are 100-nanosecond units.
            startTicks = System.DateTime.Now.Ticks; //Timing Algorithm Execution

            // The first mode records "X" and "Cut To The Same" and hands off to StartCalculation.
            // It returns early, so no elapsed time is logged for this mode.
            if (ModeRadioButton1.Checked)
            {
                ReportFields[5] = @"X";
                ReportFields[6] = "Cut To The Same";
                StartCalculation();
                return;
            }

            // The third mode runs Optimize and then locks sourceGrid2 so its results cannot be
            // edited.
            if (ModeRadioButton3.Checked)
            {
                Optimize();
                sourceGrid2.Locked = true;
            }
            else
            {
                // CommitLayoutRows returns an empty string on success. Any other text is shown as
                // a warning and the run stops before the engine is touched.
                string fmsg = CommitLayoutRows();
                if (fmsg != "")
                {
                    MessageBox.Show(fmsg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Checkbox 2 turns on layout minimization. Checkbox 1 works the other way round:
                // checking it turns CompleteMode off.
                cutEngine.UseLayoutMinimization = EnableCheckBox2.Checked;
                cutEngine.CompleteMode = !EnableCheckBox1.Checked;
                ReportFields[5] = EnableCheckBox2.Checked.ToString();
                double sawWidth, trimLeft, trimRight, trimTop, trimBottom;
                // All five fields must parse as doubles, otherwise the run stops. Because ||
                // short-circuits, parsing stops at the first field that fails, and none of the
                // five engine dimensions are assigned.
                if (!double.TryParse(OffsetTextBox.Text, out sawWidth) || !double.TryParse(MarginTextBox.Text, out trimLeft) ||
                    !double.TryParse(DepthTextBox.Text, out trimRight) || !double.TryParse(HeightTextBox2.Text, out trimTop) ||
                    !double.TryParse(BottomTextBox.Text, out trimBottom))
                {
                    MessageBox.Show("Please enter valid numeric values for saw width and trims.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                cutEngine.SawWidth = sawWidth;
                cutEngine.TrimLeft = trimLeft;
                cutEngine.TrimRight = trimRight;
                cutEngine.TrimTop = trimTop;
                cutEngine.TrimBottom = trimBottom;
                // sourceGrid2 is cut back to its header row again just before the engine fills it.
                sourceGrid2.Rows = 1;              

                // Cross-thread checks are off only while the engine runs and reports progress. The
                // finally block turns them back on even if ExecuteEngine or ShowEngineProgress
                // throws.
                Control.CheckForIllegalCrossThreadCalls = false;

                engineResult = "1,2,3";

                try
                {
                    ExecuteEngine();
                    ShowEngineProgress();
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = true;
                }

                // RunOptimization runs after the checks are restored. The grid is then locked
                // against editing.
                RunOptimization();

                sourceGrid2.Locked = true;
            }

            // startTicks is reused to hold the elapsed ticks. Dividing by 10,000,000 ticks per
            // second gives seconds. For example, 25,000,000 ticks is logged as "2.50 seconds".
            startTicks = System.DateTime.Now.Ticks - startTicks;
            elapsedSeconds = startTicks / 10000000.0;
            logBox.AppendText("Making optimization ... " + elapsedSeconds.ToString("f2") + " seconds." + Environment.NewLine);        

        } // OnProcessClick ---------------------------------------


    } // internal partial class
} // namespace LabelPrinting
