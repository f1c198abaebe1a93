using System;

namespace Lookup
{
    static class LookupHelper
    {
        internal static Parts.Item FindById(int id, System.Collections.ArrayList items)
        {
            int last = items.Count - 1;
            int i = 0;
            for (; i <= last; i++)
            {
                Parts.Item item = (Parts.Item)items[i];
                if (item.GetId() == id)
                {
                    return item;
                }
            }
            return null;
        }

        internal static Geometry.Unit FindByKey(int id, System.Collections.ArrayList units)
        {
            int last = units.Count - 1;
            int i = 0;
            for (; i <= last; i++)
            {
                Geometry.Unit unit = (Geometry.Unit)units[i];
                if (unit.GetId() == id)
                {
                    return unit;
                }
            }
            return null;
        }

        internal static double[] ComputeWeightedAverage(System.Collections.ArrayList candidates)
        {
            double weightedSum = 0;
            int totalSheets = 0;
            int last = candidates.Count - 1;
            int i = 0;
            for (; i <= last; i++)
            {
                Model.Candidate candidate = (Model.Candidate)candidates[i];
                weightedSum = weightedSum + candidate.Yield() * candidate.SheetCount();
                totalSheets = totalSheets + candidate.SheetCount();
            }
            double[] result = new double[2]
            {
                System.Math.Round((weightedSum / totalSheets), 6),
                totalSheets
            };
            return result;
        }
    }
}
namespace Parts
{
    class Item
    {
        private bool rotatable;
        private bool rotated;
        private float length;
        private float width;
        private float x;
        private float y;
        private int id;
        private int count;
        private int columns;
        private int rows;
        private string label;

        internal Item()
        {
            x = 0.00f;
            y = 0.00f;
            columns = 1;
            rows = 1;
        }

        internal Item(Item other)
        {
            x = 0.00f;
            y = 0.00f;
            columns = 1;
            rows = 1;
            Item source = other;
            id = source.GetId();
            length = source.GetLength();
            width = source.GetWidth();
            count = source.GetCount();
            rotatable = source.GetRotatable();
            rotated = source.GetRotated();
            x = source.GetX();
            y = source.GetY();
            columns = source.GetColumns();
            rows = source.GetRows();
            label = source.GetLabel();
        }

        internal Item(int id, string label, float length, float width, int count, bool rotatable = true, bool rotated = false)
        {
            x = 0.00f;
            y = 0.00f;
            columns = 1;
            rows = 1;
            this.id = id;
            this.label = label;
            this.length = length;
            this.width = width;
            this.count = count;
            this.rotatable = rotatable;
            this.rotated = rotated;
        }

        internal Item Clone()
        {
            return new Item(this);
        }

        internal int GetId()
        {
            return id;
        }

        internal void SetId(int value)
        {
            id = value;
        }

        public bool GetRotatable()
        {
            return rotatable;
        }

        internal void SetRotatable(bool value)
        {
            rotatable = value;
        }

        internal bool GetRotated()
        {
            return rotated;
        }

        internal void SetRotated(bool value)
        {
            rotated = value;
        }

        internal float GetX()
        {
            return x;
        }

        internal void SetX(float value)
        {
            x = value;
        }

        internal float GetY()
        {
            return y;
        }

        internal void SetY(float value)
        {
            y = value;
        }

        internal int GetColumns()
        {
            return columns;
        }

        internal void SetColumns(int value)
        {
            columns = value;
        }

        internal string GetLabel()
        {
            return label;
        }

        internal int GetRows()
        {
            return rows;
        }

        internal void SetRows(int value)
        {
            rows = value;
        }

        internal double GetArea()
        {
            return GetLength() * GetWidth();
        }

        internal void SetLabel(string value)
        {
            label = value;
        }

        internal float GetLength()
        {
            return length;
        }

        internal void SetLength(float value)
        {
            length = value;
        }

        internal float GetWidth()
        {
            return width;
        }

        internal void SetWidth(float value)
        {
            width = value;
        }

        internal int GetCount()
        {
            return count;
        }

        internal void SetCount(int value)
        {
            count = value;
        }

        internal string ToDisplayString()
        {
            string[] parts = new string[5]
            {
                GetLength().ToString(),
                "×",
                GetWidth().ToString(),
                " (×1)",
                GetCount().ToString()
            };
            return string.Concat(parts);
        }

        internal virtual void WriteTo(ref System.IO.BinaryWriter output)
        {
            System.IO.BinaryWriter writer = output;
            writer.Write(id);
            writer.Write(label);
            writer.Write(length);
            writer.Write(width);
            writer.Write(count);
            writer.Write(rotatable);
            writer.Write(rotated);
            writer.Write(x);
            writer.Write(y);
            writer.Write(columns);
            writer.Write(rows);
        }

        internal virtual void ReadFrom(ref System.IO.BinaryReader input)
        {
            System.IO.BinaryReader reader = input;
            id = reader.ReadInt32();
            label = reader.ReadString();
            length = reader.ReadSingle();
            width = reader.ReadSingle();
            count = reader.ReadInt32();
            rotatable = reader.ReadBoolean();
            rotated = reader.ReadBoolean();
            x = reader.ReadSingle();
            y = reader.ReadSingle();
            columns = reader.ReadInt32();
            rows = reader.ReadInt32();
        }
    }
}
namespace Parts
{
    class ConsumableItem : Item
    {
        private int consumed;
        private int remaining;
        internal string OriginalLabel;
        internal ConsumableItem()
        {
        }

        internal ConsumableItem(Item source)
            : base(source)
        {
            consumed = 0;
            remaining = GetCount();
            OriginalLabel = GetLabel();
        }

        internal ConsumableItem(ConsumableItem source) : base(source)
        {
            consumed = source.GetConsumed();
            remaining = source.GetRemaining();
        }

        internal ConsumableItem CloneExtended()
        {
            return new ConsumableItem(this);
        }

        internal int GetConsumed()
        {
            return consumed;
        }

        internal void Consume(int amount)
        {
            consumed = amount;
            remaining = remaining - amount;
        }

        internal int GetRemaining()
        {
            return remaining;
        }

        internal override void WriteTo(ref System.IO.BinaryWriter output)
        {
            base.WriteTo(ref output);
            output.Write(consumed);
            output.Write(remaining);
        }

        internal override void ReadFrom(ref System.IO.BinaryReader input)
        {
            base.ReadFrom(ref input);
            consumed = input.ReadInt32();
            remaining = input.ReadInt32();
        }
    }
}
