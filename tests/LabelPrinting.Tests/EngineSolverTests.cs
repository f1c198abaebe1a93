using System;
using System.Linq;
using PrilaRo;
using Xunit;

namespace LabelPrinting.Tests
{
    // The engine's 1D layer: bin packing (BinPacker with its bounds), subset-sum (SolverFactory2) and the knapsack
    // (AdaptiveSolver), each checked against an exact answer worked out here.
    public class EngineSolverTests
    {
        [Fact]
        public void BinPackerFindsTheOptimumTheHeuristicsMiss()
        {
            // 3 bins of 41 hold these 120; the five heuristic passes of StageRunner need 4
            int[] values = { 15, 20, 11, 20, 22, 10, 14, 8 };
            CapacitatedGroupSet heuristic = Groups(values, 41);
            StageRunner runner = new StageRunner();
            runner.groupSet = heuristic;
            runner.Solve();
            Assert.Equal(4, heuristic.GetGroupCount());

            CapacitatedGroupSet groups = Groups(values, 41);
            BinPacker packer = new BinPacker();
            packer.groupSet = groups;
            packer.Solve();
            groups.ApplyPendingOrder();
            Assert.Equal(3, groups.GetGroupCount());
            int[] loads = new int[3];
            for (int i = 0; i < values.Length; i++)
            {
                loads[groups.GetAssignment(i)] += values[i];
            }
            Assert.All(loads, load => Assert.True(load <= 41));
        }

        [Fact]
        public void LowerBoundsNeverExceedTheOptimumThePackerFinds()
        {
            Random random = new Random(7);
            for (int round = 0; round < 150; round++)
            {
                int capacity = random.Next(10, 60);
                int[] values = Enumerable.Range(0, random.Next(3, 10)).Select(_ => random.Next(1, capacity + 1)).ToArray();
                int optimum = FewestBins(values.OrderByDescending(v => v).ToArray(), capacity);
                Assert.True(Bounds(values, capacity).All(b => b <= optimum), string.Join(",", values) + " in " + capacity);
                CapacitatedGroupSet groups = Groups(values, capacity);
                new BinPacker { groupSet = groups }.Solve();
                Assert.Equal(optimum, groups.GetGroupCount());
            }
            // 9 and 7 each take the 3 in bins of 12; with 7, 7, 5, 5, 5 one 5 is left over: 3 bins
            Assert.Equal(2, Bounds(new[] { 9, 7, 3 }, 12)[0]);
            Assert.Equal(new[] { 3, 3, 3 }, Bounds(new[] { 7, 7, 5, 5, 5 }, 12));
        }

        [Fact]
        public void SubsetSumIsExactOnSmallSets()
        {
            Random random = new Random(3);
            foreach (int count in new[] { 8, 20 }) // both ways of MeetInMiddleSolver: all subsets, and two halves
            {
                for (int round = 0; round < 20; round++)
                {
                    int[] sizes = Enumerable.Range(0, count).Select(_ => random.Next(1, 100)).ToArray();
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
                    int best = Array.LastIndexOf(reachable, true);
                    SubsetSolverBase solver = SolverFactory2.CreateSolver(Vector(sizes), target);
                    solver.Solve();
                    Assert.Equal(best, solver.GetBestSum());
                    Assert.Equal(best, Enumerable.Range(0, count).Where(solver.IsSelected).Sum(i => sizes[i]));
                }
            }
        }

        [Fact]
        public void SubsetSumKeepsConflictingItemsApart()
        {
            // 6 + 4 would fill 10, but they exclude each other (one part in both orientations)
            SubsetSolverBase solver = SolverFactory2.CreateSolver(Vector(6, 4, 3, 5), 10);
            solver.Conflicts = new ConflictGraph();
            solver.Conflicts.Reset(4);
            solver.Conflicts.AddEdge(0, 1, false);
            solver.Solve();
            Assert.False(solver.IsSelected(0) && solver.IsSelected(1));
            Assert.Equal(9, solver.GetBestSum());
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
                Assert.True(solver.GetBestValue() <= capacity);
            }
        }

        [Fact]
        public void ArrangementPacksIntoTheStockLengthsThereAre()
        {
            KeyedGroupSet groups = new KeyedGroupSet();
            groups.AddKeyWeight(100, 2);
            groups.AddKeyWeight(70, 1);
            int[] values = { 59, 41, 33, 36, 16, 24, 40 }; // 249: two 100s and the 70 (59+41, 40+36+24, 33+16)
            foreach (int value in values)
            {
                groups.AppendItem(value);
            }
            groups.CapturePendingOrder();
            ArrangementSolver solver = new ArrangementSolver();
            solver.groupSet = groups;
            solver.Solve();
            groups.ApplyPendingOrder();
            Assert.Equal(0, groups.GetUnassignedCount());
            int[] loads = new int[groups.GetGroupCount()];
            for (int i = 0; i < values.Length; i++)
            {
                loads[groups.GetAssignment(i)] += values[i];
            }
            int[] limits = Enumerable.Range(0, loads.Length).Select(g => groups.GetGroupLimits().Get(g)).ToArray();
            Assert.All(Enumerable.Range(0, loads.Length), g => Assert.True(loads[g] <= limits[g]));
            Assert.Equal(new[] { 70, 100, 100 }, limits.OrderBy(l => l).ToArray());
        }

        private static CapacitatedGroupSet Groups(int[] values, int capacity)
        {
            CapacitatedGroupSet groups = new CapacitatedGroupSet(capacity);
            foreach (int value in values)
            {
                groups.AppendItem(value);
            }
            groups.CapturePendingOrder();
            return groups;
        }

        // IntervalCostSolver, BoundCalculator and BoundChecker on the items
        private static int[] Bounds(int[] values, int capacity)
        {
            CapacitatedGroupSet first = Groups(values, capacity);
            IntervalCostSolver interval = new IntervalCostSolver { groupSet = first };
            interval.Run();
            BoundCalculator calculator = new BoundCalculator { groupSet = Groups(values, capacity) };
            calculator.Run();
            CapacitatedGroupSet last = Groups(values, capacity);
            BoundChecker checker = new BoundChecker { groupSet = last };
            checker.pairSolver = new PairMatchSolver { groupSet = last };
            checker.intervalSolver = new IntervalCostSolver { groupSet = last };
            checker.Run();
            return new[] { interval.Result(), calculator.GetLowerBound(), checker.GetLowerBound() };
        }

        private static int FewestBins(int[] values, int capacity)
        {
            int[] loads = new int[values.Length];
            int best = values.Length;
            Action<int, int> place = null;
            place = (item, used) =>
            {
                if (used >= best)
                {
                    return;
                }
                if (item == values.Length)
                {
                    best = used;
                    return;
                }
                for (int bin = 0; bin <= used && bin < values.Length; bin++)
                {
                    if (loads[bin] + values[item] <= capacity)
                    {
                        loads[bin] += values[item];
                        place(item + 1, bin == used ? used + 1 : used);
                        loads[bin] -= values[item];
                    }
                }
            };
            place(0, 0);
            return best;
        }

        private static IntVector Vector(params int[] values)
        {
            IntVector vector = new IntVector();
            foreach (int value in values)
            {
                vector.Add(value);
            }
            return vector;
        }
    }
}
