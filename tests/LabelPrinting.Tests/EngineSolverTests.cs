using System;
using System.Linq;
using PrilaRo;
using Xunit;
using static LabelPrinting.Tests.EngineFoundationTests;

namespace LabelPrinting.Tests
{
    // The engine's 1D layer against exact answers worked out here: bin packing (BinPacker and its bounds),
    // subset-sum (SubsetSolverFactory), the knapsack (AdaptiveSolver), packing into several stock lengths.
    public class EngineSolverTests
    {
        [Fact]
        public void BinPackerFindsTheOptimumTheHeuristicsMiss()
        {
            int[] values = { 15, 20, 11, 20, 22, 10, 14, 8 }; // 120 fits 3 bins of 41; StageRunner's passes need 4
            CapacitatedGroupSet heuristic = Groups(values, 41);
            new StageRunner { groupSet = heuristic }.Solve();
            Assert.Equal(4, heuristic.GetGroupCount());
            Assert.Equal(3, Pack(values, 41));
        }

        [Fact]
        public void LowerBoundsNeverExceedTheOptimumThePackerFinds()
        {
            Random random = new Random(7);
            for (int round = 0; round < 150; round++)
            {
                int capacity = random.Next(10, 60);
                int[] values = Enumerable.Range(0, random.Next(3, 10)).Select(_ => random.Next(1, capacity + 1)).ToArray();
                int optimum = FewestBins(values.OrderByDescending(v => v).ToArray(), capacity, new int[values.Length], 0, 0, values.Length);
                Assert.True(Bounds(values, capacity).All(b => b <= optimum), string.Join(",", values) + " in " + capacity);
                Assert.Equal(optimum, Pack(values, capacity));
            }
            // 9 and 7 each take the 3 in bins of 12; of 7, 7, 5, 5, 5 one 5 is left over: 3 bins
            Assert.Equal(2, Bounds(new[] { 9, 7, 3 }, 12)[0]);
            Assert.Equal(new[] { 3, 3, 3 }, Bounds(new[] { 7, 7, 5, 5, 5 }, 12));
        }

        [Fact]
        public void SubsetSumIsExactOnSmallSets()
        {
            Random random = new Random(3);
            for (int round = 0; round < 40; round++)
            {
                int[] sizes = Enumerable.Range(0, round < 20 ? 8 : 20).Select(_ => random.Next(1, 100)).ToArray(); // all subsets; two halves
                int target = random.Next(1, sizes.Sum());
                bool[] reachable = new bool[target + 1];
                reachable[0] = true;
                foreach (int size in sizes)
                {
                    for (int sum = target; sum >= size; sum--)
                    {
                        reachable[sum] |= reachable[sum - size];
                    }
                }
                SubsetSolverBase solver = SubsetSolverFactory.CreateSolver(Vector(sizes), target);
                solver.Solve();
                Assert.Equal(Array.LastIndexOf(reachable, true), solver.GetBestSum());
                Assert.Equal(solver.GetBestSum(), Enumerable.Range(0, sizes.Length).Where(solver.IsSelected).Sum(i => sizes[i]));
            }
            SubsetSolverBase apart = SubsetSolverFactory.CreateSolver(Vector(6, 4, 3, 5), 10);
            apart.Conflicts = new ConflictGraph(); // 6 + 4 would fill 10, but they exclude each other
            apart.Conflicts.Reset(4);
            apart.Conflicts.AddEdge(0, 1, false);
            apart.Solve();
            Assert.Equal(9, apart.GetBestSum());
            Assert.False(apart.IsSelected(0) && apart.IsSelected(1));
        }

