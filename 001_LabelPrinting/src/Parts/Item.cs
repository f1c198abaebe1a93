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
            int totalRank = 0;
            int last = candidates.Count - 1;
            int i = 0;
            for (; i <= last; i++)
            {
                Model.Candidate candidate = (Model.Candidate)candidates[i];
                weightedSum = weightedSum + candidate.Residual() * candidate.Rank();
                totalRank = totalRank + candidate.Rank();
            }
            double[] result = new double[2]
            {
                System.Math.Round((weightedSum / totalRank), 6),
                totalRank
            };
            return result;
        }
    }
}
namespace Parts
{
    class Item
    {
        private bool enabled;
        private bool locked;
        private float length;
        private float width;
        private float weight;
        private float cost;
        private int id;
        private int category;
        private int quantity;
        private int priority;
        private string label;

        internal Item()
        {
            weight = 0.00f;
            cost = 0.00f;
            quantity = 1;
            priority = 1;
        }

        internal Item(Item other)
        {
            weight = 0.00f;
            cost = 0.00f;
            quantity = 1;
            priority = 1;
            Item source = other;
            id = source.GetId();
            length = source.GetLength();
            width = source.GetWidth();
            category = source.GetCategory();
            enabled = source.GetEnabled();
            locked = source.GetLocked();
            weight = source.GetWeight();
            cost = source.GetCost();
            quantity = source.GetQuantity();
            priority = source.GetPriority();
            label = source.GetLabel();
        }

        internal Item(int id, string label, float length, float width, int category, bool enabled = true, bool locked = false)
        {
            weight = 0.00f;
            cost = 0.00f;
            quantity = 1;
            priority = 1;
            this.id = id;
            this.label = label;
            this.length = length;
            this.width = width;
            this.category = category;
            this.enabled = enabled;
            this.locked = locked;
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

        public bool GetEnabled()
        {
            return enabled;
        }

        internal void SetEnabled(bool value)
        {
            enabled = value;
        }

        internal bool GetLocked()
        {
            return locked;
        }

        internal void SetLocked(bool value)
        {
            locked = value;
        }

        internal float GetWeight()
        {
            return weight;
        }

        internal void SetWeight(float value)
        {
            weight = value;
        }

        internal float GetCost()
        {
            return cost;
        }

        internal void SetCost(float value)
        {
            cost = value;
        }

        internal int GetQuantity()
        {
            return quantity;
        }

        internal void SetQuantity(int value)
        {
            quantity = value;
        }

        internal string GetLabel()
        {
            return label;
        }

        internal int GetPriority()
        {
            return priority;
        }

        internal void SetPriority(int value)
        {
            priority = value;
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

        internal int GetCategory()
        {
            return category;
        }

        internal void SetCategory(int value)
        {
            category = value;
        }

        internal string ToDisplayString()
        {
            string[] parts = new string[5]
            {
                GetLength().ToString(),
                "×",
                GetWidth().ToString(),
                " (×1)",
                GetCategory().ToString()
            };
            return string.Concat(parts);
        }

        internal virtual void WriteTo(ref System.IO.BinaryWriter output)
        {
            System.IO.BinaryWriter writer = output;
            writer.Write(id);
            writer.Write(length);
            writer.Write(width);
            writer.Write(category);
            writer.Write(enabled);
            writer.Write(locked);
            writer.Write(weight);
            writer.Write(cost);
            writer.Write(quantity);
            writer.Write(priority);
        }

        internal virtual void ReadFrom(ref System.IO.BinaryReader input)
        {
            System.IO.BinaryReader reader = input;
            id = reader.ReadInt32();
            length = reader.ReadSingle();
            width = reader.ReadSingle();
            category = reader.ReadInt32();
            enabled = reader.ReadBoolean();
            locked = reader.ReadBoolean();
            weight = reader.ReadSingle();
            cost = reader.ReadSingle();
            quantity = reader.ReadInt32();
            priority = reader.ReadInt32();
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
            remaining = GetCategory();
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
