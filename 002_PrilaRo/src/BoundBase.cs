using System.Runtime.InteropServices;

// A bound or a reduction over the items of a CapacitatedGroupSet: Run() runs what Execute() holds.
[ComVisible(false)]
public abstract class BoundBase
{
	public CapacitatedGroupSet groupSet;

	protected abstract void Execute();

	public void Run()
	{
		this.Execute();
	}

	// values[start..end) are in decreasing order: the last index whose value is at least value, or -1.
	public static int FindLowerBound(int start, int end, IntVector values, double value)
	{
		int low = start;
		int high = end;
		while (low < high)
		{
			int middle = (low + high) / 2;
			if ((double)values.Get(middle) >= value)
			{
				low = middle + 1;
			}
			else
			{
				high = middle;
			}
		}
		return low > start ? low - 1 : -1;
	}

	// values[start..end) are in decreasing order: the first index whose value is at most value, or -1.
	public static int FindUpperBound(int start, int end, IntVector values, double value)
	{
		int low = start;
		int high = end;
		while (low < high)
		{
			int middle = (low + high) / 2;
			if ((double)values.Get(middle) > value)
			{
				low = middle + 1;
			}
			else
			{
				high = middle;
			}
		}
		return low < end ? low : -1;
	}
}
