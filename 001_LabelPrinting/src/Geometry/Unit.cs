/*
 * Holds a rectangle's width, height, kerf and defense margin, plus its position, id, label and
 * limit, and decides whether a Parts.Item can be laid out on it in a grid. TryGetFit does the grid
 * arithmetic for one orientation. CanFit and CanFitAny try both orientations for rotatable items
 * and only the unrotated one otherwise. WriteState and ReadState save and restore every field in
 * one fixed order, and derived classes extend that format by writing their own fields afterwards.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Geometry
{
	internal class Unit
	{
		private float width;

		private float height;

		private float kerf;

		private float defense;

		private float x;

		private float y;

		private int id;

		private int limit;

		private string label;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Unit()
		{
			this.x = 0f;
			this.y = 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Unit(Unit source)
		{
			// Copies every field, position included, through the setters.
			this.x = 0f;
			this.y = 0f;
			Unit unit = this;
			unit.SetId(source.GetId());
			unit.SetLabel(source.GetLabel());
			unit.SetWidth(source.GetWidth());
			unit.SetHeight(source.GetHeight());
			unit.SetLimit(source.GetLimit());
			unit.SetKerf(source.GetKerf());
			unit.SetDefense(source.GetDefense());
			unit.SetX(source.GetX());
			unit.SetY(source.GetY());
			unit = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Unit(int id, string label, float width, float height, int limit, float kerf, float defense)
		{
			this.x = 0f;
			this.y = 0f;
			this.id = id;
			this.label = label;
			this.width = width;
			this.height = height;
			this.limit = limit;
			this.kerf = kerf;
			this.defense = defense;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Unit Clone()
		{
			// Always builds a plain Unit, so called on a CountedUnit it drops the tally;
			// CountedUnit.CloneStack keeps it.
			return new Unit(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetId()
		{
			return this.id;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetId(int value)
		{
			this.id = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetKerf()
		{
			return this.kerf;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetKerf(float value)
		{
			this.kerf = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetDefense()
		{
			return this.defense;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetDefense(float value)
		{
			this.defense = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetX()
		{
			return this.x;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetX(float value)
		{
			this.x = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetY()
		{
			return this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetY(float value)
		{
			this.y = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal double GetFitWidth()
		{
			// Adds kerf and defense to the width: width 1000, kerf 4, defense 0 gives 1004. With
			// one extra kerf, n pieces of size s fit when n*(s+kerf) is at most this value, so the
			// last piece needs no trailing cut.
			return (double)(this.GetWidth() + this.GetKerf() + this.GetDefense());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal double GetFitHeight()
		{
			return (double)(this.GetHeight() + this.GetKerf() + this.GetDefense());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string GetLabel()
		{
			return this.label;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool TryGetFit(Parts.Item item, bool rotated, ref int rows, ref int columns)
		{
			// An item with nothing left to place never fits, and rows and columns are left
			// untouched.
			if (item.GetCount() == 0)
			{
				return false;
			}
			int num3;
			int num4;
			if (rotated)
			{
				num3 = (int)Math.Round(Conversion.Int(this.GetFitWidth() / (item.GetWidth() + (double)this.GetKerf())));
				if (num3 > item.GetCount())
				{
					num3 = item.GetCount();
				}
				num4 = (int)Math.Round(Conversion.Int(this.GetFitHeight() / (item.GetLength() + (double)this.GetKerf())));
				if (num4 > item.GetCount())
				{
					num4 = item.GetCount();
				}
				rows = num4;
				columns = num3;
			}
			else
			{
				// Example: fit width 1004, item length 246, kerf 4 gives Int(1004/250) =
				// Int(4.016) = 4 columns; Conversion.Int rounds down and Math.Round only converts
				// the whole value to int.
				num3 = (int)Math.Round(Conversion.Int(this.GetFitWidth() / (item.GetLength() + (double)this.GetKerf())));
				if (num3 > item.GetCount())
				{
					num3 = item.GetCount();
				}
				// Fit height 504 with item width 120 gives Int(504/124) = 4 rows; an item count of
				// 3 would cap rows and columns at 3 each.
				num4 = (int)Math.Round(Conversion.Int(this.GetFitHeight() / (item.GetWidth() + (double)this.GetKerf())));
				if (num4 > item.GetCount())
				{
					num4 = item.GetCount();
				}
				rows = num4;
				columns = num3;
			}
			// A zero in either direction means not even one copy fits.
			if (num4 <= 0 || num3 <= 0)
			{
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool CanFitAny(ArrayList items)
		{
			// With an empty list the bound is -1, the loop never runs and false is returned.
			int num = items.Count - 1;
			for (int i = 0; i <= num; i++)
			{
				int num2 = 0;
				int num3 = 0;
				// GetRotatable is resolved by name at run time through late binding, then the same
				// element is cast to Parts.Item for the fit tests.
				if (Conversions.ToBoolean(NewLateBinding.LateGet(items[i], null, "GetRotatable", new object[0], null, null, null)))
				{
					// The non-short-circuit & runs both orientation checks; the item fits if
					// either one does, and the first item that fits ends the search with true.
					if (!this.TryGetFit((Parts.Item)items[i], true, ref num2, ref num3) & !this.TryGetFit((Parts.Item)items[i], false, ref num2, ref num3))
					{
						continue;
					}
					return true;
				}
				else
				{
					if (this.TryGetFit((Parts.Item)items[i], false, ref num2, ref num3))
					{
						return true;
					}
					continue;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool CanFit(Parts.Item item)
		{
			int num = 0;
			int num2 = 0;
			if (item.GetRotatable())
			{
				// Same test as in CanFitAny for a single item; the counts written into the locals
				// are discarded.
				if (!this.TryGetFit(item, true, ref num, ref num2) & !this.TryGetFit(item, false, ref num, ref num2))
				{
					return false;
				}
				return true;
			}
			if (this.TryGetFit(item, false, ref num, ref num2))
			{
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal double GetArea()
		{
			// Uses the bare width and height, without kerf or defense, multiplied as float and
			// then widened to double.
			return (double)(this.GetWidth() * this.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetLabel(string value)
		{
			this.label = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetWidth()
		{
			return this.width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetWidth(float value)
		{
			this.width = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetHeight()
		{
			return this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetHeight(float value)
		{
			this.height = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetLimit()
		{
			return this.limit;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetLimit(int value)
		{
			this.limit = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void WriteState(ref BinaryWriter writer)
		{
			BinaryWriter binaryWriter = writer;
			binaryWriter.Write(this.id);
			binaryWriter.Write(this.label);
			binaryWriter.Write(this.width);
			binaryWriter.Write(this.height);
			binaryWriter.Write(this.limit);
			binaryWriter.Write(this.kerf);
			binaryWriter.Write(this.defense);
			binaryWriter.Write(this.x);
			binaryWriter.Write(this.y);
			binaryWriter = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void ReadState(ref BinaryReader reader)
		{
			// Reads fields in the order WriteState wrote them; a stream that ends early makes the
			// reader throw EndOfStreamException.
			BinaryReader binaryReader = reader;
			this.id = binaryReader.ReadInt32();
			this.label = binaryReader.ReadString();
			this.width = binaryReader.ReadSingle();
			this.height = binaryReader.ReadSingle();
			this.limit = binaryReader.ReadInt32();
			this.kerf = binaryReader.ReadSingle();
			this.defense = binaryReader.ReadSingle();
			this.x = binaryReader.ReadSingle();
			this.y = binaryReader.ReadSingle();
			binaryReader = null;
		}
	}
}
