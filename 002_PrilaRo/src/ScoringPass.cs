/*
 * Groups items into sized groups by a greedy loop, run once for each of six scoring rules. Each
 * stage builds one candidate per key whose count exceeds its total, asks a subset solver which
 * open items best fill that size, scores each candidate, and turns the highest-scoring one into a
 * new group. This repeats until no items remain unassigned, the group count reaches the active
 * count, or no candidate finds any fit. All stages share the same group set, and each stage clears
 * it when it starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed partial class ScoringPass : ScoringStageBase
{
	/// <summary>
	/// One stage per scoring mode, all over the same groupSet; any earlier stages are dropped
	/// first.
	/// </summary>
	protected override void CreateStages()
	{
		base.stages.Clear();
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.FillRatio));
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.FillRatioAndCost));
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.LogAverage));
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.LogAverageAndCost));
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.FillRatioAndLogAverage));
		base.stages.Add(new ScoringPass.ScoringStage(this.groupSet, ScoringPass.ScoringMode.Combined));
	}

	private sealed class ScoringStage : Stage
	{
		private ScoringPass.ScoringMode mode;

		private List<ScoringPass.ScoringStage.Candidate> candidates = new List<ScoringPass.ScoringStage.Candidate>();

		private IntVector chosenItems = new IntVector();

		private IntervalCostSolver costSolver = new IntervalCostSolver();

		public ScoringStage(KeyedGroupSet keyedGroupSet, ScoringPass.ScoringMode scoringMode) : base(keyedGroupSet)
		{
			this.mode = scoringMode;
		}

		/// <summary>
		/// Walks keys from the largest down, so candidates are stored in descending key order; the
		/// second value returned with each key is used as its ordinal into the count and total
		/// tables.
		/// </summary>
		private void BuildCandidates()
		{
			this.candidates.Clear();
			int num2;
			int num = base.GetGroupSet().GetKeyIndex().GetMax(out num2);
			while (!SortedMultiSet<int>.IsSentinelInt(num))
			{
				if (base.GetGroupSet().GetKeyCounts().Get(num2) > base.GetGroupSet().GetKeyTotals().Get(num2))
				{
					ScoringPass.ScoringStage.Candidate item = new ScoringPass.ScoringStage.Candidate(num, num2)
					{
						lowerBound = base.GetGroupSet().GetMinimumGap(),
						upperBound = base.GetGroupSet().GetUserValue()
					};
					this.candidates.Add(item);
				}
				// Asks for the next key below the current one; the sentinel ends the walk.
				num = base.GetGroupSet().GetKeyIndex().GetFloorWithCount(num - 1, out num2);
			}
		}

		//===================================
		/// <summary>
		/// 得到平均估计值
		/// </summary>
		//===================================
		private double GetLogAverage(ScoringPass.ScoringStage.Candidate candidate)
		{
			double num = 0.0;
			double num2 = 0.0;
			for (int i = 0; i < candidate.sizes.GetCount(); i++)
			{
				if (candidate.selection.Get(i))
				{
					num2 += candidate.sizes.Get(i);
					num += 1.0;
				}
			}
			// Natural log of the mean size of the selected items, e.g. selected sizes 40 and 60
			// give ln(50), about 3.91.
			return Math.Log(num2 / num);
		}

		//===================================
		/// <summary>
		/// 得到估计值
		/// </summary>
		//===================================
		private void ComputeScore(ScoringPass.ScoringStage.Candidate candidate, ScoringPass.ScoringMode scoringMode)
		{
			candidate.score = 0.0;
			if (candidate.GetResultCount() != 0)
			{
				// Fill ratio of the candidate, e.g. a best sum of 90 for a size of 100 gives 0.9.
				double num = (double)candidate.GetResultCount() / (double)candidate.GetSize();
				ScoringPass.ScoringMode scoring = scoringMode;
				switch (scoring)
				{
				case ScoringPass.ScoringMode.FillRatio:
					candidate.score = num;
					break;
				case ScoringPass.ScoringMode.FillRatioAndCost:
					// The cost term is inverted, so a lower cost raises the score.
					candidate.score = num + 1.0 / candidate.ComputeCost(this.costSolver);
					break;
				case ScoringPass.ScoringMode.LogAverage:
					candidate.score = this.GetLogAverage(candidate);
					break;
				case ScoringPass.ScoringMode.LogAverageAndCost:
					candidate.score = this.GetLogAverage(candidate) + 1.0 / candidate.ComputeCost(this.costSolver);
					break;
				case ScoringPass.ScoringMode.FillRatioAndLogAverage:
					candidate.score = num + this.GetLogAverage(candidate);
					break;
				case ScoringPass.ScoringMode.Combined:
					candidate.score = num + this.GetLogAverage(candidate) + 1.0 / candidate.ComputeCost(this.costSolver);
					break;
				}
			}
		}

		private bool EvaluateCandidates(ScoringPass.ScoringMode scoringMode)
		{
			bool result = false;
			for (int i = 0; i < this.candidates.Count; i++)
			{
				ScoringPass.ScoringStage.Candidate candidate = this.candidates[i];
				// Candidates whose demand is already met get empty vectors, so Evaluate returns
				// false and their score is reset to zero.
				if (base.GetGroupSet().GetKeyCounts().Get(candidate.GetOrdinal()) > base.GetGroupSet().GetKeyTotals().Get(candidate.GetOrdinal()))
				{
					base.GetGroupSet().CollectOpenItems(candidate.sizes, candidate.items, candidate.GetSize());
				}
				else
				{
					candidate.sizes.SetCount(0);
					candidate.items.SetCount(0);
				}
				// True here means the solver found a positive sum, and only then is the candidate
				// scored for this round.
				if (candidate.Evaluate())
				{
					result = true;
					this.ComputeScore(candidate, scoringMode);
				}
			}
			return result;
		}

		private void CollectSelectedItems(ScoringPass.ScoringStage.Candidate candidate, IntVector target)
		{
			target.SetCount(0);
			for (int i = 0; i < candidate.items.GetCount(); i++)
			{
				if (candidate.selection.Get(i))
				{
					target.Add(candidate.items.Get(i));
				}
			}
		}

		private void AssignBestCandidate()
		{
			ScoringPass.ScoringStage.Candidate best = null;
			double num = 0.0;
			for (int i = 0; i < this.candidates.Count; i++)
			{
				ScoringPass.ScoringStage.Candidate candidate = this.candidates[i];
				// The comparison is strict, so on a tie the earlier candidate, which has the
				// larger key, wins; scores of zero or less never win.
				if (candidate.score > 0.0 && candidate.score > num)
				{
					best = candidate;
					num = candidate.score;
				}
			}
			if (best != null)
			{
				this.CollectSelectedItems(best, this.chosenItems);
				// Creates a group of the best candidate's size and moves only its selected items
				// into it.
				base.GetGroupSet().AssignAllToGroup(this.chosenItems, base.GetGroupSet().AddGroupOfSize(best.GetSize()));
			}
		}

		//===================================
		/// <summary>
		/// 重写算法启动过程
		/// </summary>
		//===================================
		protected override void Execute()
		{
			base.GetGroupSet().Clear();
			this.BuildCandidates();
			// Every pass reevaluates all candidates against the current open items, so each
			// assignment changes the inputs of the next pass.
			while (base.GetGroupSet().GetUnassignedCount() > 0 && base.GetGroupSet().GetGroupCount() < base.GetGroupSet().GetActiveCount() && this.EvaluateCandidates(this.mode))
			{
				this.AssignBestCandidate();
			}
			if (base.GetGroupSet().ShouldRestore())
			{
				base.GetGroupSet().SaveState();
			}
		}

		private sealed class Candidate
		{
			private int size;

			private int ordinal;

			private int resultCount;

			public BitArray selection;

			public int lowerBound;

			public int upperBound;

			public double score;

			public IntVector sizes = new IntVector();

			public IntVector items = new IntVector();

			public Candidate(int candidateSize, int candidateOrdinal)
			{
				this.size = candidateSize;
				this.ordinal = candidateOrdinal;
			}

			public double ComputeCost(IntervalCostSolver solver)
			{
				// Uses all collected sizes, not just the selected ones, with the candidate size as
				// capacity; the solver result is scaled by that size.
				CapacitatedGroupSet groups = new CapacitatedGroupSet(this.size);
				for (int i = 0; i < this.sizes.GetCount(); i++)
				{
					groups.AppendItem(this.sizes.Get(i));
				}
				solver.groupSet = groups;
				solver.Run();
				return solver.Result() * (double)this.size;
			}

			public bool Evaluate()
			{
				this.score = 0.0;
				this.resultCount = 0;
				if (this.sizes.GetCount() > 0)
				{
					// The selection bits line up with sizes and items by index, which
					// CollectSelectedItems and GetLogAverage rely on.
					SubsetSolverBase solver = SubsetSolverFactory.CreateSolver(this.sizes, this.size);
					solver.MinSpacing = this.lowerBound;
					solver.MaxWidth = this.upperBound;
					solver.Solve();
					this.selection = new BitArray(solver.GetSelection());
					this.resultCount = solver.GetBestSum();
				}
				else
				{
					this.selection = null;
				}
				// The score is zeroed above, so a candidate with no fit cannot keep a score from
				// an earlier round.
				return this.resultCount > 0;
			}

			public int GetOrdinal()
			{
				return this.ordinal;
			}

			public int GetSize()
			{
				return this.size;
			}

			public int GetResultCount()
			{
				return this.resultCount;
			}
		}
	}
}
