/*
 * Builds and solves a small mixed-integer scheduling model with the lp_solve-backed Solver
 * Foundation solver, using hard-coded orders, machines, daily rates and setup hours. Each machine
 * gets five sequential slots, modelled by quantity variables x, slot-usage binaries y and
 * cumulative slot end times w. Rows tie these together: each order's quantity is split across
 * slots, and x and y are linked by lot-size bounds. Each slot holds at most one order, and w
 * chains from the machine's ready day through processing and setup time. A used slot must end by
 * its order's delivery day and start no earlier than its ready day, and the objective minimizes
 * total setup hours of used slots.
 */
using System;
using System.ServiceModel;
using ralvoZa;
using SolverFoundation.Plugin.LpSolve;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using System.Collections.Generic;
using System.Linq;

namespace ralvoZa
{
    internal partial class Program
    {

        #region Machine Optimization
        /// <summary>
        /// All data is local, so each call rebuilds the model from scratch and only writes results
        /// to the console.
        /// </summary>
        private static void RunMachineOptimizationWithSetuptime2()
        {
            // Rate and setup entries are matched to orders and machines by Id, while the model's
            // indices i and j are list positions.
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> rates = new List<DailyProductionRate>();
            List<SetupTime> setupTimes = new List<SetupTime>();

            // Days are fractional and share one unit with machine ready days and w, so they can be
            // compared directly in the rows below.
            orders.Add(new EOrder() { Id = 0, ReadyToStartDay = 0, DeliveryDay = 5.5, Quantity = 100 });
            orders.Add(new EOrder() { Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 9, Quantity = 200 });
            orders.Add(new EOrder() { Id = 3, ReadyToStartDay = 3, DeliveryDay = 9.5, Quantity = 150 });

            // A machine's ReadyToStartDay is both the lower bound of its w variables and the fixed
            // start of its first period.
            machines.Add(new EMachine() { Id = 0, ReadyToStartDay = 2 });
            machines.Add(new EMachine() { Id = 1, ReadyToStartDay = 2.5 });
            machines.Add(new EMachine() { Id = 2, ReadyToStartDay = 0.5 });

            // Rate is units per day, so 100 units at rate 20 take 100 / 20 = 5 days.
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 0, Rate = 20 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 1, Rate = 25 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 2, Rate = 18 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 3, Rate = 19 });

            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 0, Rate = 24 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 1, Rate = 19 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 2, Rate = 20 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 3, Rate = 21 });

            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 0, Rate = 18 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 1, Rate = 20 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 2, Rate = 26 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 3, Rate = 22 });

            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 0, Rate = 20 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 1, Rate = 18 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 2, Rate = 20 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 3, Rate = 23 });

            // Setup times are in hours: the timing rows divide them by 24 to get days, while the
            // goal uses the hours directly.
            setupTimes.Add(new SetupTime() { MachineId = 0, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime() { MachineId = 0, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime() { MachineId = 0, OrderId = 2, SetupTimeInHours = 1 });
            setupTimes.Add(new SetupTime() { MachineId = 0, OrderId = 3, SetupTimeInHours = 1 });

            setupTimes.Add(new SetupTime() { MachineId = 1, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime() { MachineId = 1, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime() { MachineId = 1, OrderId = 2, SetupTimeInHours = 4 });
            setupTimes.Add(new SetupTime() { MachineId = 1, OrderId = 3, SetupTimeInHours = 3 });

            setupTimes.Add(new SetupTime() { MachineId = 2, OrderId = 0, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime() { MachineId = 2, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime() { MachineId = 2, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime() { MachineId = 2, OrderId = 3, SetupTimeInHours = 2.5 });

            setupTimes.Add(new SetupTime() { MachineId = 3, OrderId = 0, SetupTimeInHours = 4.4 });
            setupTimes.Add(new SetupTime() { MachineId = 3, OrderId = 1, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime() { MachineId = 3, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime() { MachineId = 3, OrderId = 3, SetupTimeInHours = 3 });

            // Variables, rows and the goal are all registered on this one instance, and the
            // integer ids it returns through out parameters are the only handles used later to set
            // coefficients and read values.
            LpSolveSolver solver = new LpSolveSolver();

            var machineNumber = machines.Count;
            var orderNumber = orders.Count;
            // Each machine gets this many sequential slots, and each slot holds at most one order,
            // which caps how many lots a machine can run.
            var periodNumber = 5; //五天
            // Big-M for the x ≤ M·y link; it must exceed any order quantity or it would cap lot
            // sizes, and it is also the print threshold for w.
            var M = 1000000d;//很大的数
            // Minimum lot size: a used slot must carry at least 10 units, so y cannot be 1 with a
            // near-zero x.
            var epsilon = 10d;//很小的数


            #region Create Variables

            // x(i, j, k) = Part of lot i processed on machine j in period k.
            var x = new int[orderNumber, machineNumber, periodNumber];
            for (int i = 0; i < orderNumber; i++)
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        solver.AddVariable("x(" + i + "," + j + "," + k + ")", out x[i, j, k]);
                        solver.SetBounds(x[i, j, k], 0, Rational.PositiveInfinity);
                    }

            // y marks that order i occupies slot k on machine j, and it is the only way setup time
            // enters timing and cost.
            var y = new int[orderNumber, machineNumber, periodNumber];
            for (int i = 0; i < orderNumber; i++)
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + k + ")", out y[i, j, k]);
                        solver.SetBounds(y[i, j, k], 0, 1);
                        solver.SetIntegrality(y[i, j, k], true);
                    }


            //w(j,k) the end of period k on machine j
            int[,] w = new int[machineNumber, periodNumber];
            // w is a cumulative clock per machine: w(j,k) is the day on which slot k finishes.
            for (int j = 0; j < machineNumber; j++)
                for (int k = 0; k < periodNumber; k++)
                {
                    solver.AddVariable("w(" + j + "," + k + ")", out w[j, k]);
                    // This bound only keeps w at or after the ready day; the chaining rows below
                    // fix its actual value.
                    solver.SetBounds(w[j, k], machines[j].ReadyToStartDay, Rational.PositiveInfinity);
                    
                }

            #endregion


            #region Create Constraints

            //约束1 taskWorkRow(i)
            int[] taskWorkRow = new int[orderNumber];
            // Lower and upper bound are both Quantity, making this an equality, so the sum of
            // x(i,·,·) over every machine and period equals the order quantity exactly, and an
            // order may be split across slots and machines.
            for (int i = 0; i < orderNumber; i++)
            {
                solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
                solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        solver.SetCoefficient(taskWorkRow[i], x[i, j, k], 1);
                    }
            }

            //lotSizeRow(i,j,k)
            //x(i,j,k) >= y(i,j,k)*epsilon

            var lotSizeRow_xitly = new int[orderNumber, machineNumber, periodNumber];
            // Encodes x − epsilon·y ≥ 0: with y = 1 the slot must carry at least epsilon units,
            // and with y = 0 it reduces to x ≥ 0.
            for (int i = 0; i < orderNumber; i++)
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out lotSizeRow_xitly[i, j, k]);
                        solver.SetBounds(lotSizeRow_xitly[i, j, k], 0, Rational.PositiveInfinity);

                        solver.SetCoefficient(lotSizeRow_xitly[i, j, k], x[i, j, k], 1);
                        solver.SetCoefficient(lotSizeRow_xitly[i, j, k], y[i, j, k], -epsilon);
                    }
            

            //x(i,j,k) <= y(i,j,k)*M
            var lotSizeRow_xitbm = new int[orderNumber, machineNumber, periodNumber];
            // Encodes y − x/M ≥ 0, i.e. x ≤ M·y, so any positive x forces y to 1, and production
            // cannot happen in a slot without paying its setup.
            for (int i = 0; i < orderNumber; i++)
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out lotSizeRow_xitbm[i, j, k]);
                        solver.SetBounds(lotSizeRow_xitbm[i, j, k], 0, Rational.PositiveInfinity);

                        solver.SetCoefficient(lotSizeRow_xitbm[i, j, k], x[i, j, k], -1d/M);
                        solver.SetCoefficient(lotSizeRow_xitbm[i, j, k], y[i, j, k], 1);
                    }
            


            //保证每个period one order
            var noOverlap = new int[machineNumber, periodNumber];
            // Bounding the sum of y to [0,1] leaves each slot empty or holding one order, which
            // lets the delivery and ready rows pick out a single order's dates.
            for (int j = 0; j < machineNumber; j++)
                for (int k = 0; k < periodNumber; k++)
                {
                    solver.AddRow("noOverlapRow(" + j + "," + k + ")", out noOverlap[j, k]);
                    solver.SetBounds(noOverlap[j, k], 0, 1);
                    for (int i = 0; i < orderNumber; i++)
                    {
                        solver.SetCoefficient(noOverlap[j, k], y[i, j, k], 1);
                    }
                }

            //machine start at ready to start date
            #region Machine
            var machineTaskBeginRow = new int[machineNumber, periodNumber];

            // Timing chain: w(j,k) − w(j,k−1) − Σ x/rate − Σ (setup/24)·y equals the machine's
            // ready day for k = 0 and 0 otherwise. Example: order Id 0 on machine 0 with x = 100,
            // rate 20 and 2 h setup gives w(0,0) = 2 + 5 + 0.083 = 7.083.
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < periodNumber; k++)
                {
                    solver.AddRow("machineTaskEndRow(" + j + "," + k + ")", out machineTaskBeginRow[j, k]);
                    if (k == 0)
                    {
                        solver.SetBounds(machineTaskBeginRow[j, k], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
                    }
                    else
                    {
                        // A right-hand side of 0 makes each slot start exactly where the previous
                        // one ended, so no idle gap is possible and an empty slot has zero length.
                        solver.SetBounds(machineTaskBeginRow[j, k], 0, 0);
                    }

                    //w(j,k)
                    solver.SetCoefficient(machineTaskBeginRow[j, k], w[j, k], 1);
                    //w(j,k-1)
                    if (k > 0)
                    {
                        solver.SetCoefficient(machineTaskBeginRow[j, k], w[j, k - 1], -1);
                    }

                    //x(i,j,k)
                    for (int i = 0; i < orderNumber; i++)
                    {
                        // Lookups use Id values rather than list indices; the order at index 1 has
                        // Id 2.
                        double productionRate = rates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();

                        // A coefficient of −1/rate turns units into days of processing.
                        solver.SetCoefficient(machineTaskBeginRow[j, k], x[i, j, k], -1.0 / productionRate);

                        double setuptime = setupTimes.Where(setupTime => setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();

                        // Setup is charged only when y = 1, and dividing hours by 24 keeps it in
                        // the same day units as w.
                        solver.SetCoefficient(machineTaskBeginRow[j, k], y[i, j, k], -(setuptime) / 24.0);

                    }
                    
                }
            }
            #endregion

            //end at delivery date
            var deliveryRow = new int[machineNumber, periodNumber];
            // Twice the latest delivery day, 9.5 · 2 = 19 with these orders; it acts as the
            // deadline of an empty slot.
            var largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int j = 0; j < machineNumber; j++)
                for (int k = 0; k < periodNumber; k++)
                {
                    solver.AddRow("deliveryRow(" + j + "," + k + ")", out deliveryRow[j, k]);
                    // The row reads −w + Σ (d − L)·y ≥ −L, i.e. w ≤ L + Σ (d − L)·y. With order Id
                    // 0 chosen this gives w ≤ 19 + (5.5 − 19) = 5.5; with no order chosen it gives
                    // w ≤ 19.
                    solver.SetBounds(deliveryRow[j, k], -largeNumber, Rational.PositiveInfinity);
                    //- w(j,k)
                    solver.SetCoefficient(deliveryRow[j, k], w[j, k], -1);
                    for (int i = 0; i < orderNumber; i++)
                    {
                        //+ (d(i) - largeNumber)y(i,j,k), so an empty period is only capped at largeNumber
                        solver.SetCoefficient(deliveryRow[j, k], y[i, j, k], orders[i].DeliveryDay - largeNumber);
                    }
                }

            //not processed until all orders are ready
            var beginDateRow = new int[machineNumber, periodNumber];
            // Ready row: Σ ready·y ≤ slot start, where the start is w(j,k−1) for k > 0 and the
            // machine's ready day for k = 0. With at most one y set, the chosen order's ready day
            // cannot exceed the slot start, and an empty slot gives 0 ≤ start.
            for (int j = 0; j < machineNumber; j++)
                for (int k = 0; k < periodNumber; k++)
                {
                    solver.AddRow("readyToProcessRow(" + j + "," + k + ")", out beginDateRow[j, k]);
                    if (k > 0)
                    {
                        // Moving w(j,k−1) to the left side with −1 lets the upper bound be 0.
                        solver.SetCoefficient(beginDateRow[j, k], w[j, k-1], -1);
                        solver.SetBounds(beginDateRow[j, k], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // The first slot has no previous w, so the machine's ready day is the
                        // constant bound; order Id 3 (ready 3) therefore cannot use slot 0 on
                        // machine 0 (ready 2).
                        solver.SetBounds(beginDateRow[j, k], Rational.NegativeInfinity, machines[j].ReadyToStartDay);
                    }
                    
                    for (int i = 0; i < orderNumber; i++)
                    {
                        solver.SetCoefficient(beginDateRow[j, k], y[i, j, k], orders[i].ReadyToStartDay);
                    }
                }

            #endregion


            #region Create Goal

            // Minimize the sum of the row we just created (Goal #0).
            int goalRow;
            // An unbounded row serving only as the objective expression.
            solver.AddRow("goalRow", out goalRow);
            // Registers goalRow as the goal of priority 0, with minimize set to true.
            solver.AddGoal(goalRow, 0, true);


            // Only y carries cost, weighted by setup hours; x and w are absent, so finish times do
            // not affect which feasible schedule is chosen.
            for (int i = 0; i < orderNumber; i++)
                for (int j = 0; j < machineNumber; j++)
                    for (int k = 0; k < periodNumber; k++)
                    {
                        double setuptime = setupTimes.Where(setupTime => setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                        solver.SetCoefficient(goalRow, y[i, j, k], setuptime);
                    }
            #endregion


            // Solve the model
            Console.WriteLine("Start optimal solution searching...");
            // Enables cut generation for the mixed-integer search; these parameters are passed to
            // Solve.
            var par = new SimplexSolverParams();
            par.MixedIntegerGenerateCuts = true;
            var solution = solver.Solve(par);

            // Write out solver result and the assigned values for the task variables.
            if (solution.MipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                // Output is listed by list index, so "Order(1)" is the order with Id 2.
                for (int i = 0; i < orderNumber; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < machineNumber; j++)
                    {
                        double productionRate = rates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + productionRate);
                        for (int k = 0; k < periodNumber; k++)
                        {
                            // w depends only on machine and period, so the same end time is
                            // printed again under each order.
                            Rational xitk = solver.GetValue(x[i, j, k]);
                            Rational yitk = solver.GetValue(y[i, j, k]);
                            Rational witk = solver.GetValue(w[j, k]);

                            string maxString = "";
                            // Only w values whose magnitude is below M are printed; otherwise the
                            // end time is left blank.
                            if (Math.Abs(witk.ToDouble()) < M)
                            {
                                maxString = witk.ToDouble()+"";
                            }

                            // x is rounded to whole units for display only; y is printed in its
                            // Rational text form.
                            Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(xitk.ToDouble()) +
                                "; y(" + i + "," + j + "," + k + ") = " + yitk.ToString() +
                                "; Period " + k + " end at " + maxString);
                        }

                    }
                }
            }
            else
            {
                // Reached for any MipResult other than Optimal, in which case no variable values
                // are printed.
                Console.WriteLine("Not optimal solution found!");
            }
        }
        #endregion
    }
}
