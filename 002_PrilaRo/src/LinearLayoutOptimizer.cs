/*
 * Plans columns of identical items along a length given by the inherited index field, then chooses
 * which columns to use. BuildGroups has the base build the entries, ComputeColumns fills the
 * parallel leftovers and columnCounts lists, and BalanceAll rebalances pairs whose combined count
 * exceeds their shared total. IsComplete turns each planned column into an AdaptiveSolver item.
 * BuildSolutions then fills one IntVector of rectangle ids per chosen column, where a negative id
 * -i-1 means rectangle i rotated.
 */
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class LinearLayoutOptimizer : ConstraintModel
{

    /// <summary>
    /// Holds, per entry, the length one column leaves unused, or all of index when the entry gets
    /// no column; parallel to columnCounts and groupStarts.
    /// </summary>
    private IntVector leftovers = new IntVector();

    private IntVector columnCounts = new IntVector();

    /// <summary>
    /// The per-column count is index / width, minus one when the remainder is positive but below
    /// offset. Index 100, width 30 and offset 15 give 3 with remainder 10, so 2 per column and a
    /// leftover of 40. Only whole columns count, capped at group / height, and groupCounts shrinks
    /// to what they hold.
    /// </summary>
    private void ComputeColumns()
    {
        this.leftovers.SetCapacity(this.groupStarts.GetCount());
        this.leftovers.SetCount(0);
        this.columnCounts.SetCapacity(this.groupStarts.GetCount());
        this.columnCounts.SetCount(0);
        for (int i = 0; i < this.groupStarts.GetCount(); i++)
        {
            int available = this.groupCounts.Get(i);
            int perColumn = this.index / this.widths.Get(i);
            int rest = this.index - this.widths.Get(i) * perColumn;
            if (rest > 0 && rest < this.offset)
            {
                perColumn--;
            }
            if (perColumn > 0 && perColumn <= available)
            {
                this.leftovers.Add(this.index - this.widths.Get(i) * perColumn);
                int columns = available / perColumn;
                int maxColumns = this.group / this.heights.Get(i);
                if (maxColumns < columns)
                {
                    columns = maxColumns;
                }
                this.columnCounts.Add(columns);
                available = perColumn * columns;
                this.groupCounts.Set(i, available);
            }
            else
            {
                this.leftovers.Add(this.index);
                this.columnCounts.Add(0);
                this.groupCounts.Set(i, 0);
            }
        }
    }

    /// <summary>
    /// Tries every i from 0 to the second entry's column count and covers the rest of the demand
    /// with full first columns plus one partial column, whose unused length also counts. Waste is
    /// leftover times height per column; the lowest wins, and ties go to the smaller i. Demand 10
    /// with 3 and 4 per column: i=0 leaves a partial of 1, i=1 fits exactly with 2 first columns,
    /// i=2 leaves a partial of 2.
    /// </summary>
    private void BalancePair(int position)
    {
        int secondColumns = this.columnCounts.Get(position + 1);
        int firstPerColumn = this.index / this.widths.Get(position);
        int secondPerColumn = this.index / this.widths.Get(position + 1);
        int bestSecond = 0;
        int bestFirst = 0;
        int bestWaste = this.group * this.index;
        int demand = this.groupTotals.Get(position / 2);
        int secondSize = this.heights.Get(position + 1);
        int firstSize = this.heights.Get(position);
        for (int i = 0; i <= secondColumns; i++)
        {
            int waste = this.leftovers.Get(position + 1) * secondSize * i;
            int remaining = demand - i * secondPerColumn;
            int firstColumns = remaining / firstPerColumn;
            waste += this.leftovers.Get(position) * firstSize * firstColumns;
            int rest = remaining - firstColumns * firstPerColumn;
            if (rest > 0)
            {
                waste += (this.index - this.widths.Get(position) * rest) * firstSize;
            }
            if (waste < bestWaste)
            {
                bestSecond = i;
                bestFirst = firstColumns;
                bestWaste = waste;
            }
        }
        this.columnCounts.Set(position, bestFirst);
        this.groupCounts.Set(position, bestFirst * firstPerColumn);
        this.columnCounts.Set(position + 1, bestSecond);
        this.groupCounts.Set(position + 1, bestSecond * secondPerColumn);
    }

    /// <summary>
    /// Pairs a non-negative id with a following negative (rotated) one only when both hold items
    /// and together exceed the pair total at position / 2. Because both counts are non-zero,
    /// BalancePair's divisors stay above zero.
    /// </summary>
    private void TryBalancePair(int position)
    {
        if (position == this.groupStarts.GetCount() - 1)
        {
            return;
        }
        if (this.groupStarts.Get(position) < 0)
        {
            return;
        }
        if (this.groupStarts.Get(position + 1) >= 0)
        {
            return;
        }
        if (this.groupCounts.Get(position) != 0 && this.groupCounts.Get(position + 1) != 0)
        {
            int groupIndex = position / 2;
            if (this.groupCounts.Get(position) + this.groupCounts.Get(position + 1) > this.groupTotals.Get(groupIndex))
            {
                this.BalancePair(position);
            }
        }
    }

    private void BalanceAll()
    {
        for (int i = 0; i < this.groupStarts.GetCount(); i++)
        {
            this.TryBalancePair(i);
        }
    }

    /// <summary>
    /// ComputeColumns needs the entries the base builds, and BalanceAll needs the lists that
    /// ComputeColumns fills.
    /// </summary>
    protected override void BuildGroups()
    {
        base.BuildGroups();
        this.ComputeColumns();
        this.BalanceAll();
    }

    /// <summary>
    /// Each planned column becomes one item that weighs the entry height and is valued at (index -
    /// leftover) times height; itemIds records its entry id by position. If capacity minus best
    /// value is positive but below offset, the solver runs again with capacity group - offset.
    /// </summary>
    private void SolveSelection()
    {
        AdaptiveSolver solver = new AdaptiveSolver();
        solver.SetWeights(new IntVector());
        solver.SetValues(new IntVector());
        solver.SetCapacity(this.group);
        IntVector itemIds = new IntVector();
        for (int i = 0; i < this.groupStarts.GetCount(); i++)
        {
            int columns = this.columnCounts.Get(i);
            if (columns != 0)
            {
                int itemId = this.groupStarts.Get(i);
                int size = this.heights.Get(i);
                int value = (this.index - this.leftovers.Get(i)) * size;
                for (int j = 0; j < columns; j++)
                {
                    solver.GetWeights().Add(size);
                    solver.GetValues().Add(value);
                    itemIds.Add(itemId);
                }
            }
        }
        solver.Solve();
        int rest = solver.GetCapacity() - solver.GetBestValue();
        if (this.offset > 0 && rest > 0 && rest < this.offset)
        {
            solver.SetCapacity(this.group - this.offset);
            solver.Solve();
        }
        IntVector selectedIds = new IntVector();
        for (int k = 0; k < solver.GetItemCount(); k++)
        {
            if (solver.IsSelected(k))
            {
                selectedIds.Add(itemIds.Get(k));
            }
        }
        this.BuildSolutions(selectedIds);
    }

    /// <summary>
    /// Cuts ids into runs of the same rectangle, decoding negatives so that rotated and upright ids
    /// join: [3,3,-4,5] gives runs 0..2 and 3..3.
    /// </summary>
    private void BuildSolutions(IntVector ids)
    {
        int count = ids.GetCount();
        this.solutions.Clear();
        this.solutions.Capacity = count;
        int start = 0;
        int current = -1;
        for (int i = 0; i < ids.GetCount(); i++)
        {
            int item = ids.Get(i);
            if (item < 0)
            {
                item = -item - 1;
            }
            if (current != item)
            {
                int end = i - 1;
                if (end >= start)
                {
                    this.AddRange(ids, start, end);
                }
                current = item;
                start = i;
            }
        }
        int last = ids.GetCount() - 1;
        if (last >= start)
        {
            this.AddRange(ids, start, last);
        }
    }

    /// <summary>
    /// Walks the run backwards, so solutions gets its columns in reverse selection order.
    /// </summary>
    private void AddRange(IntVector ids, int first, int last)
    {
        for (int i = last; i >= first; i--)
        {
            IntVector column = new IntVector();
            this.solutions.Add(column);
            this.FillColumn(column, ids.Get(i));
        }
    }

    /// <summary>
    /// Recomputes the per-column count with the same offset rule as ComputeColumns, using the
    /// height when rotated. It then takes available rectangles from item onward until the column is
    /// full. Rotated columns take only enabled rectangles, and each taken rectangle is passed to
    /// ToggleItem.
    /// </summary>
    private void FillColumn(IntVector column, int item)
    {
        bool rotated;
        if (rotated = (item < 0))
        {
            item = -item - 1;
        }
        PlacementRectangle rect = this.rectangles[item];
        int size = rect.width;
        if (rotated)
        {
            size = rect.height;
        }
        int perColumn = this.index / size;
        int rest = this.index - size * perColumn;
        if (rest > 0 && rest < this.offset)
        {
            perColumn--;
        }
        for (int i = item; i < this.rectangles.Length; i++)
        {
            rect = this.rectangles[i];
            if (this.IsAvailable(i))
            {
                if (column.GetCount() == perColumn)
                {
                    break;
                }
                if (!rotated || rect.IsEnabled())
                {
                    if (rotated)
                    {
                        column.Add(-i - 1);
                    }
                    else
                    {
                        column.Add(i);
                    }
                    this.ToggleItem(i, true);
                }
            }
        }
    }

    protected override bool IsComplete()
    {
        this.solutions = new List<IntVector>();
        int total = 0;
        for (int i = 0; i < this.columnCounts.GetCount(); i++)
        {
            total += this.columnCounts.Get(i);
        }
        this.solutions.Clear();
        if (total > 0)
        {
            this.SolveSelection();
            return true;
        }
        return false;
    }
}
