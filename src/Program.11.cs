/*
 * Builds and solves a small mixed-integer scheduling model in which order quantities are split
 * across machines, each machine running a fixed number of back-to-back periods that each hold at
 * most one order. All input data is hard-coded in lists. Every row's coefficients are looked up
 * from those lists by order and machine Id. Each period's end day chains from the machine's ready
 * day, adding production days plus setup hours converted to days, and is capped by the delivery
 * day of the order it holds. The objective minimizes the total setup hours of used slots, and
 * quantities and end times are printed only when the integer solve reports an optimal result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using SolverFoundation.Plugin.LpSolve;

namespace ralvoZa
{
    internal partial class Program
    {
        /// <summary>
        /// The whole model is local to this method, so changing the scenario means editing the list
        /// initializers below; Id values must agree across orders, machines, rates and setup times
        /// because every lookup joins on them.
        /// </summary>
        private static void RunMachineOptimizationWithSetupTime()
        {
            // Get the problem parameters
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> productionRates = new List<DailyProductionRate>();
            List<SetupTime> setupTimes = new List<SetupTime>();

            // Add orders
            orders.Add(new EOrder { Id = 0, ReadyToStartDay = 0, DeliveryDay = 4, Quantity = 120 });
            orders.Add(new EOrder { Id = 1, ReadyToStartDay = 0.5, DeliveryDay = 3, Quantity = 55 });
            orders.Add(new EOrder { Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 7.5, Quantity = 200 });
            orders.Add(new EOrder { Id = 3, ReadyToStartDay = 3, DeliveryDay = 8, Quantity = 150 });

            // Add machines
            machines.Add(new EMachine { Id = 0, ReadyToStartDay = 2 });
            machines.Add(new EMachine { Id = 1, ReadyToStartDay = 2.5 });
            machines.Add(new EMachine { Id = 2, ReadyToStartDay = 0.5 });
            machines.Add(new EMachine { Id = 3, ReadyToStartDay = 3 });

            // Add daily production rates
            // Machine 0
            productionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 0, Rate = 25 });
            productionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 1, Rate = 27 });
            productionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 2, Rate = 20 });
            productionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 3, Rate = 20 });
            // Machine 1
            productionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 0, Rate = 27 });
            productionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 1, Rate = 20 });
            productionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 2, Rate = 23 });
            productionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 3, Rate = 26 });
            // Machine 2
            productionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 0, Rate = 21 });
            productionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 1, Rate = 26 });
            productionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 2, Rate = 30 });
            productionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 3, Rate = 27 });
            // Machine 3
            productionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 0, Rate = 25 });
            productionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 1, Rate = 22 });
            productionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 2, Rate = 23 });
            productionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 3, Rate = 26 });

            // Add setup times
            // Machine 0
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 2, SetupTimeInHours = 1 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 3, SetupTimeInHours = 1 });
            // Machine 1
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 2, SetupTimeInHours = 4 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 3, SetupTimeInHours = 3 });
            // Machine 2
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 0, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 3, SetupTimeInHours = 2.5 });
            // Machine 3
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 0, SetupTimeInHours = 4.4 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 1, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 3, SetupTimeInHours = 3 });

            // Create a new solver
            LpSolveSolver solver = new LpSolveSolver();

            int taskNum = orders.Count;
            int machineNum = machines.Count;
            // Each machine gets this many slots, and since a slot holds one order, a machine can
            // run at most this many order runs.
            int periodNum = 4;
            // Big-M for xyBindingRow: it caps every x at M units, and the printout also uses it to
            // hide end times of that size or more.
            double M = 1000000;
            // Smallest quantity a slot may run once its y is 1.
            double lotSizeM = 10;

            // Create decision variables            
            int[,,] x = new int[taskNum, machineNum, periodNum];
            int[,,] y = new int[taskNum, machineNum, periodNum];
            int[,] w = new int[machineNum, periodNum];

            // Create constrain rows
            int[] taskWorkRows = new int[taskNum];
            int[,,] lotSizeRows = new int[taskNum, machineNum, periodNum];
            int[,,] xyBindingRows = new int[taskNum, machineNum, periodNum];
            int[,] noOverlapRows = new int[machineNum, periodNum];
            int[,] machinePeriodEndRows = new int[machineNum, periodNum];
            int[,] deliveryRows = new int[machineNum, periodNum];
            int[,] readyToProcessRows = new int[machineNum, periodNum];

            //Create x variables and bounds
            for (int i = 0; i < taskNum; i++)
            {
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        // Quantities are continuous, so one order may be split across several
                        // machines and periods.
                        solver.AddVariable("x(" + i + "," + j + "," + k + ")", out x[i, j, k]);
                        solver.SetBounds(x[i, j, k], 0, Rational.PositiveInfinity);
                    }
                }
            }

            //Create y variables and bounds
            for (int i = 0; i < taskNum; i++)
            {
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + k + ")", out y[i, j, k]);
                        solver.SetBounds(y[i, j, k], 0, 1);
                        // Integrality makes y a 0/1 choice, which turns the problem into a
                        // mixed-integer one whose MipResult is checked after solving.
                        solver.SetIntegrality(y[i, j, k], true);
                    }
                }
            }

            //Create w variables and bounds
            for (int i = 0; i < machineNum; i++)
            {
                for (int j = 0; j < periodNum; j++)
                {
                    solver.AddVariable("w(" + i + "," + j + ")", out w[i, j]);
                    // The chained equalities in machinePeriodEndRow already imply this bound,
                    // since every slot length x / rate + y * setup / 24 is non-negative with the
                    // positive rates given.
                    solver.SetBounds(w[i, j], machines[i].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            //=====Create Constrains======

            //Create taskWorkRows, sum of xijk = orderQuantity (every task must be finished)
            for (int i = 0; i < taskNum; i++)
            {
                solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRows[i]);
                // Equal bounds make this an equality: the slots across all machines and periods
                // must produce exactly the Quantity, e.g. 120 units for order 0.
                solver.SetBounds(taskWorkRows[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        solver.SetCoefficient(taskWorkRows[i], x[i, j, k], 1);
                    }
                }
            }

            //Create lotSizeRows, xijk - lotSizeM*yijk >= 0
            for (int i = 0; i < taskNum; i++)
            {
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        // The row value x - 10y must be at least 0, so a used slot runs at least
                        // 10 units, while an unused slot adds nothing beyond x >= 0.
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out lotSizeRows[i, j, k]);
                        solver.SetBounds(lotSizeRows[i, j, k], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRows[i, j, k], x[i, j, k], 1);
                        solver.SetCoefficient(lotSizeRows[i, j, k], y[i, j, k], -lotSizeM);
                    }
                }
            }

            //Create xyBindingRows, yijk - xijk/M >= 0
            for (int i = 0; i < taskNum; i++)
            {
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        // The row value y - x/M must be at least 0, so any positive x forces the
                        // integer y to 1 and x never exceeds M; together with lotSizeRow,
                        // quantities strictly between 0 and 10 become infeasible.
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out xyBindingRows[i, j, k]);
                        solver.SetBounds(xyBindingRows[i, j, k], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRows[i, j, k], x[i, j, k], -(1 / M));
                        solver.SetCoefficient(xyBindingRows[i, j, k], y[i, j, k], 1);
                    }
                }
            }

            //Create noOverlaopRows, sum of yijk <= 1
            for (int i = 0; i < machineNum; i++)
            {
                for (int j = 0; j < periodNum; j++)
                {
                    // Summing the y flags of all orders and capping at 1 leaves each slot with one
                    // order or none, which lets the delivery and ready-day rows pick out a single
                    // order's dates.
                    solver.AddRow("noOverlapRow(" + i + "," + j + ")", out noOverlapRows[i, j]);
                    solver.SetBounds(noOverlapRows[i, j], 0, 1);
                    for (int k = 0; k < taskNum; k++)
                    {
                        solver.SetCoefficient(noOverlapRows[i, j], y[k, i, j], 1);
                    }
                }
            }

            //Create machinePeriodEndRows
            for (int j = 0; j < machineNum; j++)
            {
                for (int k = 0; k < periodNum; k++)
                {
                    // Rearranged, the row says w(j,k) equals the slot's start plus the sum of x /
                    // rate plus the sum of y * setup / 24, where the start is the machine's ready
                    // day for period 0 and w(j,k-1) after that, so slots run back to back with no
                    // idle gap. For example, machine 2 (ready 0.5) running 52 units of order 1 at
                    // rate 26 with 3 hours setup in period 0 ends at 0.5 + 2 + 0.125 = 2.625.
                    solver.AddRow("machineTaskEndRow(" + j + "," + k + ")", out machinePeriodEndRows[j, k]);
                    // Only period 0 has a constant start, so the ready day moves into the row
                    // bounds; later periods carry w(j,k-1) as a coefficient instead.
                    if (k == 0)
                    {
                        solver.SetBounds(machinePeriodEndRows[j, k], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
                    }
                    else
                    {
                        //every period must start at a point 
                        solver.SetBounds(machinePeriodEndRows[j, k], 0, 0);
                    }
                    solver.SetCoefficient(machinePeriodEndRows[j, k], w[j, k], 1);
                    if (k > 0)
                    {
                        solver.SetCoefficient(machinePeriodEndRows[j, k], w[j, k - 1], -1);
                    }
                    for (int o = 0; o < taskNum; o++)
                    {
                        // The lookup matches on Id properties, not list positions, and
                        // FirstOrDefault yields 0 when no entry matches.
                        double productionRate = productionRates.Where(rate => rate.OrderId == orders[o].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();//every machine has a constant production rate                        
                        solver.SetCoefficient(machinePeriodEndRows[j, k], x[o, j, k], -1 / productionRate);
                        double setupTime = setupTimes.Where(time => time.OrderId == orders[o].Id && time.MachineId == machines[j].Id).Select(time => time.SetupTimeInHours).FirstOrDefault();
                        // Setup counts only when y is 1, so an empty slot has zero length and its
                        // end equals the previous period's end.
                        solver.SetCoefficient(machinePeriodEndRows[j, k], y[o, j, k], -setupTime / 24);
                    }
                }
            }

            //Create deliveryRows
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int k = 0; k < machineNum; k++)
            {
                for (int j = 0; j < periodNum; j++)
                {
                    // When order i runs in this period, the period must end by that order's
                    // DeliveryDay. Because noOverlapRow allows only one y per period, the sum
                    // picks out that single order's due day. A period with no order is only
                    // capped at largeNumber, twice the latest delivery day.
                    solver.AddRow("deliveryRow(" + k + "," + j + ")", out deliveryRows[k, j]);
                    // Worked case: with order 3 (due 8) in the slot the row reads -w + (8 - 16) >=
                    // -16, i.e. w <= 8; with no order it reads w <= 16.
                    solver.SetBounds(deliveryRows[k, j], -largeNumber, Rational.PositiveInfinity);
                    solver.SetCoefficient(deliveryRows[k, j], w[k, j], -1);
                    for (int i = 0; i < taskNum; i++)
                    {
                        solver.SetCoefficient(deliveryRows[k, j], y[i, k, j], orders[i].DeliveryDay - largeNumber);
                    }
                }
            }

            //Create readyToProcessRows
            for (int i = 0; i < machineNum; i++)
            {
                for (int j = 0; j < periodNum; j++)
                {
                    // The row requires the ready day of the order in this slot to be no later than
                    // the slot's start, which is w(i,j-1) for later periods and the machine's
                    // ready day for period 0. For example, order 3 (ready 3) cannot take period 0
                    // on machine 0 (ready 2) but can on machine 3 (ready 3). An empty slot gives 0
                    // <= start, which holds because w is at least the non-negative machine ready
                    // day.
                    solver.AddRow("readyToProcessRow(" + i + "," + j + ")", out readyToProcessRows[i, j]);
                    if (j > 0)
                    {
                        solver.SetCoefficient(readyToProcessRows[i, j], w[i, j - 1], -1);
                        solver.SetBounds(readyToProcessRows[i, j], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        solver.SetBounds(readyToProcessRows[i, j], Rational.NegativeInfinity, machines[i].ReadyToStartDay);
                    }
                    for (int k = 0; k < taskNum; k++)
                    {
                        solver.SetCoefficient(readyToProcessRows[i, j], y[k, i, j], orders[k].ReadyToStartDay);
                    }
                }
            }

            //Create goal row
            int goalRow = 0;
            // AddGoal with priority 0 and true minimizes this row, whose coefficients are the
            // setup hours of each used slot, so the optimum favors fewer runs and machines with
            // short setups while quantities and end times only need to satisfy the rows.
            solver.AddRow("goalRow", out goalRow);
            solver.AddGoal(goalRow, 0, true);
            //Minimized the total setup time
            for (int i = 0; i < taskNum; i++)
            {
                for (int j = 0; j < machineNum; j++)
                {
                    for (int k = 0; k < periodNum; k++)
                    {
                        double setupTime = setupTimes.Where(time => time.OrderId == orders[i].Id && time.MachineId == machines[j].Id).Select(time => time.SetupTimeInHours).FirstOrDefault();
                        solver.SetCoefficient(goalRow, y[i, j, k], setupTime);
                    }
                }
            }

            //===Solve the Problem===
            Console.WriteLine("Start optimal solution searching...");
            var simplexParams = new SimplexSolverParams();
            // Turns on cut generation in the mixed-integer search; the parameters object is passed
            // straight to this solver's Solve.
            simplexParams.MixedIntegerGenerateCuts = true;
            var aSolution = solver.Solve(simplexParams);
            // Any status other than Optimal, including a feasible but unproven one, skips the
            // printout and reaches the failure message.
            if (aSolution.MipResult == LinearResult.Optimal)
            // Check if the model is optimal
            {
                Console.WriteLine("Optimal solution found!");
                // Output the valie of decision variables                
                for (int i = 0; i < taskNum; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < machineNum; j++)
                    {
                        // The same Id-based lookup as in the period end rows, repeated here only
                        // for display.
                        double productionRate = productionRates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + productionRate);
                        for (int k = 0; k < periodNum; k++)
                        {
                            var xValue = solver.GetValue(x[i, j, k]);
                            var yValue = solver.GetValue(y[i, j, k]);
                            var wValue = solver.GetValue(w[j, k]);
                            string wValueString = "";
                            // End times whose magnitude reaches M print as an empty string.
                            if (Math.Abs(wValue.ToDouble()) < M)
                            {
                                wValueString = wValue.ToDouble() + "";
                            }
                            Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(xValue.ToDouble())
                                + "; y(" + i + "," + j + "," + k + ") = " + yValue
                                + "; Period " + k + " end at " + wValueString);
                        }
                    }
                }
                // Pauses for Enter only after a successful solve, and the return keeps the failure
                // message from printing.
                Console.ReadLine();
                return;
            }
            // Reached only when MipResult is not Optimal; no variable values are printed in that
            // case.
            Console.WriteLine("Not optimal solution found!");
        }
    }
}
