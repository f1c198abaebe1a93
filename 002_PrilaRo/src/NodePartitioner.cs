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

            int num = gclass28_0.method_32();
            while (num != -1)
            {
                sizes.Add(gclass28_0.method_42().method_32(num));
                indexes.Add(num);
                num = gclass28_0.vmethod_4(num);
            }
        }
        private void SelectNextGroup()
        {
            CollectPieces();

            SubsetSolverBase gclass = SolverFactory2.CreateSolver(sizes, gclass28_0.method_44());
            gclass.MinSpacing = gclass28_0.method_59();
            gclass.MaxWidth = gclass28_0.method_61();
            gclass.Solve();

            int num = gclass28_0.method_20(0);
            for (int i = 0; i < gclass.GetPieceCount(); i++)
            {
                if (gclass.IsSelected(i))
                {
                    gclass28_0.method_10(indexes.Get(i), num);
                }
            }
        }
        /// <summary>
        /// Selects groups until no pieces remain.
        /// </summary>
        protected override void Execute()
        {
            bool_0 = false;
            sizes.SetCapacity(gclass28_0.method_56());
            indexes.SetCapacity(gclass28_0.method_56());
            
            while (gclass28_0.method_34() > 0)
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
