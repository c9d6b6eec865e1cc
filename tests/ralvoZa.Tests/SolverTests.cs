using Xunit;

namespace ralvoZa.Tests
{
    public class SolverTests
    {
        // J3: a scheduling model on the lp_solve plug-in, solved to its known optimum.
        [Fact]
        public void RealModel3ReachesItsOptimum()
        {
            string output = ProgramStart.Run("RunRealModel3");

            Assert.Contains("Optimal solution found!", output);
            Assert.Contains("Goal is: 31", output);
        }

        // RunRealModel2's own rows leave no feasible plan: the solver must not call it optimal.
        [Fact]
        public void InfeasibleModelIsNotReportedOptimal()
        {
            Assert.Contains("Not optimal solution found!", ProgramStart.Run("RunRealModel2"));
        }

        // J4: the Solver Foundation examples.
        [Fact]
        public void ExamplesPrintTheirOptima()
        {
            string lp = ProgramStart.Run("TestLPSolver");
            Assert.Contains("vz: 3500, sa: 2000", lp);
            Assert.Contains("92500", lp);

            string mip = ProgramStart.Run("TestMIPSolver");
            Assert.StartsWith("Optimal", mip);
            Assert.Contains("Project 0 is  selected.", mip);
            Assert.Contains("Project 1 is not  selected.", mip);
            Assert.Contains("Project 2 is  selected.", mip);
            Assert.Contains("Project 3 is  selected.", mip);
            Assert.Contains("Project 4 is not  selected.", mip);
            Assert.Contains("profit is: $3.4 million.", mip);
            Assert.Contains("expenditure is: $20 million.", mip);
        }
    }
}
