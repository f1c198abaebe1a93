/*
 * Holds the four per-stage lengths of a staged guillotine cut and the sheet length in grid units
 * for the currently selected sheet. ComputeStageCounts turns each stage value into whole grid
 * units, and TryGetNextStage hands the stage values out one call at a time using the Stage
 * counter. ValidatePieceSizes rejects the job when some part fits no sheet, even after rotation.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public class CuttingStepBase : GuillotineSheetLayout
{
	protected int Stage;

	protected int SheetCount;

	protected int SpareCount;

	protected int EdgeOffset;

	protected int LimitCount;

	protected double Stage0Value;

	protected double Stage2Value;

	protected double Stage1Value;

	protected double Stage3Value;

	protected IntVector PieceAssignments = new IntVector();

	protected int Stage0Pieces;

	protected int Stage2Pieces;

	protected int Stage1Pieces;

	protected int Stage3Pieces;

	protected int TrimCount;

	protected void UpdateSheetCount()
	{
		// The height is rounded to whole grid units, e.g. height 2440 with gridUnit 10 gives 244.
		// SheetLength then scales that count by the strip end, so callers must select the sheet
		// first.
		SheetCount = (int) System.Math.Round((GetCurrentSheet().GetHeight() / gridUnit));
		SheetLength = (double) SheetCount * GetStripEnd();
	}

	protected override bool AllowRotation()
	{
		return true;
	}

	/// <summary>
	/// Each call advances Stage by one. Stages 0, 1 and 2 set length from their own value and
	/// return true. The Stage 3 call still sets length from Stage3Value but returns false, and any
	/// later call does the same.
	/// </summary>
	protected override bool TryGetNextStage(double scale, ref int length)
	{
		length = (int) System.Math.Round((GetStage3Value() * scale));
		if (Stage == 0)
		{
			length = (int) System.Math.Round((GetStage0Value() * scale));
		}
		else if (Stage == 1)
		{
			length = (int) System.Math.Round((GetStage1Value() * scale));
		}
		else if (Stage == 2)
		{
			length = (int) System.Math.Round((GetStage2Value() * scale));
		}
		Stage++;
		return Stage <= 3;
	}

	protected override void ComputeStageCounts()
	{
		base.ComputeStageCounts();
		// Each stage value becomes a grid-unit count, e.g. 1220 / 10 gives 122.
		Stage0Pieces = (int) System.Math.Round((GetStage0Value() / gridUnit));
		Stage2Pieces = (int) System.Math.Round((GetStage2Value() / gridUnit));
		Stage1Pieces = (int) System.Math.Round((GetStage1Value() / gridUnit));
		Stage3Pieces = (int) System.Math.Round((GetStage3Value() / gridUnit));
	}

	protected virtual void ApplyCutLimits()
	{
		GetCurrentSheet().SetTitle(BuildStageKey(stageCount));
		GetCurrentSheet().SetWeight(GetStageArea(stageCount));
	}

	/// <summary>
	/// A part passes as soon as one sheet takes it upright, or rotated when CanRotate allows. The
	/// first part that fits no sheet stops the scan and sets errorMessage with its piece number.
	/// </summary>
	protected override bool ValidatePieceSizes()
	{
		for (int i = 0; i < GetParts().GetCount(); i++)
		{
			Piece piece = (Piece) GetParts().GetItem(i);
			bool fits = false;
			for (int k = 0; k < GetSheets().Count(); k++)
			{
				WidgetGroup sheet = GetSheets().GetItem(k);
				// The inner branch runs only when the upright fit fails. It continues to the next
				// sheet unless the rotated dimensions both fit.
				if (piece.GetWidth() > sheet.GetWidth() || piece.GetHeight() > sheet.GetHeight())
				{
					if (! piece.CanRotate() || !(piece.GetWidth() <= sheet.GetHeight()) || !(piece.GetHeight() <= sheet.GetWidth()))
					{
						continue;
					}
					fits = true;
					break;
				}
				fits = true;
				break;
			}
			if (!fits)
			{
				errorMessage = string.Format("成品序号{0}尺寸超过了原板大小", PieceNumber(piece, i).ToString());
				return false;
			}
		}
		return true;
	}

	protected virtual bool IsSelectionValid()
	{
		return true;
	}

	/// <summary>
	/// The vector is resized to one entry per part and every entry is overwritten with -1, so no
	/// value from an earlier run survives.
	/// </summary>
	protected void ResetAssignments()
	{
		PieceAssignments.SetCount(GetParts().GetCount());
		for (int i = 0; i < PieceAssignments.GetCount(); i++)
		{
			PieceAssignments.Set(i, -1);
		}
	}

	public double GetStage0Value()
	{
		return Stage0Value;
	}

	public void SetStage0Value(double value)
	{
		Stage0Value = value;
	}

	public double GetStage2Value()
	{
		return Stage2Value;
	}

	public void SetStage2Value(double value)
	{
		Stage2Value = value;
	}

	public double GetStage1Value()
	{
		return Stage1Value;
	}

	public void SetStage1Value(double value)
	{
		Stage1Value = value;
	}

	public double GetStage3Value()
	{
		return Stage3Value;
	}

	public void SetStage3Value(double value)
	{
		Stage3Value = value;
	}
}
