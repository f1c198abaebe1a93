/*
 * Splits the items of groupSet into groups, one group per round. Each round gathers, as parallel
 * vectors, the value and index of every item groupSet lists through GetFirst and GetNext. A subset
 * solver built from those sizes, with groupSet's minimum gap and user value as spacing and maximum
 * width, then picks pieces, and each chosen piece i is assigned to a new group through indexes[i].
 * Execute repeats rounds while GetUnassignedCount is above zero.
 */
using System.Runtime.InteropServices;

namespace PrilaRo
{
    /// <summary>
    /// Repeatedly selects groups of pieces until none remain.
    /// </summary>
    [ComVisible(false)]
    public sealed class NodePartitioner: OptimizerBase
    {
        private void CollectPieces()
        {
            sizes.SetCount(0);
            indexes.SetCount(0);

            int num = groupSet.GetFirst();
            while (num != -1)
            {
                sizes.Add(groupSet.GetItemValues().Get(num));
                indexes.Add(num);
                num = groupSet.GetNext(num);
            }
        }
        private void SelectNextGroup()
        {
            CollectPieces();

            SubsetSolverBase gclass = SubsetSolverFactory.CreateSolver(sizes, groupSet.GetStartKey());
            gclass.MinSpacing = groupSet.GetMinimumGap();
            gclass.MaxWidth = groupSet.GetUserValue();
            gclass.Solve();

            int num = groupSet.AddGroupForItem(0);
            for (int i = 0; i < gclass.GetPieceCount(); i++)
            {
                if (gclass.IsSelected(i))
                {
                    groupSet.AssignToGroup(indexes.Get(i), num);
                }
            }
        }
        /// <summary>
        /// Selects groups until no pieces remain.
        /// </summary>
        protected override void Execute()
        {
            pending = false;
            sizes.SetCapacity(groupSet.GetItemCount());
            indexes.SetCapacity(groupSet.GetItemCount());
            
            // Each round must assign at least one item, or the unassigned count never falls and
            // the loop keeps repeating.
            while (groupSet.GetUnassignedCount() > 0)
            {
                SelectNextGroup();
            }
        }

        // sizes of the remaining pieces
        private IntVector sizes = new IntVector();

        // indexes of the remaining pieces
        private IntVector indexes = new IntVector();
    }
}
