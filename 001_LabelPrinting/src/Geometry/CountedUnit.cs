/*
 * Extends a Unit with a running tally: how many were placed, how many remain against the base
 * limit, and the summed yield from which an average is derived. AddCount changes count, total
 * yield and remaining together. The copy constructor and CloneStack carry the tally over.
 * WriteState and ReadState append the three values after the base fields in a fixed order. A limit
 * of -1 is treated as no limit: remaining is not decremented and GetRemaining reports 0.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Geometry
{
	[Serializable]
	internal class CountedUnit : Geometry.Unit
	{
		private int count;

		private int remaining;

		private double totalYield;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CountedUnit()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CountedUnit(Geometry.Unit source) : base(source)
		{
			this.count = 0;
			// Starts the remaining budget at the base limit; with limit -1 this stores -1, which
			// GetRemaining hides by returning 0.
			this.remaining = base.GetLimit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CountedUnit(CountedUnit source) : base(source)
		{
			this.count = source.GetCount();
			this.remaining = source.GetRemaining();
			// The total is rebuilt from the average, so average 0.78 with count 5 gives 3.9. The
			// zero check keeps totalYield at 0, because with count 0 the average is a 0/0 division
			// that gives NaN.
			this.totalYield = this.count == 0 ? 0.0 : source.GetAverageYield() * (double)this.count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CountedUnit CloneStack()
		{
			return new CountedUnit(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddCount(int num, double sheetYield)
		{
			// Yield is weighted by quantity: count 2 with total 1.5, then AddCount(3, 0.8), gives
			// count 5, total 3.9 and average 0.78; with limit 10, remaining goes from 10 to 7.
			this.count = this.count + num;
			this.totalYield = this.totalYield + (double)num * sheetYield;
			if (base.GetLimit() != -1)
			{
				this.remaining = this.remaining - num;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void WriteState(ref BinaryWriter writer)
		{
			base.WriteState(ref writer);
			BinaryWriter binaryWriter = writer;
			// Written after the base fields; ReadState reads the same three values in the same
			// order, so the two must change together.
			binaryWriter.Write(this.count);
			binaryWriter.Write(this.remaining);
			binaryWriter.Write(this.totalYield);
			binaryWriter = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void ReadState(ref BinaryReader reader)
		{
			base.ReadState(ref reader);
			BinaryReader binaryReader = reader;
			this.count = binaryReader.ReadInt32();
			this.remaining = binaryReader.ReadInt32();
			this.totalYield = binaryReader.ReadDouble();
			binaryReader = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetCount()
		{
			return this.count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetCount(int num)
		{
			// Changes only count, leaving totalYield and remaining as they were, so the average
			// shifts.
			this.count = num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetRemaining()
		{
			if (base.GetLimit() == -1)
			{
				return 0;
			}
			return this.remaining;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal double GetAverageYield()
		{
			// With count 0 this is a double division by zero and yields NaN or infinity rather
			// than throwing.
			return this.totalYield / (double)this.count;
		}
	}
}
