// Stand-in for Microsoft Solver Foundation's SimplexSolver and SimplexSolverParams
// (Microsoft.SolverFoundation.Solvers): a linear model of rows and variables that is solved by
// SCIP through OR-Tools. LpSolveSolver and the symbolic Model are built on it.
using System;
using System.Collections.Generic;
using Google.OrTools.LinearSolver;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;

namespace Microsoft.SolverFoundation.Solvers
{
    public class SimplexSolverParams
    {
        // SCIP chooses its own cuts; the flag is kept for the callers.
        public bool MixedIntegerGenerateCuts { get; set; }
    }

    public class SimplexSolver : ILinearSolution
    {
        // Rows and variables share one vid space, numbered from 0 in creation order.
        private readonly List<bool> isRow = new List<bool>();
        private readonly List<double> lower = new List<double>();
        private readonly List<double> upper = new List<double>();
        private readonly List<bool> integral = new List<bool>();
        private readonly Dictionary<int, Dictionary<int, double>> rows = new Dictionary<int, Dictionary<int, double>>();
        private readonly List<double> values = new List<double>();
        private int goalRow = -1;
        private bool minimize = true;

        public LinearResult MipResult { get; private set; }

        /// <summary>
        /// The key is ignored and true is always returned, so a repeated key makes a new variable;
        /// Solver Foundation returns false and the existing vid for a key it already has.
        /// </summary>
        public bool AddVariable(object key, out int vid)
        {
            vid = Add(false);
            return true;
        }

        public bool AddRow(object key, out int vid)
        {
            vid = Add(true);
            rows[vid] = new Dictionary<int, double>();
            return true;
        }

        private int Add(bool row)
        {
            isRow.Add(row);
            lower.Add(double.NegativeInfinity);
            upper.Add(double.PositiveInfinity);
            integral.Add(false);
            return isRow.Count - 1;
        }

        public void SetBounds(int vid, Rational lo, Rational hi)
        {
            lower[vid] = lo.ToDouble();
            upper[vid] = hi.ToDouble();
        }

        public void SetIntegrality(int vid, bool integer)
        {
            integral[vid] = integer;
        }

        public void SetCoefficient(int row, int var, Rational value)
        {
            if (value.ToDouble() == 0)
                rows[row].Remove(var);
            else
                rows[row][var] = value.ToDouble();
        }

        /// <summary>
        /// Priority is ignored and a later call replaces the goal; Solver Foundation keeps several
        /// goals ranked by priority.
        /// </summary>
        public bool AddGoal(int row, int priority, bool minimize)
        {
            goalRow = row;
            this.minimize = minimize;
            return true;
        }

        public ILinearSolution Solve(SimplexSolverParams parameters)
        {
            using (Solver scip = Solver.CreateSolver("SCIP"))
            {
                var vars = new Dictionary<int, Variable>();
                for (int vid = 0; vid < isRow.Count; vid++)
                {
                    if (!isRow[vid])
                        vars[vid] = scip.MakeVar(lower[vid], upper[vid], integral[vid], "v" + vid);
                }
                foreach (var row in rows)
                {
                    if (double.IsInfinity(lower[row.Key]) && double.IsInfinity(upper[row.Key]))
                        continue;
                    Constraint c = scip.MakeConstraint(lower[row.Key], upper[row.Key], "r" + row.Key);
                    foreach (var entry in row.Value)
                        c.SetCoefficient(vars[entry.Key], entry.Value);
                }
                if (goalRow >= 0)
                {
                    Objective goal = scip.Objective();
                    foreach (var entry in rows[goalRow])
                        goal.SetCoefficient(vars[entry.Key], entry.Value);
                    if (minimize)
                        goal.SetMinimization();
                    else
                        goal.SetMaximization();
                }

                Solver.ResultStatus status = scip.Solve();
                MipResult = ToLinearResult(status);
                values.Clear();
                bool hasValues = status == Solver.ResultStatus.OPTIMAL || status == Solver.ResultStatus.FEASIBLE;
                for (int vid = 0; vid < isRow.Count; vid++)
                {
                    double value = 0;
                    if (hasValues && !isRow[vid])
                    {
                        value = vars[vid].SolutionValue();
                        if (integral[vid])
                            value = Math.Round(value);
                    }
                    values.Add(value);
                }
                return this;
            }
        }

        // A row's value is its activity; the goal row's activity is the objective value.
        public Rational GetValue(int vid)
        {
            if (vid >= values.Count)
                return 0;
            if (!isRow[vid])
                return values[vid];
            double sum = 0;
            foreach (var entry in rows[vid])
                sum += entry.Value * values[entry.Key];
            return sum;
        }

        private static LinearResult ToLinearResult(Solver.ResultStatus status)
        {
            switch (status)
            {
                case Solver.ResultStatus.OPTIMAL:
                    return LinearResult.Optimal;
                case Solver.ResultStatus.FEASIBLE:
                    return LinearResult.Feasible;
                case Solver.ResultStatus.INFEASIBLE:
                    return LinearResult.InfeasiblePrimal;
                case Solver.ResultStatus.UNBOUNDED:
                    return LinearResult.UnboundedPrimal;
                default:
                    return LinearResult.Invalid;
            }
        }
    }
}
