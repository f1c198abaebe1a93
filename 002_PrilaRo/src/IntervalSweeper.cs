/*
 * Finds a placement plan for the available rectangles by passing their sizes, in both
 * orientations, to a CuttingPlanSolver and turning its best solution into the inherited trees.
 * IsComplete is the entry point: Solve calls PrepareInput to fill the size, index and rotation
 * arrays, and RunWorker copies them and the base-class options into a SweepWorker, which
 * configures the solver. The worker and its solver type follow the dirty flag: OnFlagChanged
 * rebuilds them whenever SetDirty changes that flag. On success every item reachable from the new
 * trees is marked through ApplyToAll.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class IntervalSweeper : ScanlineBase
{
	private BitArray rotationFlags;

	private IntervalSweeper.SweepWorker worker;
	private CuttingPlanSolver solver;

	public IntervalSweeper()
	{
		this.OnFlagChanged();
	}

	/// <summary>
	/// Fills 2×count slots: the first count hold each available rectangle as given, tagged with its
	/// rectangle index i, and the second count hold the same rectangles with width and height
	/// swapped, tagged -1-i. For example, rotated rectangle 3 is stored as -4, and -1-(-4) gives 3
	/// back. rotationFlags is indexed by rectangle index, not slot, and records IsEnabled for each
	/// available rectangle. Returns false with nothing resized when no rectangle is available.
	/// </summary>
	private bool PrepareInput()
	{
		int count = this.GetAvailableCount();
		if (count == 0)
		{
			return false;
		}
		this.widths.SetCount(count * 2);
		this.heights.SetCount(this.widths.GetCount());
		this.groupStarts.SetCount(this.widths.GetCount());
		this.rotationFlags = new BitArray(this.rectangles.Length);
		this.rotationFlags.SetAll(false);
		int position = 0;
		for (int i = 0; i < this.rectangles.Length; i++)
		{
			if (this.IsAvailable(i))
			{
				PlacementRectangle rectangle = this.rectangles[i];
				this.widths.Set(position, rectangle.width);
				this.heights.Set(position, rectangle.height);
				this.groupStarts.Set(position, i);
				this.rotationFlags[i] = rectangle.IsEnabled();
				position++;
			}
		}
		for (int j = 0; j < this.rectangles.Length; j++)
		{
			if (this.IsAvailable(j))
			{
				PlacementRectangle rectangle = this.rectangles[j];
				this.widths.Set(position, rectangle.height);
				this.heights.Set(position, rectangle.width);
				this.groupStarts.Set(position, -1 - j);
				position++;
			}
		}
		return true;
	}

	protected override void OnFlagChanged()
	{
		this.worker = new IntervalSweeper.SweepWorker(this.GetDirty());
		if (this.GetDirty())
		{
			this.solver = new PairFrequencyCounter();
			return;
		}
		this.solver = new CuttingPlanSolver();
	}

	/// <summary>
	/// The worker gets the arrays by reference, so PrepareInput must have run just before this
	/// call.
	/// </summary>
	private void RunWorker(IntervalSweeper.SweepWorker target, int start, int end, bool forward)
	{
		target.endIndex = end;
		target.startIndex = start;
		target.isForward = forward;
		target.includeLeft = this.GetIncludeLeft();
		target.includeRight = this.GetIncludeRight();
		target.mode = this.offset;
		target.secondarySizes = this.heights;
		target.primarySizes = this.widths;
		target.itemIndexes = this.groupStarts;
		target.flags = this.rotationFlags;
		target.minLimit = this.GetMinLimit();
		target.maxLimit = this.GetMaxLimit();
		target.useExact = this.GetDirty();
		target.Execute();
	}

	/// <summary>
	/// Returns null only when no rectangle is available; solver errors propagate as exceptions from
	/// Execute.
	/// </summary>
	private ChainList Solve(int start, int end, bool forward)
	{
		if (this.PrepareInput())
		{
			this.RunWorker(this.worker, start, end, forward);
			return this.worker.GetResult();
		}
		return null;
	}

	/// <summary>
	/// Replaces trees with the new solution and sets every item in it through ApplyToAll before
	/// reporting success.
	/// </summary>
	protected override bool IsComplete()
	{
		this.trees = this.Solve(this.index, this.group, this.GetReverseOrder());
		if (this.trees != null)
		{
			this.ApplyToAll(this.GetTrees(), true);
			return true;
		}
		return false;
	}

	private sealed class SweepWorker
	{
		private CuttingPlanSolver solver;

		public int mode;

		public IntVector primarySizes;

		public IntVector secondarySizes;

		public IntVector itemIndexes;

		public BitArray flags;

		public int startIndex;

		public int endIndex;

		public bool useExact;

		public string errorMessage = string.Empty;

		public bool isForward = true;

		public bool includeLeft = true;

		public bool includeRight = true;

		public int minLimit = 2147483647;

		public int maxLimit = 2147483647;

		/// <summary>
		/// PairFrequencyCounter is used when strict is true; either way the solver is reused for
		/// every Execute on this worker.
		/// </summary>
		public SweepWorker(bool strict)
		{
			if (strict)
			{
				this.solver = new PairFrequencyCounter();
				return;
			}
			this.solver = new CuttingPlanSolver();
		}

		/// <summary>
		/// minLimit becomes the solver's iteration limit and maxLimit its maxLeftCount; mode,
		/// copied from offset, becomes minimumGap.
		/// </summary>
		private void Run()
		{
			this.solver.weightsA = this.primarySizes;
			this.solver.weightsB = this.secondarySizes;
			this.solver.nodeIds = this.itemIndexes;
			this.solver.validIndices = this.flags;
			this.solver.minimumGap = this.mode;
			this.solver.SetIterationLimit(this.minLimit);
			this.solver.maxLeftCount = this.maxLimit;
			this.solver.ratio = 0.0;
			try
			{
				this.solver.Configure(this.startIndex, this.endIndex, this.includeLeft, this.includeRight, this.isForward);
			}
			catch (Exception ex)
			{
				this.errorMessage = ex.Message;
			}
		}

		/// <summary>
		/// Run catches any exception, and only its message is carried into the new Exception thrown
		/// here; a failure whose message is empty throws nothing.
		/// </summary>
		public void Execute()
		{
			this.errorMessage = string.Empty;
			this.Run();
			if (!string.IsNullOrEmpty(this.errorMessage))
			{
				throw new Exception(this.errorMessage);
			}
		}

		public ChainList GetResult()
		{
			return this.solver.GetBestSolution();
		}
	}
}
