/*
 * Picks items under a capacity limit in rounds. Each round, CollectCandidates gathers the allowed
 * items whose weight fits the remaining capacity and locks them in `chain`. The shared `searcher`
 * solves a subset selection over just those candidates, and SolveStep unlocks every candidate and
 * marks the ones it picked in `chosen`. TakeItems then keeps only the picks that pass the CanTake
 * rules and `IsAllowed`, and the capacity shrinks by what was taken. InitializeSelection repeats
 * these rounds until the capacity stops changing or runs out.
 */
using System.Collections;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ChainSolver : SubsetSearchSolver
{
	private SubsetSearcher searcher = new SubsetSearcher();

	private IntVector candidateWeights = new IntVector();

	private IntVector candidateValues = new IntVector();

	private IntVector candidateIndexes = new IntVector();

	private IntVector chosenIndexes = new IntVector();

	/// <summary>
	/// Indexed by the full item index and marks the current round's picks. It is only allocated in
	/// InitializeSelection, so SolveStep and CanTake need that call to happen first.
	/// </summary>
	private BitArray chosen;

	/// <summary>
	/// Rebuilds the three parallel candidate vectors, so position i in each refers to the same
	/// item. Every item added is also locked in `chain` until SolveStep unlocks it.
	/// </summary>
	private void CollectCandidates(int capacity)
	{
		this.candidateWeights.SetCount(0);
		this.candidateValues.SetCount(0);
		this.candidateIndexes.SetCount(0);
		for (int i = 0; i < this.GetItemCount(); i++)
		{
			if (this.IsAllowed(i) && this.weights.Get(i) <= capacity)
			{
				this.candidateWeights.Add(this.weights.Get(i));
				this.candidateValues.Add(this.values.Get(i));
				this.candidateIndexes.Add(i);
				this.chain.Lock(i);
			}
		}
	}

	/// <summary>
	/// An item is refused if its previous item was picked this round and has a higher value. An
	/// item that is not first in its chain is also refused if its next item was picked. An index of
	/// -1 means there is no neighbour on that side.
	/// </summary>
	private bool CanTake(int index)
	{
		int previous = this.chain.GetPrevious(index);
		if (this.chain.IsFirst(index))
		{
			return previous == -1 || !this.chosen[previous] || !(this.values.Get(index) < this.values.Get(previous));
		}
		int next = this.chain.GetNext(index);
		return (next == -1 || !this.chosen[next]) && (previous == -1 || !this.chosen[previous] || !(this.values.Get(index) < this.values.Get(previous)));
	}

	private void TakeItems(IntVector indexes)
	{
		for (int i = 0; i < indexes.GetCount(); i++)
		{
			int index = indexes.Get(i);
			// Rechecks `IsAllowed`, because the chain locks and unlocks done during this round
			// come before the check.
			if (this.CanTake(index) && this.IsAllowed(index))
			{
				this.BestValue += this.weights.Get(index);
				this.BestWeight += this.values.Get(index);
				this.selected[index] = true;
				this.chain.Lock(index);
			}
		}
	}

	/// <summary>
	/// Returns the remaining capacity. With no candidate it returns the input unchanged, which ends
	/// the loop in InitializeSelection.
	/// </summary>
	private int SolveStep(int capacity)
	{
		this.CollectCandidates(capacity);
		if (this.candidateWeights.GetCount() == 0)
		{
			return capacity;
		}
		this.searcher.SetWeights(this.candidateWeights);
		this.searcher.SetValues(this.candidateValues);
		this.searcher.SetCapacity(capacity);
		this.searcher.Solve();
		this.chosenIndexes.SetCount(0);
		this.chosen.SetAll(false);
		for (int i = 0; i < this.searcher.GetItemCount(); i++)
		{
			int index = this.candidateIndexes.Get(i);
			// Every candidate is unlocked here, not just the selected ones, which undoes each Lock
			// made in CollectCandidates.
			this.chain.Unlock(index);
			if (this.searcher.IsSelected(i))
			{
				this.chosenIndexes.Add(index);
				this.chosen[index] = true;
			}
		}
		int taken = this.BestValue;
		this.TakeItems(this.chosenIndexes);
		// TakeItems adds each taken item's weight to BestValue, so this subtracts the total weight
		// taken in this round. For example, capacity 10 with taken weights 4 and 2 returns 4.
		return capacity - (this.BestValue - taken);
	}

	protected override void InitializeSelection()
	{
		this.chosen = new BitArray(this.GetItemCount(), false);
		int capacity = this.GetCapacity();
		// Starting at 0 means a capacity of 0 skips the loop. The loop stops once a round takes
		// nothing, for example 10 → 4 → 4, or when the capacity reaches 0 or less.
		int previous = 0;
		while (capacity != previous)
		{
			if (capacity <= 0)
			{
				break;
			}
			previous = capacity;
			capacity = this.SolveStep(capacity);
		}
	}
}
