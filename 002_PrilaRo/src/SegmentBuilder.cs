/*
 * Sorts a chain list and splits it into runs of chains that share one text key. Build forms each
 * chain's key from the owner engine's backward and forward node costs. It then sorts the chains by
 * utilization from highest to lowest, breaking near ties by key, and reorders the chain list and
 * keys to match. Finally it appends one IndexRange per run of equal keys to the list given by
 * SetSegments, so SetSegments and Chains must be set before Build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class SegmentBuilder : NetworkTotals
	{
		/// <summary>
		/// Empty nodes prefix both numbers with a minus sign, so "-3:-5;" differs from "3:5;". The
		/// right child is visited before the left, as in CandidatePlan.AccumulateNode.
		/// </summary>
		private void AppendNodeKey(System.Text.StringBuilder builder, LayoutNode node)
		{
			if (node.IsEmpty())
			{
				builder.Append(string.Format("-{0}:-{1};", this.GetOwner().GetEngine().GetResult().NodeCostBackward(node), this.GetOwner().GetEngine().GetResult().NodeCostForward(node)));
			}
			else
			{
				builder.Append(string.Format("{0}:{1};", this.GetOwner().GetEngine().GetResult().NodeCostBackward(node), this.GetOwner().GetEngine().GetResult().NodeCostForward(node)));
			}
			if (node.GetRight() != null)
			{
				this.AppendNodeKey(builder, node.GetRight());
			}
			if (node.GetLeft() != null)
			{
				this.AppendNodeKey(builder, node.GetLeft());
			}
		}

		/// <summary>
		/// Follows Next in a loop and recurses into Nested first, the same order
		/// CandidatePlan.AccumulateChain uses.
		/// </summary>
		private void AppendChainKey(System.Text.StringBuilder builder, NodeChain chain)
		{
			while (chain != null)
			{
				this.AppendNodeKey(builder, chain.Root);
				if (chain.Nested != null)
				{
					this.AppendChainKey(builder, chain.Nested);
				}
				chain = chain.Next;
			}
		}

		private void BuildKeys(ChainList chainList)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			this.keys = new string[chainList.GetCount()];
			for (int i = 0; i < chainList.GetCount(); i++)
			{
				stringBuilder.Length = 0;
				this.AppendChainKey(stringBuilder, chainList.Get(i));
				this.keys[i] = stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Arguments are positions in order and are mapped to chain indexes. Higher utilization
		/// sorts first, and nearly equal utilization falls back to the key in reverse string order.
		/// </summary>
		private int CompareChains(int first, int second)
		{
			first = this.order.Get(first);
			second = this.order.Get(second);
			double num = this.Chains.GetUtilization().GetValue(first);
			double num2 = this.Chains.GetUtilization().GetValue(second);
			string text = this.keys[first];
			string text2 = this.keys[second];
			if (MathUtil.AlmostEquals(num, num2))
			{
				return text2.CompareTo(text);
			}
			return Math.Sign(num2 - num);
		}

		private void SortChains()
		{
			this.order.SetCount(this.Chains.GetCount());
			for (int i = 0; i < this.order.GetCount(); i++)
			{
				this.order.Set(i, i);
			}
			this.order.SortWithComparer(new IntComparison(this.CompareChains));
			this.Chains.Reorder(this.order);
			// Keys are copied first, since writing keys[k] from keys[order[k]] in place would
			// overwrite entries still needed.
			string[] array = new string[this.order.GetCount()];
			for (int j = 0; j < this.order.GetCount(); j++)
			{
				array[j] = this.keys[j];
			}
			for (int k = 0; k < this.order.GetCount(); k++)
			{
				int num = this.order.Get(k);
				this.keys[k] = array[num];
			}
		}

		/// <summary>
		/// Records a range each time the key changes. Example: keys A, A, B with start 0 give
		/// ranges (0, 2) and (2, 1).
		/// </summary>
		private void CollectSegments()
		{
			string text = string.Empty;
			int num = -1;
			for (int i = 0; i < this.Chains.GetCount(); i++)
			{
				if (this.keys[i] != text)
				{
					text = this.keys[i];
					if (num != -1)
					{
						this.segments.Add(new IndexRange(this.startIndex + num, i - num));
					}
					num = i;
				}
			}
			this.segments.Add(new IndexRange(this.startIndex + num, this.Chains.GetCount() - num));
		}

		public void Build(int start)
		{
			this.startIndex = start;
			this.BuildKeys(this.Chains);
			this.SortChains();
			this.CollectSegments();
		}

		public List<IndexRange> GetSegments()
		{
			return this.segments;
		}

		public void SetSegments(List<IndexRange> value)
		{
			this.segments = value;
		}

		private string[] keys;

		private int startIndex;

		private List<IndexRange> segments;

		private IntVector order = new IntVector();
	}
}
