using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class SolverFactory
{
	public static NestingBase Create(bool optionEnabled, int edgeTolerance, SegmentCollection sheet, PartCollection cutOffParts, List<WeightedEdge> edges, double stage0Value, double stage2Value, double stage1Value, double stage3Value, double cutWidth, double extraValue, int reserved, int limitValue)
	{
		CuttingStepBase planner = new SheetCuttingPlanner();
		if (cutWidth > 0.0)
		{
			planner.method_29(CutMode.Remnant);
			planner.method_31(cutWidth);
		}
		else
		{
			planner.method_29(CutMode.Normal);
			planner.method_31(0.0);
		}
		planner.method_37(edges);
		planner.bool_2 = optionEnabled;
		planner.method_37(edges);
		planner.SetStage0Value(stage0Value);
		planner.SetStage2Value(stage2Value);
		planner.SetStage1Value(stage1Value);
		planner.SetStage3Value(stage3Value);
		planner.SetSheet(sheet);
		planner.SetCutOffParts(cutOffParts);
		planner.int_16 = limitValue;
		planner.method_43(extraValue > 0.0);
		planner.SetEdgeTolerance(edgeTolerance);
		return planner;
	}
}
