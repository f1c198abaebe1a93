/*
 * Chooses a subset solver by piece count: MeetInMiddleSolver up to
 * MeetInMiddleSolver.MaxBruteForcePieces and RandomRestartSolver above that. It then hands the
 * solver the piece sizes and target sum.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SubsetSolverFactory
{
    // Methods
    public static SubsetSolverBase CreateSolver(IntVector pieceSizes, int targetSum)
    {
        SubsetSolverBase solver;
        if (pieceSizes.GetCount() <= MeetInMiddleSolver.MaxBruteForcePieces)
        {
            solver = new MeetInMiddleSolver();
        }
        else
        {
            solver = new RandomRestartSolver();
        }
        solver.SetPieceSizes(pieceSizes);
        solver.SetTargetSum(targetSum);
        return solver;
    }
}