        [Fact]
        public void KnapsackFindsTheBestValue()
        {
            Random random = new Random(5);
            for (int round = 0; round < 40; round++)
            {
                int count = random.Next(1, 25);
                int[] weights = Enumerable.Range(0, count).Select(_ => random.Next(1, 50)).ToArray();
                int[] values = Enumerable.Range(0, count).Select(_ => random.Next(1, 80)).ToArray();
                int capacity = random.Next(1, weights.Sum() + 1);
                int[] best = new int[capacity + 1];
                for (int i = 0; i < count; i++)
                {
                    for (int c = capacity; c >= weights[i]; c--)
                    {
                        best[c] = Math.Max(best[c], best[c - weights[i]] + values[i]);
                    }
                }
                AdaptiveSolver solver = new AdaptiveSolver();
                solver.SetWeights(Vector(weights));
                solver.SetValues(Vector(values));
                solver.SetCapacity(capacity);
                solver.Solve();
                int[] chosen = Enumerable.Range(0, count).Where(solver.IsSelected).ToArray();
                Assert.Equal(best[capacity], chosen.Sum(i => values[i]));
                Assert.Equal(solver.GetBestValue(), chosen.Sum(i => weights[i])); // the length the strip fills
            }
        }

        [Fact]
        public void ArrangementPacksIntoTheStockLengthsThereAre()
        {
            KeyedGroupSet groups = new KeyedGroupSet();
            groups.AddKeyWeight(100, 2);
            groups.AddKeyWeight(70, 1);
            int[] values = { 59, 41, 33, 36, 16, 24, 40 }; // 249: 59+41, 40+36+24, 33+16
            values.ToList().ForEach(groups.AppendItem);
            groups.CapturePendingOrder();
            new ArrangementSolver { groupSet = groups }.Solve();
            groups.ApplyPendingOrder();
            int[] loads = new int[groups.GetGroupCount()];
            for (int i = 0; i < values.Length; i++)
            {
                loads[groups.GetAssignment(i)] += values[i];
            }
            Assert.All(loads.Select((load, g) => load <= groups.GetGroupLimits().Get(g)), Assert.True);
            Assert.Equal(new[] { 70, 100, 100 }, groups.GetGroupLimits().Values.Take(loads.Length).OrderBy(l => l));
        }

        private static CapacitatedGroupSet Groups(int[] values, int capacity)
        {
            CapacitatedGroupSet groups = new CapacitatedGroupSet(capacity);
            values.ToList().ForEach(groups.AppendItem);
            groups.CapturePendingOrder();
            return groups;
        }

        // the bins BinPacker uses, after checking none is overfilled
        private static int Pack(int[] values, int capacity)
        {
            CapacitatedGroupSet groups = Groups(values, capacity);
            new BinPacker { groupSet = groups }.Solve();
            groups.ApplyPendingOrder();
            int[] loads = new int[groups.GetGroupCount()];
            for (int i = 0; i < values.Length; i++)
            {
                loads[groups.GetAssignment(i)] += values[i];
            }
            Assert.All(loads, load => Assert.InRange(load, 1, capacity));
            return loads.Length;
        }

        // IntervalCostSolver, BoundCalculator and BoundChecker
        private static int[] Bounds(int[] values, int capacity)
        {
            IntervalCostSolver interval = new IntervalCostSolver { groupSet = Groups(values, capacity) };
            interval.Run();
            BoundCalculator calculator = new BoundCalculator { groupSet = Groups(values, capacity) };
            calculator.Run();
            CapacitatedGroupSet groups = Groups(values, capacity);
            BoundChecker checker = new BoundChecker { groupSet = groups, pairSolver = new PairMatchSolver { groupSet = groups }, intervalSolver = new IntervalCostSolver { groupSet = groups } };
            checker.Run();
            return new[] { interval.Result(), calculator.GetLowerBound(), checker.GetLowerBound() };
        }

        private static int FewestBins(int[] values, int capacity, int[] loads, int item, int used, int best)
        {
            if (item == values.Length || used >= best)
            {
                return Math.Min(used, best);
            }
            for (int bin = 0; bin <= used && bin < values.Length; bin++)
            {
                if (loads[bin] + values[item] <= capacity)
                {
                    loads[bin] += values[item];
                    best = FewestBins(values, capacity, loads, item + 1, bin == used ? used + 1 : used, best);
                    loads[bin] -= values[item];
                }
            }
            return best;
        }
    }
}
