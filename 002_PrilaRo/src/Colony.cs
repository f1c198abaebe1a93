/*
 * Keeps a list of candidate plans, each identified by its depth, and merges, trims, reorders,
 * totals and chooses among them. AddOrUpdate, MergeFrom and Clone add entries by depth: when a
 * plan of the same depth already exists, the incoming chain list is merged into it instead of a
 * second plan being appended. Optimize first accumulates every plan into the engine's result
 * totals. It then scores each chain of one plan against the other plans' frequency tables, clears
 * the chains that score below zero, and rebuilds that plan's segments. SelectBetter compares two
 * whole colonies by capacity, size and weighted score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Reflection.DefaultMember("Item"), System.Runtime.InteropServices.ComVisible(false)]
public sealed class Colony
{
	public List<CandidatePlan> Items = new List<CandidatePlan>();

	public Colony()
	{
	}

	/// <summary>
	/// Each plan is cloned, so the new list shares no CandidatePlan objects with source; Clone()
	/// takes a different path, re-merging through MergeFrom.
	/// </summary>
	public Colony(Colony source)
	{
		for (int i = 0; i < source.Items.Count; i++)
		{
			this.Items.Add(source.Items[i].Clone());
		}
	}

	/// <summary>
	/// Finds the first plan with this depth and merges the incoming chains into it, ignoring order
	/// and weight, so the first plan added for a depth keeps its own order and weight. A new plan
	/// is created only when no plan has this depth.
	/// </summary>
	public void AddOrUpdate(int order, int depth, ChainList chains, bool merge, double weight)
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			CandidatePlan plan = this.Items[i];
			if (plan.depth == depth)
			{
				plan.chains.Merge(chains, merge);
				return;
			}
		}
		this.Items.Add(new CandidatePlan(order, depth, chains, weight));
	}

	public void MergeFrom(Colony source, bool copy)
	{
		for (int i = 0; i < source.Items.Count; i++)
		{
			this.MergeEntry(source.GetAt(i), copy);
		}
	}

	/// <summary>
	/// With copy true the chains are cloned before merging, so this colony never holds the source's
	/// ChainList. With copy false the same ChainList object can end up inside a new plan here. Null
	/// plans are skipped.
	/// </summary>
	public void MergeEntry(CandidatePlan plan, bool copy)
	{
		if (plan != null)
		{
			this.AddOrUpdate(plan.order, plan.depth, copy ? plan.chains.Clone() : plan.chains, copy, plan.weight);
		}
	}

	/// <summary>
	/// Truncates the chain list of the first plan at this depth to its count minus amount, and
	/// removes the plan once no chains are left. A depth with no plan is ignored.
	/// </summary>
	public void Release(int depth, int amount)
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			CandidatePlan plan = this.Items[i];
			if (plan.depth == depth)
			{
				plan.chains.TruncateTo(plan.chains.GetCount() - amount);
				if (plan.chains.GetCount() == 0)
				{
					// Removing inside the loop is harmless because the method returns right after.
					this.Items.RemoveAt(i);
				}
				return;
			}
		}
	}

	public void AdvanceAll()
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			this.Items[i].chains.SortByUtilization();
		}
	}

	/// <summary>
	/// Slot i receives the plan that was at position order[i]. A snapshot array is taken first so
	/// that overwriting Items does not lose plans that still have to be read. Example: order
	/// [2,0,1] over [A,B,C] gives [C,A,B].
	/// </summary>
	public void Reorder(IntVector order)
	{
		CandidatePlan[] array = new CandidatePlan[this.Items.Count];
		for (int i = 0; i < this.Items.Count; i++)
		{
			array[i] = this.Items[i];
		}
		for (int i = 0; i < this.Items.Count; i++)
		{
			int index = order.Get(i);
			this.Items[i] = array[index];
		}
	}

	/// <summary>
	/// Ranks each plan by EstimateDefault, sorts an identity index vector by those ranks, and
	/// applies the resulting permutation through Reorder.
	/// </summary>
	public void ReorderByRank()
	{
		DoubleArray ranks = new DoubleArray();
		ranks.SetCount(this.Items.Count);
		for (int i = 0; i < this.Items.Count; i++)
		{
			ranks.SetValue(i, (double)this.Items[i].EstimateDefault());
		}
		IntVector order = new IntVector();
		order.SetIdentity(this.Items.Count);
		ranks.SortByIndexesRange(order, false);
		this.Reorder(order);
	}

	public Colony Clone()
	{
		Colony colony = new Colony();
		colony.MergeFrom(this, true);
		return colony;
	}

	public double SumValues()
	{
		double num = 0.0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			num += this.Items[i].TotalSampleWeight();
		}
		return num;
	}

	public double SumWeights()
	{
		double num = 0.0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			num += this.Items[i].TotalWeight();
		}
		return num;
	}

	/// <summary>
	/// Returns 0 both when no plan has this depth and when that plan's chain list is empty.
	/// </summary>
	public int GetCountById(int depth)
	{
		CandidatePlan plan = this.FindById(depth);
		if (plan != null)
		{
			return plan.chains.GetCount();
		}
		return 0;
	}

	public CandidatePlan FindById(int depth)
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			CandidatePlan plan = this.Items[i];
			if (plan.depth == depth)
			{
				return plan;
			}
		}
		return null;
	}

	/// <summary>
	/// This sum of CountParts over all plans is the capacity that IsUsable and SelectBetter test
	/// against minimum.
	/// </summary>
	public int TotalCapacity()
	{
		int num = 0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			num += this.Items[i].chains.CountParts();
		}
		return num;
	}

	public int TotalCount()
	{
		int num = 0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			num += this.Items[i].chains.GetCount();
		}
		return num;
	}

	/// <summary>
	/// sampleCount holds the number of segments last built by RebuildSegments.
	/// </summary>
	public int TotalSize()
	{
		int num = 0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			num += this.Items[i].chains.sampleCount;
		}
		return num;
	}

	private void AccumulatePlans(NetworkTotals totals)
	{
		for (int i = 0; i < this.Items.Count; i++)
		{
			this.Items[i].AccumulateAll(totals);
		}
	}

	/// <summary>
	/// Adds this node's frequency value, looked up by its backward and forward costs from totals,
	/// to the sums of its right and left subtrees. A negative lookup means the key is absent: found
	/// is cleared and -1 is returned. FindMinimumEstimate discards the whole sum once found is
	/// false, so the arithmetic after a miss has no effect.
	/// </summary>
	private double SumNodeEstimate(CandidatePlan plan, LayoutNode node, NetworkTotals totals, ref bool found)
	{
		if (node == null || node.IsEmpty())
		{
			return 0.0;
		}
		long key = FrequencyTable.MakeKey(totals.NodeCostBackward(node), totals.NodeCostForward(node));
		double num = plan.frequencies.Get(key);
		if (num < 0.0)
		{
			found = false;
			return -1.0;
		}
		return num + (this.SumNodeEstimate(plan, node.GetRight(), totals, ref found) + this.SumNodeEstimate(plan, node.GetLeft(), totals, ref found));
	}

	/// <summary>
	/// Walks the chain's root tree, then its nested chain, then the next chain, summing every node
	/// estimate against one plan.
	/// </summary>
	private double SumChainEstimate(CandidatePlan plan, NodeChain chain, NetworkTotals totals, ref bool found)
	{
		if (chain == null)
		{
			return 0.0;
		}
		return this.SumNodeEstimate(plan, chain.Root, totals, ref found) + this.SumChainEstimate(plan, chain.Nested, totals, ref found) + this.SumChainEstimate(plan, chain.Next, totals, ref found);
	}

	/// <summary>
	/// Returns the smallest chain estimate among plans of a different depth whose tables hold every
	/// key the chain needs. It returns -1 when no plan qualifies and 0 for a null chain. Example:
	/// estimates 5 (found), 3 (missing) and 7 (found) give 5.
	/// </summary>
	private double FindMinimumEstimate(int depth, NodeChain chain, NetworkTotals totals)
	{
		if (chain == null)
		{
			return 0.0;
		}
		double num = -1.0;
		for (int i = 0; i < this.Items.Count; i++)
		{
			if (this.Items[i].depth != depth)
			{
				bool found = true;
				double num2 = this.SumChainEstimate(this.Items[i], chain, totals, ref found);
				if (found)
				{
					if (num < 0.0)
					{
						num = num2;
					}
					else
					{
						num = Math.Min(num, num2);
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Builds segments for the plan's chains, using the engine's rectangles, into a fresh list;
	/// only the list's length is kept, as the plan's sampleCount.
	/// </summary>
	private void RebuildSegments(PlacementController controller, CandidatePlan plan)
	{
		SegmentBuilder builder = new SegmentBuilder();
		List<IndexRange> list = new List<IndexRange>();
		builder.SetOwner(controller);
		builder.Chains = plan.chains;
		builder.Rectangles = controller.GetEngine().rectangles;
		builder.SetSegments(list);
		builder.Build(plan.order);
		plan.chains.sampleCount = list.Count;
	}

	/// <summary>
	/// Totals are accumulated from all plans before any estimate is computed, because the estimate
	/// lookups read their keys from the same totals object.
	/// </summary>
	public void Optimize(CandidatePlan plan, PlacementController controller)
	{
		this.AccumulatePlans(controller.GetEngine().GetResult());
		DoubleArray estimates = new DoubleArray();
		estimates.SetCount(plan.chains.GetCount());
		for (int i = 0; i < plan.chains.GetCount(); i++)
		{
			estimates.SetValue(i, this.FindMinimumEstimate(plan.depth, plan.chains.Get(i), controller.GetEngine().GetResult()));
			// Only chains with a found estimate go further. The complement weight of chain i is
			// subtracted, and a negative remainder nulls that chain's head before Compact runs.
			// Example: an estimate of 4.0 and a complement of 5.5 give -1.5, so that head is
			// cleared; a chain whose estimate is -1 keeps its head.
			if (estimates.GetValue(i) >= 0.0)
			{
				DoubleArray target = estimates;
				DoubleArray source = target;
				int index;
				int targetIndex = (index = i);
				double current = source.GetValue(index);
				target.SetValue(targetIndex, (current - plan.ComplementWeight(i)));
				if (estimates.GetValue(i) < 0.0)
				{
					plan.chains.SetHead(i, null);
				}
			}
		}
		plan.chains.Compact();
		this.RebuildSegments(controller, plan);
	}

	/// <summary>
	/// With useLast false the score is the total sample weight divided by the total weight. With
	/// useLast true it is the sum of the last utilization value of each plan's chain list.
	/// </summary>
	private static double Score(Colony colony, bool useLast)
	{
		double num = 0.0;
		if (!useLast)
		{
			return colony.SumValues() / colony.SumWeights();
		}
		foreach (CandidatePlan current in colony.Items)
		{
			ChainList chains = current.chains;
			num += chains.GetUtilization().GetValue(chains.GetCount() - 1);
		}
		return num;
	}

	/// <summary>
	/// A colony is usable when it exists and has non-zero capacity, and also, when checkMinimum is
	/// set, when its capacity reaches minimum.
	/// </summary>
	private static bool IsUsable(Colony colony, int minimum, bool checkMinimum)
	{
		return colony != null && colony.TotalCapacity() != 0 && (!checkMinimum || colony.TotalCapacity() >= minimum);
	}

	/// <summary>
	/// An unusable side loses. With checkMinimum off, the larger capacity wins. With it on and
	/// preferSmaller set, the smaller TotalSize wins; otherwise the lower ratio score wins, and the
	/// last-utilization scores decide when the ratios are almost equal. All remaining ties go to
	/// second.
	/// </summary>
	public static Colony SelectBetter(Colony first, Colony second, int minimum, bool checkMinimum, bool preferSmaller) {
		if (first == null && second == null)
		{
			return null;
		}
		if (!Colony.IsUsable(first, minimum, checkMinimum))
		{
			if (!Colony.IsUsable(second, minimum, checkMinimum))
			{
				return null;
			}
			return second;
		}
		else
		{
			if (!Colony.IsUsable(second, minimum, checkMinimum))
			{
				if (!Colony.IsUsable(first, minimum, checkMinimum))
				{
					return null;
				}
				return first;
			}
			else
			{
				if (checkMinimum)
				{
					if (first.TotalCapacity() < minimum && second.TotalCapacity() < minimum)
					{
						return null;
					}
					if (first.TotalCapacity() < minimum)
					{
						return second;
					}
					if (second.TotalCapacity() < minimum)
					{
						return first;
					}
					if (preferSmaller)
					{
						if (first.TotalSize() < second.TotalSize())
						{
							return first;
						}
						if (first.TotalSize() > second.TotalSize())
						{
							return second;
						}
					}
					double num = Colony.Score(first, false);
					double num2 = Colony.Score(second, false);
					if (MathUtil.AlmostEquals(num, num2))
					{
						num = Colony.Score(first, true);
						num2 = Colony.Score(second, true);
					}
					if (num < num2)
					{
						return first;
					}
					return second;
				}
				else
				{
					if (first.TotalCapacity() > second.TotalCapacity())
					{
						return first;
					}
					return second;
				}
			}
		}
	}

	/// <summary>
	/// Starts from null and folds CandidatePlan.SelectBetter over the plans in list order.
	/// </summary>
	public CandidatePlan FindBest(int minimum, bool checkMinimum, bool preferSmaller)
	{
		CandidatePlan best = null;
		foreach (CandidatePlan current in this.Items)
		{
			best = CandidatePlan.SelectBetter(best, current, minimum, checkMinimum, preferSmaller);
		}
		return best;
	}

	public void Clear()
	{
		this.Items.Clear();
	}

	public CandidatePlan GetAt(int index)
	{
		return this.Items[index];
	}
}
