/*
 * Builds a SheetCuttingPlanner configured from the arguments and returns it as a NestingBase. A
 * positive cutWidth selects remnant mode and becomes the minimum remnant size; otherwise normal
 * mode is used with a zero minimum remnant size.
 */
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SolverFactory
{
	public static NestingBase Create(bool optionEnabled, int edgeTolerance, SegmentCollection sheet, PartCollection cutOffParts, List<IndexRange> sheetRuns, double stage0Value, double stage2Value, double stage1Value, double stage3Value, double cutWidth, double extraValue, int reserved, int limitValue)
	{
		CuttingStepBase planner = new SheetCuttingPlanner();
		if (cutWidth > 0.0)
		{
			planner.SetCutMode(CutMode.Remnant);
			planner.SetMinRemnantSize(cutWidth);
		}
		else
		{
			planner.SetCutMode(CutMode.Normal);
			planner.SetMinRemnantSize(0.0);
		}
		planner.SetSheetGroups(sheetRuns);
		planner.ignoreHeightCheck = optionEnabled;
		planner.SetSheetGroups(sheetRuns);
		planner.SetStage0Value(stage0Value);
		planner.SetStage2Value(stage2Value);
		planner.SetStage1Value(stage1Value);
		planner.SetStage3Value(stage3Value);
		planner.SetSheet(sheet);
		planner.SetCutOffParts(cutOffParts);
		planner.precisionDigits = limitValue;
		// Only the sign of extraValue matters: any positive value enables the option.
		planner.SetOptionEnabled(extraValue > 0.0);
		planner.SetEdgeTolerance(edgeTolerance);
		return planner;
	}
}
