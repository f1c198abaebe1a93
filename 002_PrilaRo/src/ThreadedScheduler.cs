/*
 * Packs the items of problem by extracting, for each key size from the largest down, a subproblem
 * that its own BinPacker solves, running the packers on threads in batches of at most maxThreads.
 * The groups they produce become columns sorted by fill ratio and are copied back into problem.
 * Run repeats this while items stay unassigned and the group count is below GetActiveCount. On the
 * first pass, a worker that alone solves the whole problem can be saved, and RestoreState at the
 * end returns problem to the saved state.
 */
using System;
using System.Collections.Generic;
using System.Threading;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ThreadedScheduler : SolverBase
{
	private void StartTasks(int first, int last)
	{
		for (int i = first; i < last; i++)
		{
			this.tasks[i].StartThread();
		}
	}

	private void WaitForTasks(int first, int last)
	{
		// Busy-polls until every task in the range reports finished; each check of a started task
		// sleeps 1 ms.
		bool finished = false;
		while (!finished)
		{
			finished = true;
			for (int i = first; i < last; i++)
			{
				if (!this.tasks[i].IsFinished())
				{
					finished = false;
				}
			}
		}
	}

	private void CopySolution(CapacitatedGroupSet source)
	{
		// Adds one group per source group and then puts item j in the same group index, which
		// lines up only because callers clear problem first.
		for (int i = 0; i < source.GetGroupLoads().GetCount(); i++)
		{
			this.problem.AddGroupOfSize(source.GetStartKey());
		}
		for (int j = 0; j < source.GetAssignments().GetCount(); j++)
		{
			this.problem.AssignToGroup(j, source.GetAssignments().Get(j));
		}
	}

	private void TakeCompleteSolutions()
	{
		int itemCount = this.problem.GetUnassignedCount();
		for (int i = 0; i < this.tasks.Count; i++)
		{
			CapacitatedGroupSet groupSet = this.tasks[i].groupSet;
			// A worker's result counts only if it covers every item of problem, leaves none
			// unassigned and used no more groups than its workCount; Run clears problem right
			// after, so the result survives only through SaveState.
			if (groupSet.GetItemCount() == itemCount && groupSet.GetUnassignedCount() == 0 && this.tasks[i].workCount >= groupSet.GetGroupCount())
			{
				this.problem.Clear();
				this.CopySolution(groupSet);
				if (this.problem.ShouldRestore())
				{
					this.problem.SaveState();
				}
			}
		}
	}

	private void RunSubsets()
	{
		this.tasks.Clear();
		int index;
		int size = this.problem.GetKeyIndex().GetMax(out index);
		while (!SortedMultiSet<int>.IsSentinelInt(size))
		{
			// available is GetKeyCounts minus GetKeyTotals for this size; a size with nothing
			// available starts no task.
			int available = this.problem.GetKeyCounts().Get(index) - this.problem.GetKeyTotals().Get(index);
			if (available > 0)
			{
				ThreadedScheduler.WorkerTask task = new ThreadedScheduler.WorkerTask(this.problem.ExtractUpTo(size), available);
				if (task.groupSet.GetUnassignedCount() > 0)
				{
					this.tasks.Add(task);
				}
			}
			size = this.problem.GetKeyIndex().GetFloorWithCount(size - 1, out index);
		}
		int start = 0;
		while (start < this.tasks.Count)
		{
			// Example: 5 tasks with maxThreads 2 run as [0,2), [2,4) and [4,5), and each batch
			// finishes before the next one starts.
			int batch = Math.Min(this.tasks.Count - start, this.maxThreads);
			this.StartTasks(start, start + batch);
			this.WaitForTasks(start, start + batch);
			start += batch;
		}
	}

	private void CollectColumns(CapacitatedGroupSet groupSet)
	{
		// Shifts each task's group indices past the columns already collected so groups from
		// different tasks never share a column; negative assignments are skipped.
		int offset = this.columns.Count;
		for (int i = 0; i < groupSet.GetGroupLoads().GetCount(); i++)
		{
			this.columns.Add(new ThreadedScheduler.WeightedColumn(groupSet.GetGroupLimits().Get(i)));
		}
		for (int j = 0; j < groupSet.GetAssignments().GetCount(); j++)
		{
			if (groupSet.GetAssignments().Get(j) >= 0)
			{
				int index = offset + groupSet.GetAssignments().Get(j);
				ThreadedScheduler.WeightedColumn column = this.columns[index];
				column.AddMember(groupSet.GetItemValues().Get(j));
			}
		}
	}

	private int CompareByRatio(ThreadedScheduler.WeightedColumn left, ThreadedScheduler.WeightedColumn right)
	{
		// Sign of right minus left, so higher ratios sort first.
		return Math.Sign(right.GetRatio() - left.GetRatio());
	}

	private void BuildColumns()
	{
		this.columns.Clear();
		for (int i = 0; i < this.tasks.Count; i++)
		{
			this.CollectColumns(this.tasks[i].groupSet);
		}
		this.columns.Sort(new Comparison<ThreadedScheduler.WeightedColumn>(this.CompareByRatio));
	}

	private void ApplyColumns()
	{
		for (int i = 0; i < this.columns.Count; i++)
		{
			ThreadedScheduler.WeightedColumn column = this.columns[i];
			int group = this.problem.AddGroupForItem(column.GetSize());
			// A result of -1 from AddGroupForItem ends the whole pass.
			if (group == -1)
			{
				break;
			}
			for (int j = 0; j < column.members.GetCount(); j++)
			{
				int item = this.problem.FindFreeItemForValue(column.members.Get(j));
				if (item == -1)
				{
					// If no free item has a member's value, the group just added is removed and
					// the pass ends, leaving later columns unapplied.
					this.problem.RemoveLastGroups(1);
					return;
				}
				this.problem.AssignToGroup(item, group);
			}
		}
	}

	protected override void Run()
	{
		bool firstPass = false;
		while (this.problem.GetUnassignedCount() > 0 && this.problem.GetGroupCount() < this.problem.GetActiveCount())
		{
			this.RunSubsets();
			if (!firstPass)
			{
				this.TakeCompleteSolutions();
				firstPass = true;
				this.problem.Clear();
			}
			if (this.tasks.Count == 0)
			{
				break;
			}
			this.BuildColumns();
			this.ApplyColumns();
		}
		if (this.problem.ShouldRestore())
		{
			this.problem.SaveState();
		}
		this.problem.RestoreState();
	}

	private List<ThreadedScheduler.WeightedColumn> columns = new List<ThreadedScheduler.WeightedColumn>();

	private List<ThreadedScheduler.WorkerTask> tasks = new List<ThreadedScheduler.WorkerTask>();

	private sealed class WorkerTask
	{
		private Thread thread;

		public CapacitatedGroupSet groupSet;

		public int workCount;

		public BinPacker packer = new BinPacker();

		public WorkerTask(CapacitatedGroupSet groupSet, int workCount)
		{
			this.groupSet = groupSet;
			this.workCount = workCount;
		}

		private void RunPacker()
		{
			this.packer.groupSet = this.groupSet;
			this.packer.Solve();
		}

		public void RunInline()
		{
			this.thread = null;
			this.RunPacker();
		}

		public void StartThread()
		{
			this.thread = null;
			this.thread = new Thread(new ThreadStart(this.RunPacker));
			this.thread.Start();
		}

		public bool IsFinished()
		{
			// A null thread means the task was never started or ran inline, so it counts as
			// finished.
			if (this.thread == null)
			{
				return true;
			}
			Thread.Sleep(1);
			return this.thread.ThreadState == ThreadState.Stopped;
		}
	}

	private sealed class WeightedColumn
	{
		private int weightSum;

		private int size;

		public IntVector members = new IntVector();

		public WeightedColumn(int size)
		{
			this.size = size;
		}

		public void AddMember(int value)
		{
			this.members.Add(value);
			this.weightSum += value;
		}

		public int GetSize()
		{
			return this.size;
		}

		public int GetWeightSum()
		{
			return this.weightSum;
		}

		/// <summary>
		/// Fill ratio, for example members 40 and 35 in a column of size 100 give 0.75.
		/// </summary>
		public double GetRatio()
		{
			return (double)this.weightSum / (double)this.size;
		}
	}
}
