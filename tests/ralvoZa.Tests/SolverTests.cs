using System;
using System.Globalization;
using System.Text.RegularExpressions;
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
            Assert.Contains("Goal is: 4" + Environment.NewLine, output);
        }

        // A machine period may stay empty: neither the delivery rows (RunMachineOptimization4
        // minimises its lots) nor the changeover rows (RunRealModel1, RunRealModel2) may force an
        // order into every period.
        [Fact]
        public void MachinePeriodsMayStayEmpty()
        {
            Assert.Equal(8, Lots(ProgramStart.Run("RunMachineOptimization4")));

            string model1 = ProgramStart.Run("RunRealModel1");
            Assert.Contains("Optimal solution found!", model1);
            Assert.InRange(Lots(model1), 1, 4 * 4 - 1);

            Assert.Contains("Optimal solution found!", ProgramStart.Run("RunRealModel2"));
        }

        // In RunMachineOptimization2, period 0 only reaches the machines' ready time, so nothing is
        // made in it, and a lot of order 2 (ready on day 2) starts after a period that ends by then.
        [Fact]
        public void NothingIsMadeBeforeItIsReady()
        {
            string output = ProgramStart.Run("RunMachineOptimization2");

            Assert.DoesNotMatch(@"x\(\d+,\d+,0\) = [1-9]", output);
            foreach (Match lot in Regex.Matches(output, @"y\(2,(\d+),(\d+)\) = 1"))
            {
                string previousEnd = "re(" + lot.Groups[1] + "," + (int.Parse(lot.Groups[2].Value) - 1) + ") = ";
                Assert.InRange(double.Parse(Regex.Match(output, Regex.Escape(previousEnd) + @"(\S+)").Groups[1].Value, CultureInfo.InvariantCulture), 2 - 1e-6, 1e9);
            }
        }

        static int Lots(string output) => Regex.Matches(output, @"y\(\d+,\d+,\d+\) = 1\b").Count;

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
