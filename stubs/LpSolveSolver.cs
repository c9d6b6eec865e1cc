// Stand-in for the lp_solve plug-in of Microsoft Solver Foundation
// (SolverFoundation.Plugin.LpSolve.LpSolveSolver): the same linear model as SimplexSolver, solved
// by SCIP through OR-Tools instead of lp_solve.
using Microsoft.SolverFoundation.Solvers;

namespace SolverFoundation.Plugin.LpSolve
{
    public class LpSolveSolver : SimplexSolver
    {
    }
}
