using System.Collections;
using System.Runtime.InteropServices;

// Items that exclude each other in pairs: a locked item keeps itself and its partner from being chosen.
// An ordered edge also links the pair as a chain (first, then second).
[ComVisible(false)]
public sealed class ConflictGraph
{
	private IntVector partners = new IntVector();

	private IntVector nextItems = new IntVector();

	private IntVector previousItems = new IntVector();

	private BitArray locked = new BitArray(0);

	public void Reset(int count)
	{
		this.partners.SetCount(count);
		this.nextItems.SetCount(count);
		this.previousItems.SetCount(count);
		for (int i = 0; i < count; i++)
		{
			this.partners.Set(i, -1);
			this.nextItems.Set(i, -1);
			this.previousItems.Set(i, -1);
		}
		this.locked = new BitArray(count, false);
	}

	public void AddEdge(int first, int second, bool ordered)
	{
		this.partners.Set(first, second);
		this.partners.Set(second, first);
		if (ordered)
		{
			this.nextItems.Set(first, second);
			this.previousItems.Set(second, first);
		}
	}

	public void Lock(int item)
	{
		this.locked[item] = true;
	}

	public void Unlock(int item)
	{
		this.locked[item] = false;
	}

	public void ClearLocks()
	{
		this.locked.SetAll(false);
	}

	public bool IsAllowed(int item)
	{
		int partner = this.partners.Get(item);
		return !this.locked[item] && (partner == -1 || !this.locked[partner]);
	}

	public int GetPartner(int item)
	{
		return this.partners.Get(item);
	}

	public int GetNext(int item)
	{
		return this.nextItems.Get(item);
	}

	public int GetPrevious(int item)
	{
		return this.previousItems.Get(item);
	}

	public bool IsFirst(int item)
	{
		return this.previousItems.Get(item) == -1;
	}
}
