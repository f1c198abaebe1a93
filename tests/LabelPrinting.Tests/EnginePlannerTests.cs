using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LabelPrinting.Tests
{
    // The 2D planner as PanelNester builds it (SolverFactory -> SheetCuttingPlanner -> NestingBase.Run), results read as
    // CutEngine's getters read them; every layout checked: inside the usable area, no overlap, kerf kept, guillotine cuts.
    public class EnginePlannerTests
    {
        internal static PanelNester Nester(double saw, double trim)
        {
            TextXmlJobStorage job = new TextXmlJobStorage();
            PanelNester nester = new PanelNester();
            nester.SetOptions(job);
            job.SetSawWidth(saw);
            job.SetTrimLeft(trim);
            job.SetTrimTop(trim);
            job.SetTrimRight(trim);
            job.SetTrimBottom(trim);
            return nester;
        }

        // placed parts as {sheet, x, y, w, h}
        internal static List<double[]> Placed(PanelNester nester)
        {
            var parts = new List<double[]>();
            for (int i = 0; i < nester.GetSourceParts().GetCount(); i++)
            {
                Assert.True(nester.TryGetSourcePart(i, out int sheet, out double w, out double h, out double x, out double y, out bool rotated, out string id));
                if (sheet >= 0)
                    parts.Add(rotated ? new[] { sheet, x, y, h, w } : new[] { sheet, x, y, w, h });
            }
            return parts;
        }

        static bool Guillotine(List<double[]> rects)
        {
            if (rects.Count <= 1)
                return true;
            for (int axis = 1; axis <= 2; axis++)
                foreach (double cut in rects.Select(r => r[axis] + r[axis + 2]))
                {
                    var before = rects.Where(r => r[axis] + r[axis + 2] <= cut + 1e-6).ToList();
                    var after = rects.Where(r => r[axis] >= cut - 1e-6).ToList();
                    if (before.Count > 0 && after.Count > 0 && before.Count + after.Count == rects.Count)
                        return Guillotine(before) && Guillotine(after);
                }
            return false;
        }

        internal static void CheckLayout(List<double[]> parts, double width, double height, double saw, double trim)
        {
            foreach (double[] p in parts)
            {
                Assert.True(p[1] >= trim - 1e-6 && p[2] >= trim - 1e-6, "part outside the usable area");
                Assert.True(p[1] + p[3] <= width - trim + 1e-6 && p[2] + p[4] <= height - trim + 1e-6, "part outside the usable area");
            }
            foreach (var sheet in parts.GroupBy(p => p[0]))
            {
                var list = sheet.ToList();
                for (int i = 0; i < list.Count; i++)
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        double[] a = list[i], b = list[j];
                        bool apart = a[1] + a[3] + saw <= b[1] + 1e-6 || b[1] + b[3] + saw <= a[1] + 1e-6
                            || a[2] + a[4] + saw <= b[2] + 1e-6 || b[2] + b[4] + saw <= a[2] + 1e-6;
                        Assert.True(apart, "parts overlap or the kerf between them is missing");
                    }
                Assert.True(Guillotine(list), "the parts of a sheet are not cut by guillotine cuts");
            }
        }

        public static IEnumerable<object[]> Cases => new[]
        {
            // sheet w, h, saw, trim, parts {w, h, count, rotatable}; each case takes branches the others do not:
            // all parts turnable, no trim: a node's right child placed below it (CutLayoutBuilder.PlaceChildren)
            new object[] { 1000.0, 600.0, 4.0, 0.0, new[] { new[] { 300.0, 200, 7, 1 }, new[] { 450.0, 180, 4, 1 } } },
            // trims, a kind that may not turn, fractional sizes: most of the solver's paths only this case reaches
            new object[] { 1200.0, 500.0, 3.0, 10.0, new[] { new[] { 200.0, 460, 3, 1 }, new[] { 520.0, 130, 5, 0 }, new[] { 97.5, 61.25, 9, 1 } } },
            // no kerf: a strip filled exactly, nothing left beside it (CuttingPlanSolver's zero-size chain)
            new object[] { 800.0, 800.0, 0.0, 5.0, new[] { new[] { 395.0, 260, 6, 0 }, new[] { 130.0, 790, 2, 1 } } },
        };

        [Theory]
        [MemberData(nameof(Cases))]
        public void PlannerLaysOutEveryPartOnGuillotineCuts(double width, double height, double saw, double trim, double[][] kinds)
        {
            PanelNester nester = Nester(saw, trim);
            Assert.True(nester.TryAddTarget(width, height, 10, "S", 0));
            foreach (double[] kind in kinds)
                Assert.True(nester.TryAddSource(kind[0], kind[1], (int)kind[2], "0", kind[3] > 0));
            Assert.Equal(string.Empty, nester.Calculate(false));
            List<double[]> parts = Placed(nester);
            Assert.Equal(kinds.Sum(k => (int)k[2]), parts.Count);
            CheckLayout(parts, width, height, saw, trim);
            Assert.Equal(parts.Select(p => p[0]).Distinct().Count(), nester.GetSheetCount());
            Assert.True(nester.GetNestingCache().GetOutput().GetTotalLineCount() > 0);
        }

        // fails where the cases above pass: a plan on more sheets than needed, or identical sheets not stacked (Nesting)
        [Fact]
        public void PlannerReachesTheLeastSheetCount()
        {
            PanelNester nester = Nester(0, 0);
            nester.TryAddTarget(1000, 600, 5, "S", 0);
            nester.TryAddSource(500, 300, 12, "0", false); // 4 fill a sheet exactly: 3 sheets
            Assert.Equal(string.Empty, nester.Calculate(false));
            CheckLayout(Placed(nester), 1000, 600, 0, 0);
            Assert.Equal(3, nester.GetSheetCount());
        }

        [Fact]
        public void LinearPlanCutsBarsToLength()
        {
            PanelNester nester = Nester(5, 0);
            nester.TryAddTarget(6000, 50, 6, "S", 0);
            nester.TryAddSource(2995, 50, 4, "0", false); // two fill a bar with one kerf: 2 bars
            nester.TryAddSource(1495, 50, 4, "1", false); // four fill a bar: 1 bar
            Assert.Equal(string.Empty, nester.Calculate(true));
            List<double[]> parts = Placed(nester);
            Assert.Equal(8, parts.Count);
            CheckLayout(parts, 6000, 55, 5, 0); // a linear plan keeps the kerf in the parts' widths (CuttingJob.ApplyTrims)
            Assert.Equal(3, nester.GetSheetCount());
            Assert.Equal(3, nester.GetResultRegions().Sum(r => r.Count));
        }

        [Fact]
        public void PartLargerThanEverySheetIsRefused()
        {
            PanelNester nester = Nester(4, 0);
            nester.TryAddTarget(1000, 600, 2, "S", 0);
            nester.TryAddSource(300, 200, 2, "0", true);
            nester.TryAddSource(1100, 700, 1, "1", true);
            Assert.Equal("成品序号2尺寸超过了原板大小", nester.Calculate(false));
            Assert.Equal(0, nester.GetSourceParts().GetCount());
        }

        [Fact]
        public void UnlicensedEngineRefusesStockKindsPastItsLimit()
        {
            PanelNester nester = Nester(0, 0);
            nester.SetMaxTargetKinds(Registration.GetCountLimit());
            for (int i = 0; i < Registration.GetCountLimit(); i++)
                Assert.True(nester.TryAddTarget(1000 + i, 600, 1, "", 0));
            Assert.False(nester.TryAddTarget(999, 600, 1, "", 0));
        }
    }
}
