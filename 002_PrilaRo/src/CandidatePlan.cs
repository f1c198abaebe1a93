/*
 * Holds one candidate plan: a chain list, an order, a depth and a weight, and ranks two plans
 * against each other. The trimming methods cut the chain list either to a fraction of its length
 * or at the first chain whose utilization falls too far below the first chain's. The methods that
 * take a controller then run a SegmentBuilder, so the list's sampleCount holds the segment count
 * of the trimmed list. AccumulateAll walks every node of every chain into the frequency table.
 * SelectBetter uses part counts, segment counts and the weight ratio from Score.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class CandidatePlan
	{
		public CandidatePlan(int order, int depth, ChainList chains, double weight)
		{
			this.order = order;
			this.depth = depth;
			this.chains = chains;
			this.weight = weight;
		}

		public CandidatePlan Clone()
		{
			return new CandidatePlan(this.order, this.depth, this.chains.Clone(), this.weight);
		}

		/// <summary>
		/// The cutoff is the first chain's utilization times (1 - fraction), and the list is cut at
		/// the first chain below it. Example: utilizations 0.8, 0.7, 0.5 with fraction 0.25 give a
		/// cutoff of 0.6, so two chains stay. Segments are not rebuilt here, so sampleCount keeps
		/// its old value.
		/// </summary>
		public void TrimBelowThreshold(double fraction)
		{
			double num = this.chains.GetUtilization().GetValue(0) * (1.0 - fraction);
			for (int i = 0; i < this.chains.GetCount(); i++)
			{
				if (this.chains.GetUtilization().GetValue(i) < num)
				{
					this.chains.TruncateTo(i);
					return;
				}
			}
		}

		/// <summary>
		/// SegmentBuilder reorders chainList in place and fills the local list with one range per
		/// run of equal keys. Only the number of ranges is kept.
		/// </summary>
		private void RebuildSegments(PlacementController controller, ChainList chainList)
		{
			SegmentBuilder builder = new SegmentBuilder();
			List<IndexRange> list = new List<IndexRange>();
			builder.SetOwner(controller);
			builder.Chains = chainList;
			builder.Rectangles = controller.GetEngine().rectangles;
			builder.SetSegments(list);
			builder.Build(0);
			chainList.sampleCount = list.Count;
		}

		public void ShrinkToFraction(PlacementController controller, double fraction)
		{
			// The length is rounded down and kept at one or more. Example: with 7 chains, fraction
			// 0.3 keeps 2, and fraction 0.1 gives 0, which is raised to 1.
			int num = (int)Math.Floor((double)this.chains.GetCount() * fraction);
			if (num < 1)
			{
				num = 1;
			}
			this.chains.TruncateTo(num);
			this.RebuildSegments(controller, this.chains);
		}

		/// <summary>
		/// Uses the same cutoff as TrimBelowThreshold, but the scan starts at index 1, so the first
		/// chain always stays. Segments are rebuilt only when a cut happens.
		/// </summary>
		public void TrimFromSecond(PlacementController controller, double fraction)
		{
			double num = this.chains.GetUtilization().GetValue(0) * (1.0 - fraction);
			for (int i = 1; i < this.chains.GetCount(); i++)
			{
				if (this.chains.GetUtilization().GetValue(i) < num)
				{
					this.chains.TruncateTo(i);
					this.RebuildSegments(controller, this.chains);
					return;
				}
			}
		}

		/// <summary>
		/// The weight times the chain count, used as the numerator of Score.
		/// </summary>
		public double TotalSampleWeight()
		{
			return this.weight * (double)this.chains.GetCount();
		}

		public double WeightAt(int index)
		{
			return this.weight * this.chains.GetUtilization().GetValue(index);
		}

		/// <summary>
		/// Sums over the utilization count, which may differ from the chain count used by
		/// TotalSampleWeight.
		/// </summary>
		public double TotalWeight()
		{
			double num = 0.0;
			for (int i = 0; i < this.chains.GetUtilization().GetCount(); i++)
			{
				num += this.WeightAt(i);
			}
			return num;
		}

		/// <summary>
		/// Averages the first n utilization values, where n is floor(count * fraction) and at least
		/// 1. Example: with 5 values and fraction 0.618, n is 3. The divisor stays n even when
		/// fewer values exist.
		/// </summary>
		public double EstimateQuantile(double fraction)
		{
			double num = 0.0;
			int num2 = (int)Math.Floor((double)this.chains.GetUtilization().GetCount() * fraction);
			if (num2 < 1)
			{
				num2 = 1;
			}
			for (int j = 0; j < num2 && j < this.chains.GetUtilization().GetCount(); j++)
			{
				num += this.chains.GetUtilization().GetValue(j);
			}
			return num / (double)num2;
		}

		public double EstimateDefault()
		{
			return this.EstimateQuantile(0.618);
		}

		public double ComplementWeight(int index)
		{
			return this.weight * (1.0 - this.chains.GetUtilization().GetValue(index));
		}

		/// <summary>
		/// Visits nodes in pre-order, right subtree before left. An empty node ends the walk of its
		/// whole subtree. The key is formed from the node's backward and forward costs.
		/// </summary>
		private void AccumulateNode(LayoutNode node, double value, NetworkTotals totals)
		{
			if (node == null || node.IsEmpty())
			{
				return;
			}
			long num = FrequencyTable.MakeKey(totals.NodeCostBackward(node), totals.NodeCostForward(node));
			this.frequencies.Add(num, value);
			this.AccumulateNode(node.GetRight(), value, totals);
			this.AccumulateNode(node.GetLeft(), value, totals);
		}

		/// <summary>
		/// Follows Nested before Next, so nested chains are counted before the chains after them.
		/// </summary>
		private void AccumulateChain(NodeChain chain, double value, NetworkTotals totals)
		{
			if (chain == null)
			{
				return;
			}
			this.AccumulateNode(chain.Root, value, totals);
			this.AccumulateChain(chain.Nested, value, totals);
			this.AccumulateChain(chain.Next, value, totals);
		}

		/// <summary>
		/// The table is reset first, so only this call's values are averaged. Every node of chain i
		/// adds ComplementWeight(i), and repeated keys are averaged by FrequencyTable.
		/// </summary>
		public void AccumulateAll(NetworkTotals totals)
		{
			this.frequencies.Reset();
			for (int i = 0; i < this.chains.GetCount(); i++)
			{
				this.AccumulateChain(this.chains.Get(i), this.ComplementWeight(i), totals);
			}
		}

		/// <summary>
		/// With useLast, the score is the last chain's utilization. Otherwise it is
		/// TotalSampleWeight / TotalWeight, in which a nonzero weight cancels. Example:
		/// utilizations 0.5 and 0.5 give 2 / 1 = 2.
		/// </summary>
		private static double Score(CandidatePlan plan, bool useLast)
		{
			double result;
			if (useLast)
			{
				ChainList chainList = plan.chains;
				result = chainList.GetUtilization().GetValue(chainList.GetCount() - 1);
			}
			else
			{
				result = plan.TotalSampleWeight() / plan.TotalWeight();
			}
			return result;
		}

		/// <summary>
		/// The checks run in a fixed order: null or partless plans, then the minimum part count
		/// when checkMinimum is set, then fewer segments when preferFewerSegments is set, then the
		/// lower weight-ratio score. Nearly equal ratios fall back to the last utilization. A full
		/// tie returns second.
		/// </summary>
		public static CandidatePlan SelectBetter(CandidatePlan first, CandidatePlan second, int minimumCount, bool checkMinimum, bool preferFewerSegments)
		{
			if (first == null && second == null)
			{
				return null;
			}
			if (first == null || first.chains.CountParts() == 0)
			{
				return second;
			}
			if (second == null || second.chains.CountParts() == 0)
			{
				return first;
			}
			if (checkMinimum)
			{
				if (first.chains.CountParts() < minimumCount && second.chains.CountParts() < minimumCount)
				{
					return null;
				}
				if (first.chains.CountParts() < minimumCount)
				{
					return second;
				}
				if (second.chains.CountParts() < minimumCount)
				{
					return first;
				}
			}
			if (preferFewerSegments)
			{
				if (first.chains.sampleCount < second.chains.sampleCount)
				{
					return first;
				}
				if (first.chains.sampleCount > second.chains.sampleCount)
				{
					return second;
				}
			}
			double num = CandidatePlan.Score(first, false);
			double num2 = CandidatePlan.Score(second, false);
			if (MathUtil.AlmostEquals(num, num2))
			{
				num = CandidatePlan.Score(first, true);
				num2 = CandidatePlan.Score(second, true);
			}
			if (num < num2)
			{
				return first;
			}
			return second;
		}

		public int order;

		public int depth;

		public ChainList chains;

		public double weight;

		/// <summary>
		/// Filled by AccumulateAll and replaced in full on each call.
		/// </summary>
		public FrequencyTable frequencies = new FrequencyTable();
	}
}
