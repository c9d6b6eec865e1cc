// Stand-in for Microsoft Solver Foundation's Services (Microsoft.SolverFoundation.Services): the
// solve outcome, and a small symbolic model (SolverContext, Model, Decision, Term, Report) that is
// turned into a SimplexSolver linear model and solved by SCIP through OR-Tools.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Solvers;

namespace Microsoft.SolverFoundation.Services
{
    public enum LinearResult
    {
        Invalid,
        Optimal,
        Feasible,
        InfeasiblePrimal,
        UnboundedPrimal
    }

    public interface ILinearSolution
    {
        LinearResult MipResult { get; }
    }

    public enum GoalKind
    {
        Minimize,
        Maximize
    }

    public class Domain
    {
        internal readonly double Lower;

        private Domain(double lower)
        {
            Lower = lower;
        }

        /// <summary>
        /// Only RealNonnegative exists here, and every decision is continuous; Solver Foundation
        /// also offers integer, boolean and bounded real domains.
        /// </summary>
        public static readonly Domain RealNonnegative = new Domain(0);
    }

    public class Directive
    {
    }

    public class SimplexDirective : Directive
    {
    }

    /// <summary>
    /// A linear expression over decisions, or, once compared with a number, a constraint
    /// lower &lt;= expression &lt;= upper. A chain like 0 &lt;= x &lt;= 9 bounds it on both sides.
    /// </summary>
    public class Term
    {
        internal readonly Dictionary<Decision, double> Coefficients = new Dictionary<Decision, double>();
        internal double Constant;
        internal double Lower = double.NegativeInfinity;
        internal double Upper = double.PositiveInfinity;
        internal bool IsConstraint;

        private Term Copy()
        {
            var t = new Term { Constant = Constant, Lower = Lower, Upper = Upper, IsConstraint = IsConstraint };
            foreach (var entry in Coefficients)
                t.Coefficients[entry.Key] = entry.Value;
            return t;
        }

        public static Term operator +(Term a, Term b)
        {
            var t = a.Copy();
            t.Constant += b.Constant;
            foreach (var entry in b.Coefficients)
            {
                double c;
                t.Coefficients.TryGetValue(entry.Key, out c);
                t.Coefficients[entry.Key] = c + entry.Value;
            }
            return t;
        }

        public static Term operator *(double k, Term a)
        {
            var t = new Term { Constant = k * a.Constant };
            foreach (var entry in a.Coefficients)
                t.Coefficients[entry.Key] = k * entry.Value;
            return t;
        }

        public static Term operator <=(Term a, double hi)
        {
            var t = a.Copy();
            t.IsConstraint = true;
            t.Upper = hi;
            return t;
        }

        public static Term operator >=(Term a, double lo)
        {
            var t = a.Copy();
            t.IsConstraint = true;
            t.Lower = lo;
            return t;
        }

        public static Term operator <=(double lo, Term a)
        {
            return a >= lo;
        }

        public static Term operator >=(double hi, Term a)
        {
            return a <= hi;
        }
    }

    public class Decision : Term
    {
        internal readonly Domain Domain;
        internal readonly string Name;
        internal double Value;

        public Decision(Domain domain, string name)
        {
            Domain = domain;
            Name = name;
            Coefficients[this] = 1;
        }

        public override string ToString()
        {
            return ((Rational)Value).ToString();
        }
    }

    public class Model
    {
        internal readonly List<Decision> Decisions = new List<Decision>();
        internal readonly List<Term> Constraints = new List<Term>();
        internal string GoalName;
        internal GoalKind GoalKind;
        internal Term Goal;

        public void AddDecisions(params Decision[] decisions)
        {
            Decisions.AddRange(decisions);
        }

        /// <summary>
        /// The name is dropped here; Solver Foundation keeps it as the constraint's name in the
        /// model.
        /// </summary>
        public void AddConstraints(string name, params Term[] constraints)
        {
            Constraints.AddRange(constraints);
        }

        public void AddGoal(string name, GoalKind kind, Term goal)
        {
            GoalName = name;
            GoalKind = kind;
            Goal = goal;
        }
    }

    public class SolverContext
    {
        private static readonly SolverContext context = new SolverContext();
        private Model model;

        public static SolverContext GetContext()
        {
            return context;
        }

        public Model CreateModel()
        {
            model = new Model();
            return model;
        }

        /// <summary>
        /// Directives are ignored here and the model always goes to SimplexSolver; in Solver
        /// Foundation they choose and tune the solver that runs.
        /// </summary>
        public Solution Solve(params Directive[] directives)
        {
            var solver = new SimplexSolver();
            var vids = new Dictionary<Decision, int>();
            foreach (var d in model.Decisions)
            {
                int vid;
                solver.AddVariable(d.Name, out vid);
                solver.SetBounds(vid, d.Domain.Lower, Rational.PositiveInfinity);
                vids[d] = vid;
            }
            foreach (var c in model.Constraints)
            {
                int row = AddRow(solver, vids, c);
                solver.SetBounds(row, c.Lower - c.Constant, c.Upper - c.Constant);
            }
            int goalRow = AddRow(solver, vids, model.Goal);
            solver.AddGoal(goalRow, 0, model.GoalKind == GoalKind.Minimize);

            var result = solver.Solve(new SimplexSolverParams()).MipResult;
            foreach (var d in model.Decisions)
                d.Value = solver.GetValue(vids[d]).ToDouble();
            double goal = solver.GetValue(goalRow).ToDouble() + model.Goal.Constant;
            return new Solution(new Report(result, model, goal));
        }

        private static int AddRow(SimplexSolver solver, Dictionary<Decision, int> vids, Term term)
        {
            int row;
            solver.AddRow(null, out row);
            foreach (var entry in term.Coefficients)
                solver.SetCoefficient(row, vids[entry.Key], entry.Value);
            return row;
        }
    }

    public class Solution
    {
        private readonly Report report;

        internal Solution(Report report)
        {
            this.report = report;
        }

        public Report GetReport()
        {
            return report;
        }
    }

    public class Report
    {
        private readonly string text;

        internal Report(LinearResult result, Model model, double goal)
        {
            var sb = new StringBuilder();
            sb.AppendLine("===Solver Foundation Service Report===");
            sb.AppendLine("Solver: SCIP through OR-Tools");
            sb.AppendLine("Solution Quality: " + result);
            sb.AppendLine("===Solution Details===");
            sb.AppendLine("Goals:");
            sb.AppendLine(model.GoalName + ": " + (Rational)goal);
            sb.AppendLine("Decisions:");
            foreach (var d in model.Decisions)
                sb.AppendLine(d.Name + ": " + d);
            text = sb.ToString();
        }

        public override string ToString()
        {
            return text;
        }
    }
}
