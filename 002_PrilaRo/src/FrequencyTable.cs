/*
 * Averages double values per 64-bit key. Add sums the values and counts the hits under a key, and
 * Get returns their mean, or -1 for a key never added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class FrequencyTable
	{
		/// <summary>
		/// Places high in the upper 32 bits and adds low as a signed value, so a negative low
		/// borrows from the high part. Example: MakeKey(1, -1) gives 4294967295.
		/// </summary>
		public static long MakeKey(int high, int low)
		{
			long num = (long)high;
			num <<= 32;
			return num + (long)low;
		}

		public void Reset()
		{
			this.entries.Clear();
		}

		public void Add(long key, double value)
		{
			FrequencyTable.Accumulator accumulator;
			if (this.entries.TryGetValue(key, out accumulator))
			{
				accumulator.total = accumulator.total + value;
				accumulator.number = accumulator.number + 1;
				// Accumulator is a struct, so the changed copy must be written back or the update
				// is lost.
				this.entries[key] = accumulator;
				return;
			}
			this.entries[key] = new FrequencyTable.Accumulator(value);
		}

		public double Get(long key)
		{
			FrequencyTable.Accumulator accumulator;
			if (this.entries.TryGetValue(key, out accumulator))
			{
				return accumulator.Average();
			}
			return -1.0;
		}

		private Dictionary<long, FrequencyTable.Accumulator> entries = new Dictionary<long, FrequencyTable.Accumulator>();

		private struct Accumulator
		{
			public Accumulator(double value)
			{
				this.total = value;
				this.number = 1;
			}

			public double Average()
			{
				return this.total / (double)this.number;
			}

			public double total;

			public int number;
		}
	}
}
