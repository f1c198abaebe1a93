/*
 * Prepares piece and stock data for the cut planner and sets up the main window's state.
 * SortPieces works on the shared Data object: it merges pieces of equal size, drops the emptied
 * entries and builds several orderings of the pieces that remain. FilterAndCopyParts runs solver
 * preparation and then that sort, and keeps only the part and stock records whose Label is "True".
 * The constructor sets default fields and creates the controls. LoadFormState reads saved settings
 * from an XML file into controls and fields, then builds the data file path and the grids.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
namespace LabelPrinting
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		
		/// <summary>
		/// Works in place on Data, taking the first Spacing entries of PlacedPieces as input. Trim
		/// is only decremented here, so it ends as the count of distinct sizes only if it holds
		/// Spacing on entry. Each later stage reads ActivePieces as left by the stage before, so
		/// the stages must run in this order.
		/// </summary>
		internal void SortPieces()
		{
			int copyStart = 0;
			int copyEnd = this.Data.Spacing - 1;
			for (int i = copyStart; i <= copyEnd; i++)
			{
				// UnplacedPieces keeps an unmerged copy, while ActivePieces is changed by the
				// merge below.
				this.Data.ActivePieces[i] = this.Data.PlacedPieces[i];
				this.Data.UnplacedPieces[i] = this.Data.PlacedPieces[i];
			}
			int gridStart = 0;
			int gridEnd = this.Data.Spacing - 1;
			for (int i = gridStart; i <= gridEnd; i++)
			{
				// Column 0 of each AltIndexGrid row holds the piece's own Id and quantity; later
				// columns list the pieces merged into it.
				this.Data.AltIndexGrid[i, 0].PieceNumber = this.Data.ActivePieces[i].Id;
				this.Data.AltIndexGrid[i, 0].Remaining = this.Data.ActivePieces[i].Quantity;
			}
			int outer = 0;
			int outerEnd = this.Data.Spacing - 2;
			while (outer <= outerEnd)
			{
				int slot = 1;
				int innerStart = checked(outer + 1);
				int innerEnd = this.Data.Spacing - 1;
				for (int i = innerStart; i <= innerEnd; i++)
				{
					// A later piece is merged into outer when width and height both match. The
					// Quantity > 0 test stops a piece that was already merged away from collecting
					// others. Example: A 100x50 q2, B 80x40 q1, C 100x50 q3 gives A q5 with
					// AltIndexGrid[0,1] = (3, 3), and C q0.
					bool flag = this.Data.ActivePieces[outer].Width == this.Data.ActivePieces[i].Width & this.Data.ActivePieces[outer].Height == this.Data.ActivePieces[i].Height & this.Data.ActivePieces[outer].Quantity > 0;
					if (flag)
					{
						// Stores the 1-based position of the merged piece, not its Id.
						this.Data.AltIndexGrid[outer, slot].PieceNumber = checked(i + 1);
						this.Data.AltIndexGrid[outer, slot].Remaining = this.Data.ActivePieces[i].Quantity;
						ref CutPlanner.Engine.CutData.PieceInfo piece = ref this.Data.ActivePieces[outer];
						piece.Quantity += this.Data.ActivePieces[i].Quantity;
						this.Data.ActivePieces[i].Quantity = 0;
						slot++;
					}
				}
				outer++;
			}
			int countStart = 0;
			int countEnd = this.Data.Spacing - 1;
			for (int i = countStart; i <= countEnd; i++)
			{
				// Each emptied entry lowers Trim by one.
				bool flag = this.Data.ActivePieces[i].Quantity == 0;
				if (flag)
				{
					CutPlanner.Engine.CutData data = this.Data;
					data.Trim = checked(data.Trim - 1);
				}
			}
			int kept = 0;
			int keepStart = 0;
			int keepEnd = this.Data.Spacing - 1;
			for (int i = keepStart; i <= keepEnd; i++)
			{
				bool flag = this.Data.ActivePieces[i].Quantity > 0;
				if (flag)
				{
					// Surviving pieces are packed to the front of TopPieces in their existing
					// order, and their grid rows move to IndexGrid under the same new index.
					this.Data.TopPieces[kept] = this.Data.ActivePieces[i];
					int pairStart = 0;
					int pairEnd = this.Data.Spacing - 1;
					for (int j = pairStart; j <= pairEnd; j++)
					{
						// Grid entries are copied up to the first one with no remaining quantity.
						// Setting j past the end exits the loop, so slots after a gap are never
						// copied.
						bool flag2 = this.Data.AltIndexGrid[i, j].Remaining > 0;
						if (flag2)
						{
							this.Data.IndexGrid[kept, j] = this.Data.AltIndexGrid[i, j];
						}
						else
						{
							j = checked(this.Data.Spacing + 1);
						}
					}
					unchecked
					{
						kept++;
					}
				}
			}
			int renumberStart = 0;
			int renumberEnd = this.Data.Trim - 1;
			for (int i = renumberStart; i <= renumberEnd; i++)
			{
				this.Data.ActivePieces[i] = this.Data.TopPieces[i];
				// Ids are renumbered 1..Trim in the packed order.
				this.Data.ActivePieces[i].Id = checked(i + 1);
			}
			int areaStart = 0;
			int areaEnd = this.Data.Trim - 1;
			for (int i = areaStart; i <= areaEnd; i++)
			{
				// Rank sort: rankCount counts the pieces that must come before piece i, which is
				// its target index. Equal keys are ordered by current index, so every rank is
				// distinct and the sort is stable. TopPieces ends sorted by area, largest first.
				this.rankCount = 0;
				int areaInnerStart = 0;
				int areaInnerEnd = this.Data.Trim - 1;
				for (int j = areaInnerStart; j <= areaInnerEnd; j++)
				{
					bool flag = this.Data.ActivePieces[j].Width * this.Data.ActivePieces[j].Height > this.Data.ActivePieces[i].Width * this.Data.ActivePieces[i].Height;
					if (flag)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else
					{
						flag = (this.Data.ActivePieces[j].Width * this.Data.ActivePieces[j].Height == this.Data.ActivePieces[i].Width * this.Data.ActivePieces[i].Height & j < i);
						if (flag)
						{
							this.rankCount = checked(this.rankCount + 1);
						}
					}
				}
				this.Data.TopPieces[this.rankCount] = this.Data.ActivePieces[i];
			}
			int xStart = 0;
			int xEnd = this.Data.Trim - 1;
			for (int i = xStart; i <= xEnd; i++)
			{
				this.rankCount = 0;
				int xInnerStart = 0;
				int xInnerEnd = this.Data.Trim - 1;
				for (int j = xInnerStart; j <= xInnerEnd; j++)
				{
					// Same rank sort by Width, widest first. Example: widths 30, 50, 30 give ranks
					// 1, 0, 2, so RotatedPieces is 50, 30, 30, with the two 30s in their original
					// order.
					bool flag = this.Data.ActivePieces[j].Width > this.Data.ActivePieces[i].Width;
					if (flag)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else
					{
						flag = (this.Data.ActivePieces[j].Width == this.Data.ActivePieces[i].Width & j < i);
						if (flag)
						{
							this.rankCount = checked(this.rankCount + 1);
						}
					}
				}
				this.Data.RotatedPieces[this.rankCount] = this.Data.ActivePieces[i];
			}
			int reverseStart = 0;
			int reverseEnd = this.Data.Trim - 1;
			for (int i = reverseStart; i <= reverseEnd; i++)
			{
				// UnrotatedPieces is RotatedPieces reversed, so the narrowest piece comes first.
				this.Data.UnrotatedPieces[i] = this.Data.RotatedPieces[checked(this.Data.Trim - 1 - i)];
			}
			int yStart = 0;
			int yEnd = this.Data.Trim - 1;
			for (int i = yStart; i <= yEnd; i++)
			{
				this.rankCount = 0;
				int yInnerStart = 0;
				int yInnerEnd = this.Data.Trim - 1;
				for (int j = yInnerStart; j <= yInnerEnd; j++)
				{
					// Rank sort by Height, tallest first, into LeftPieces; RightPieces below is
					// that order reversed.
					bool flag = this.Data.ActivePieces[j].Height > this.Data.ActivePieces[i].Height;
					if (flag)
					{
						this.rankCount = checked(this.rankCount + 1);
					}
					else
					{
						flag = (this.Data.ActivePieces[j].Height == this.Data.ActivePieces[i].Height & j < i);
						if (flag)
						{
							this.rankCount = checked(this.rankCount + 1);
						}
					}
				}
				this.Data.LeftPieces[this.rankCount] = this.Data.ActivePieces[i];
			}
			int rightStart = 0;
			int rightEnd = this.Data.Trim - 1;
			for (int i = rightStart; i <= rightEnd; i++)
			{
				this.Data.RightPieces[i] = this.Data.LeftPieces[checked(this.Data.Trim - 1 - i)];
			}
			int bottomStart = 0;
			int bottomEnd = this.Data.Trim - 1;
			for (int i = bottomStart; i <= bottomEnd; i++)
			{
				// BottomPieces keeps the renumbered, unsorted order.
				this.Data.BottomPieces[i] = this.Data.ActivePieces[i];
			}
		}
		/// <summary>
		/// Any exception ends the method silently at the step it reached. Fields not yet assigned
		/// keep their earlier values.
		/// </summary>
		internal void FilterAndCopyParts()
		{
			int num = 0;
			checked
			{
				try
				{
					this.PrepareSolverData();
					this.SortPieces();
					// CopyArray makes new arrays of Stocks + 1 and Pieces + 1 entries and copies
					// over as many old entries as fit.
					this.Data.PartInfos = (CutPlanner.Engine.CutData.PartInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.PartInfos, new CutPlanner.Engine.CutData.PartInfo[this.Data.Stocks + 1]);
					this.Data.StockInfos = (CutPlanner.Engine.CutData.StockInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.Data.StockInfos, new CutPlanner.Engine.CutData.StockInfo[this.Data.Pieces + 1]);
					int partStart = 0;
					int partEnd = this.Data.Stocks - 1;
					for (int i = partStart; i <= partEnd; i++)
					{
						// Only a Label of exactly "True" passes, because the comparison is binary
						// and "true" does not match. Kept records are packed from index 0, and num
						// counts them for Columns.
						bool flag = Operators.CompareString(this.Data.AltPartInfos[i].Label, "True", false) == 0;
						if (flag)
						{
							this.Data.PartInfos[num] = this.Data.AltPartInfos[i];
							checked
							{
								num++;
							}
						}
					}
					this.Data.Columns = num;
					// num is reset so stock records are also packed from index 0; their count goes
					// to StockInfoCount.
					num = 0;
					int stockStart = 0;
					int stockEnd = this.Data.Pieces - 1;
					for (int i = stockStart; i <= stockEnd; i++)
					{
						bool flag = Operators.CompareString(this.Data.AltStockInfos[i].Label, "True", false) == 0;
						if (flag)
						{
							this.Data.StockInfos[num] = this.Data.AltStockInfos[i];
							unchecked
							{
								num++;
							}
						}
					}
					this.Data.StockInfoCount = num;
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Accessor pair for isBusy; LoadFormState sets it from a saved setting.
		/// </summary>
		private bool GetBusy()
		{
			return this.isBusy;
		}
		private void SetBusy(bool value)
		{
			this.isBusy = value;
		}
		private int GetPenWidth()
		{
			return this.penWidth;
		}
		private void SetPenWidth(int value)
		{
			this.penWidth = value;
		}
		/// <summary>
		/// Reads and writes the autoRotate field.
		/// </summary>
		private bool GetShowLabels()
		{
			return this.autoRotate;
		}
		private void SetShowLabels(bool value)
		{
			this.autoRotate = value;
		}
		/// <summary>
		/// Reads and writes the lastOptionIndex field.
		/// </summary>
		private int GetMaxLayers()
		{
			return this.lastOptionIndex;
		}
		private void SetMaxLayers(int value)
		{
			this.lastOptionIndex = value;
		}
		/// <summary>
		/// Defaults are set before the controls are created; LoadFormState later replaces several
		/// of them with saved values.
		/// </summary>
		internal MainForm()
		{
			this.configValues = new string[9];
			this.TotalSheets = 21;
			this.CompletedSheets = 1;
			this.cutEngine = new TelvoLio.CutEngine("CUT_");
			this.layoutList = new VelvoLix.LayoutList();
			this.currentLayout = new VelvoLix.LayoutList();
			this.PageItemIndex = new Dictionary<int, Dictionary<int, int>>();
			this.exportIndex = -1;
			this.SelectedLayout = "0 1 1 1 0 0 0 0 0 0 0 0 -1 -1 -1 0 0 0 0";
			this.ColorScheme = "15mm";
			this.checkedFlags = new bool[5];
			this.ReportMode = -1;
			this.groupList = new ArrayList();
			this.averageYield = 0.99;
			this.maxSortOrder = 4;
			this.columnWidthIndex = 40000;
			this.headerFont = new Font("Trebuchet MS", 12f, FontStyle.Bold);
			this.bodyFont = new Font("Tahoma", 10.5f, FontStyle.Regular);
			this.errorColor = Color.Red;
			this.bodyColor = Color.Black;
			checked
			{
				try
				{
					// Instance is set only when InitializeComponent succeeds. On failure the
					// exception text is shown and construction still completes.
					this.InitializeComponent();
					MainForm.Instance = this;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "To unintialize, cross of SplashScreen, and cancel the unintialization", MessageBoxButtons.OK);
				}
			}
		}
		private void LoadFormState(object sender, EventArgs e)
		{
			this.LayoutSelector.SelectedIndex = 3;
			ToolTip toolTip = new ToolTip();
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 500;
			toolTip.ReshowDelay = 500;
			toolTip.ShowAlways = true;
			toolTip.SetToolTip(this.EnableCheckBox2, "Browse folder of standard gcode files");
			toolTip.SetToolTip(this.EnableCheckBox1, "Get messages of box and surface with 2D order");
			toolTip.SetToolTip(this.TargetComboBox, "Reserve height for clean on all area");
			toolTip.SetToolTip(this.SourceComboBox, "Set tool mark / offset to start left top corner on board sheet");
			XmlDocument xmlDocument = new XmlDocument();
			// A null resolver stops the load from fetching external resources referenced by the
			// file.
			xmlDocument.XmlResolver = null;
			try
			{
				this.appDirectory = Application.StartupPath;
				// Falls back to a fixed folder under Program Files when the settings file is not
				// beside the executable. The load below throws if the file is missing there as
				// well.
				bool flag = !File.Exists(this.appDirectory + "\\yntStaticcnn.xml");
				if (flag)
				{
					this.appDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\GMA_Can_QCut";
				}
				xmlDocument.Load(this.appDirectory + "\\yntStaticcnn.xml");
				// Each setting is read by absolute path, and a missing node makes InnerText throw.
				// The catch below then shows the error, and every later setting, including
				// LoadFileList, is skipped, so those fields keep their defaults.
				this.TargetComboBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HxUserTool").InnerText;
				this.SetBusy(System.Convert.ToBoolean(xmlDocument.SelectSingleNode("/yntStaticcnn/HuToolUseIntToolNum").InnerText));
				this.EnableCheckBox2.Checked = System.Convert.ToBoolean(xmlDocument.SelectSingleNode("/yntStaticcnn/HrBrowseEnabled").InnerText);
				this.EnableCheckBox1.Checked = System.Convert.ToBoolean(xmlDocument.SelectSingleNode("/yntStaticcnn/HlBoxSequenceFormatted").InnerText);
				this.SourceComboBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HxforeAdjust").InnerText;
				this.OffsetTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HBrowserForm").InnerText;
				this.ThresholdTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HOpenFileForm").InnerText;
				this.HeightTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HDostopechDir").InnerText;
				this.MarginTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HyavoquCarfed").InnerText;
				this.DepthTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HBrahixuVef").InnerText;
				this.HeightTextBox2.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HMafoJf2DDup").InnerText;
				this.BottomTextBox.Text = xmlDocument.SelectSingleNode("/yntStaticcnn/HzbfWufooqo").InnerText;
				this.reportTitle = xmlDocument.SelectSingleNode("/yntStaticcnn/HCagoIvicko").InnerText;
				this.SelectedLayout = xmlDocument.SelectSingleNode("/yntStaticcnn/HYpedobymu").InnerText;
				this.ColorScheme = xmlDocument.SelectSingleNode("/yntStaticcnn/HvEfpevisy").InnerText;
				// ToSingle parses using the current culture, and ToBoolean accepts only true or
				// false, ignoring case; any other text throws.
				this.kerf = System.Convert.ToSingle(xmlDocument.SelectSingleNode("/yntStaticcnn/HZooveytGHIk").InnerText);
				this.leftoverRangeMin = System.Convert.ToSingle(xmlDocument.SelectSingleNode("/yntStaticcnn/HreJylWxIss").InnerText);
				this.leftoverRangeMax = System.Convert.ToSingle(xmlDocument.SelectSingleNode("/yntStaticcnn/HcoaDowphox").InnerText);
				this.avoidLeftoverRange = System.Convert.ToBoolean(xmlDocument.SelectSingleNode("/yntStaticcnn/HelNImokLoblj").InnerText);
				// fitToPage is true only for the exact text "OK".
				this.fitToPage = (xmlDocument.SelectSingleNode("/yntStaticcnn/HfFjTOrdEntog").InnerText == "OK");
				// An empty title is replaced by the yntStaticcsv.xml path in appDirectory.
				bool flag2 = this.reportTitle == "";
				if (flag2)
				{
					this.reportTitle = this.appDirectory + "\\yntStaticcsv.xml";
				}
				this.LoadFileList();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "a", MessageBoxButtons.OK);
			}
			try
			{
				checked
				{
					// The path wraps reportTitle between two string-table entries and becomes the
					// database connection string. This block runs even when reading settings
					// failed, using whatever reportTitle holds then.
					MainForm.dataFilePath = Resources2.StringTable.GetString(27040) + this.reportTitle + Resources2.StringTable.GetString(27134);
					Configuration.Database.connectionString = MainForm.dataFilePath;
					this.InitializeGrids();
					// The window title depends on the launch mode: 0, 1, or any other value.
					if (Launcher.Program.launchMode == 0)
					{
						this.Text = "Coordinator of Cincinnati";
					}
					else
					{
						if (Launcher.Program.launchMode == 1)
						{
							this.Text = "Lectra GCOD Coordinator";
						}
						else
						{
							this.Text = "FMC 2D ORDER Connector";
						}
					}
					// Only display mode 1 fills the parts from cellValues.
					bool flag3 = this.displayMode == 1;
					if (flag3)
					{
						this.FillPartsFromArray(this.cellValues);
					}
				}
			}
			catch (Exception ex2)
			{
				MessageBox.Show(ex2.ToString(), "initialize", MessageBoxButtons.OK);
			}
		}
	}
}
