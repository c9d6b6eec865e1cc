/*
 * Builds and solves a mixed-integer program that splits four hard-coded orders across four
 * machines with four periods each, then prints the schedule. Each order-machine-period slot gets a
 * continuous quantity variable plus binary scheduled, start and stop flags, and each
 * machine-period gets a continuous end-day variable. Row groups tie quantities to the flags, chain
 * end days through a machine's periods, and bound those days by delivery and ready days. The goal
 * charges setup hours whenever a run of an order starts, and the variable values are printed only
 * on an optimal result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LostNFoundServer;
using SolverFoundation.Plugin.LpSolve;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Solvers;

namespace ralvoZa {

    partial class Program {
        /// <summary>
        /// Takes no input and returns nothing; all data is built inline, and the only output is
        /// console text, with a wait for Enter after an optimal solve.
        /// </summary>
        static void RunModel7()
        {
            // Number of periods per machine. Every machine-period holds at most one order, so
            // four periods give four slots per machine.
            const int H = 4;
            // Caps a slot's quantity through xyBindingRow (quantity <= BigM · y) and also serves
            // as the print cutoff for end days.
            const double BigM = 1000000;
            // Not used as a ratio here: lotSizeRow multiplies y by it, so a scheduled slot must
            // carry at least 10 units.
            const double dayToHourRatio = 10;

            #region Ordnung und Maschinen in die Liste einfügen
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> r = new List<DailyProductionRate>();
            // r holds units produced per day and x holds setup hours, both per machine-order pair.
            // The solver variables printed as "x(...)" are dayStartVars, not this list.
            List<SetupTime> x = new List<SetupTime>();

            // ReadyToStartDay and DeliveryDay are in days and Quantity is in units, matching the
            // day-based end-time rows below.
            orders.Add(new EOrder { Id = 0, ReadyToStartDay = 0, DeliveryDay = 4, Quantity = 120 });
            orders.Add(new EOrder { Id = 1, ReadyToStartDay = 0.5, DeliveryDay = 3, Quantity = 55 });
            orders.Add(new EOrder { Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 7.5, Quantity = 200 });
            orders.Add(new EOrder { Id = 3, ReadyToStartDay = 3, DeliveryDay = 8, Quantity = 150 });

            // A machine's ReadyToStartDay is the lower bound of its end-day variables, the start
            // of its time chain, and the ready limit for period 0.
            machines.Add(new EMachine { Id = 0, ReadyToStartDay = 2 });
            machines.Add(new EMachine { Id = 1, ReadyToStartDay = 2.5 });
            machines.Add(new EMachine { Id = 2, ReadyToStartDay = 0.5 });
            machines.Add(new EMachine { Id = 3, ReadyToStartDay = 3 });

            // All 16 machine-order pairs are present. Lookups below match on Id, and each Id here
            // equals its list index.
            r.Add(new DailyProductionRate { MachineId = 0, OrderId = 0, Rate = 25 });
            r.Add(new DailyProductionRate { MachineId = 0, OrderId = 1, Rate = 27 });
            r.Add(new DailyProductionRate { MachineId = 0, OrderId = 2, Rate = 20 });
            r.Add(new DailyProductionRate { MachineId = 0, OrderId = 3, Rate = 20 });

            r.Add(new DailyProductionRate { MachineId = 1, OrderId = 0, Rate = 27 });
            r.Add(new DailyProductionRate { MachineId = 1, OrderId = 1, Rate = 20 });
            r.Add(new DailyProductionRate { MachineId = 1, OrderId = 2, Rate = 23 });
            r.Add(new DailyProductionRate { MachineId = 1, OrderId = 3, Rate = 26 });

            r.Add(new DailyProductionRate { MachineId = 2, OrderId = 0, Rate = 21 });
            r.Add(new DailyProductionRate { MachineId = 2, OrderId = 1, Rate = 26 });
            r.Add(new DailyProductionRate { MachineId = 2, OrderId = 2, Rate = 30 });
            r.Add(new DailyProductionRate { MachineId = 2, OrderId = 3, Rate = 27 });

            r.Add(new DailyProductionRate { MachineId = 3, OrderId = 0, Rate = 25 });
            r.Add(new DailyProductionRate { MachineId = 3, OrderId = 1, Rate = 22 });
            r.Add(new DailyProductionRate { MachineId = 3, OrderId = 2, Rate = 23 });
            r.Add(new DailyProductionRate { MachineId = 3, OrderId = 3, Rate = 26 });

            // Hours are divided by 24 when added to end days, but enter the objective as raw
            // hours.
            x.Add(new SetupTime { MachineId = 0, OrderId = 0, SetupTimeInHours = 2 });
            x.Add(new SetupTime { MachineId = 0, OrderId = 1, SetupTimeInHours = 3 });
            x.Add(new SetupTime { MachineId = 0, OrderId = 2, SetupTimeInHours = 1 });
            x.Add(new SetupTime { MachineId = 0, OrderId = 3, SetupTimeInHours = 1 });

            x.Add(new SetupTime { MachineId = 1, OrderId = 0, SetupTimeInHours = 2 });
            x.Add(new SetupTime { MachineId = 1, OrderId = 1, SetupTimeInHours = 3 });
            x.Add(new SetupTime { MachineId = 1, OrderId = 2, SetupTimeInHours = 4 });
            x.Add(new SetupTime { MachineId = 1, OrderId = 3, SetupTimeInHours = 3 });

            x.Add(new SetupTime { MachineId = 2, OrderId = 0, SetupTimeInHours = 3.5 });
            x.Add(new SetupTime { MachineId = 2, OrderId = 1, SetupTimeInHours = 3 });
            x.Add(new SetupTime { MachineId = 2, OrderId = 2, SetupTimeInHours = 3 });
            x.Add(new SetupTime { MachineId = 2, OrderId = 3, SetupTimeInHours = 2.5 });

            x.Add(new SetupTime { MachineId = 3, OrderId = 0, SetupTimeInHours = 4.4 });
            x.Add(new SetupTime { MachineId = 3, OrderId = 1, SetupTimeInHours = 3.5 });
            x.Add(new SetupTime { MachineId = 3, OrderId = 2, SetupTimeInHours = 3 });
            x.Add(new SetupTime { MachineId = 3, OrderId = 3, SetupTimeInHours = 3 });
            #endregion


            //Model building
            #region Model building related code
            SolverFoundation.Plugin.LpSolve.LpSolveSolver solver = new LpSolveSolver();

            //Constants
            int numOrders = orders.Count;
            int numMachines = machines.Count;
            // Period count equals H, so the order-machine-period slot space is 4 × 4 × 4 = 64.
            int numPeriods = H;

            //Variables
            int[,,] dayStartVars = new int[numOrders, numMachines, numPeriods];
            // y(i,j,d) = 1 when order i occupies period d of machine j.
            int[,,] isScheduledVars = new int[numOrders, numMachines, numPeriods];
            // w(j,d) is the day on which period d of machine j ends.
            int[,] subEndVars = new int[numMachines, numPeriods];

            // z1 flags a start, where y rises from 0 to 1 between consecutive periods; z2 flags a
            // stop, where y falls. See changeStyleRow.
            int[,,] z1Vars = new int[numOrders, numMachines, numPeriods];
            int[,,] z2Vars = new int[numOrders, numMachines, numPeriods];

            //export variables
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        // AddVariable hands back a solver index through out. Every row below
                        // refers to variables only by these stored indices.
                        solver.AddVariable("x(" + i + "," + j + "," + d + ")", out dayStartVars[i, j, d]);
                        solver.SetBounds(dayStartVars[i, j, d], 0, Rational.PositiveInfinity);
                    }
                }
            }
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + d + ")", out isScheduledVars[i, j, d]);
                        solver.SetBounds(isScheduledVars[i, j, d], 0, 1);
                        solver.SetIntegrality(isScheduledVars[i, j, d], true);
                    }
                }
            }
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        solver.AddVariable("z1(" + i + "," + j + "," + d + ")", out z1Vars[i, j, d]);
                        solver.SetBounds(z1Vars[i, j, d], 0, 1);
                        solver.SetIntegrality(z1Vars[i, j, d], true);
                    }
                }
            }
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        solver.AddVariable("z2(" + i + "," + j + "," + d + ")", out z2Vars[i, j, d]);
                        solver.SetBounds(z2Vars[i, j, d], 0, 1);
                        solver.SetIntegrality(z2Vars[i, j, d], true);
                    }
                }
            }
            for (int j = 0; j < numMachines; j++)
            {
                for (int d = 0; d < numPeriods; d++)
                {
                    solver.AddVariable("w(" + j + "," + d + ")", out subEndVars[j, d]);
                    // Lower bound at the machine's ready day. machineTaskEndRow already forces
                    // w(j,0) to at least that value, since the added terms are non-negative.
                    solver.SetBounds(subEndVars[j, d], machines[j].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            //Add taskWorkRow
            int[] taskWorkRows = new int[numOrders];
            for (int i = 0; i < numOrders; i++)
            {
                solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRows[i]);
                // Equal lower and upper bounds make this an equality, so an order's quantity can
                // be split over several slots but must total exactly Quantity.
                solver.SetBounds(taskWorkRows[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        solver.SetCoefficient(taskWorkRows[i], dayStartVars[i, j, d], 1);
                    }
                }
            }

            //Add lotSizeRows
            int[,,] lotSizeRows = new int[numOrders, numMachines, numPeriods];
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        // Reads x - 10·y >= 0, so a slot with y = 1 must hold at least 10 units;
                        // with y = 0 it only requires x >= 0.
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + d + ")", out lotSizeRows[i, j, d]);
                        solver.SetBounds(lotSizeRows[i, j, d], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRows[i, j, d], dayStartVars[i, j, d], 1);
                        solver.SetCoefficient(lotSizeRows[i, j, d], isScheduledVars[i, j, d], -dayToHourRatio);
                    }
                }
            }

            //Add xyBindingRows
            int[,,] xyBindingRows = new int[numOrders, numMachines, numPeriods];
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        // Reads y - x/BigM >= 0, i.e. x <= 1000000·y. Together with lotSizeRow, a
                        // slot's quantity is 0 when y = 0 and lies between 10 and BigM when y = 1.
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + d + ")", out xyBindingRows[i, j, d]);
                        solver.SetBounds(xyBindingRows[i, j, d], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRows[i, j, d], dayStartVars[i, j, d], -1d / BigM);
                        solver.SetCoefficient(xyBindingRows[i, j, d], isScheduledVars[i, j, d], 1);
                    }
                }
            }

            //Add changeStyleRows
            int[,,] changeStyleRows = new int[numOrders, numMachines, numPeriods];
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        // Reads y(d) - y(d-1) = z1 - z2. Example: y going 0,1,1,0 over periods
                        // 0..3 gives z1 = 1 at period 1 and z2 = 1 at period 3, with both zero
                        // elsewhere.
                        solver.AddRow("changeStyleRow(" + i + "," + j + "," + d + ")", out changeStyleRows[i, j, d]);
                        solver.SetBounds(changeStyleRows[i, j, d], 0, 0);
                        solver.SetCoefficient(changeStyleRows[i, j, d], isScheduledVars[i, j, d], 1);
                        // Period 0 has no predecessor, which treats y(-1) as 0, so scheduling an
                        // order in period 0 always counts as a start (z1 = 1).
                        if (d > 0)
                        {
                            solver.SetCoefficient(changeStyleRows[i, j, d], isScheduledVars[i, j, d - 1], -1);
                        }
                        solver.SetCoefficient(changeStyleRows[i, j, d], z1Vars[i, j, d], -1);
                        solver.SetCoefficient(changeStyleRows[i, j, d], z2Vars[i, j, d], 1);
                    }
                }
            }

            
            //Add z1z2NoOverlapRows
            int[,,] z1z2NoOverlapRows = new int[numOrders, numMachines, numPeriods];
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int d = 0; d < numPeriods; d++)
                    {
                        // Forbids z1 = z2 = 1. Without this row, that pair would also satisfy
                        // changeStyleRow when y does not change.
                        solver.AddRow("z1z2NoOverlapRow(" + i + "," + j + "," + d + ")", out z1z2NoOverlapRows[i, j, d]);
                        solver.SetBounds(z1z2NoOverlapRows[i, j, d], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRows[i, j, d], z1Vars[i, j, d], 1);
                        solver.SetCoefficient(z1z2NoOverlapRows[i, j, d], z2Vars[i, j, d], 1);
                    }
                }
            }

            //Add noOverlapRows
            int[,] noOverlapRows = new int[numMachines, numPeriods];
            for (int j = 0; j < numMachines; j++)
            {
                for (int d = 0; d < numPeriods; d++)
                {
                    solver.AddRow("noOverlapRow(" + j + "," + d + ")", out noOverlapRows[j, d]);
                    // At most one order per machine per period.
                    solver.SetBounds(noOverlapRows[j, d], 0, 1);
                    for (int i = 0; i < numOrders; i++)
                    {
                        solver.SetCoefficient(noOverlapRows[j, d], isScheduledVars[i, j, d], 1);
                    }
                }
            }

            //Add machineTaskEndRow
            int[,] machineTaskEndRows = new int[numMachines, numPeriods];
            for (int j = 0; j < numMachines; j++)
            {
                for (int d = 0; d < numPeriods; d++)
                {
                    solver.AddRow("machineTaskEndRow(" + j + "," + d + ")", out machineTaskEndRows[j, d]);
                    // Period 0 chains from the machine's ready day, while later periods chain from
                    // the previous period's end. Both use the same coefficients on w, x and y.
                    if (d == 0)
                    {
                        solver.SetBounds(machineTaskEndRows[j, d], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
                    }
                    else
                    {
                        solver.SetBounds(machineTaskEndRows[j, d], 0, 0);
                    }
                    // Reads w(d) = w(d-1) + Σ x/rate + Σ y·setup/24. Example: all 120 units of
                    // order 0 in period 0 of machine 0 give w = 2 + 120/25 + 2/24 = 6.883 days.
                    solver.SetCoefficient(machineTaskEndRows[j, d], subEndVars[j, d], 1);
                    if (d > 0)
                    {
                        solver.SetCoefficient(machineTaskEndRows[j, d], subEndVars[j, d - 1], -1);
                    }
                    for (int i = 0; i < numOrders; i++)
                    {
                        // FirstOrDefault yields 0 when no pair matches. Every pair in r is filled,
                        // so each lookup here returns a real rate.
                        double rateProduction = r.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        solver.SetCoefficient(machineTaskEndRows[j, d], dayStartVars[i, j, d], -1d / rateProduction);
                        double setupHours = x.Where(setupTime => setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                        // Setup time is added each period the order is scheduled, not only at a
                        // start, so a run split over two periods pays setup twice in time.
                        solver.SetCoefficient(machineTaskEndRows[j, d], isScheduledVars[i, j, d], -setupHours / 24d);
                    }
                }
            }

            //Add deliveryRow
            int[,] deliveryRows = new int[numMachines, numPeriods];
            // With the current data, the latest delivery day is 8, so largeNumber = 16. This is
            // the end-day cap for a period with no order.
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int j = 0; j < numMachines; j++)
            {
                for (int d = 0; d < numPeriods; d++)
                {
                    solver.AddRow("deliveryRow(" + j + "," + d + ")", out deliveryRows[j, d]);
                    solver.SetBounds(deliveryRows[j, d], -largeNumber, Rational.PositiveInfinity);
                    // Reads Σ y · (DeliveryDay - largeNumber) - w >= -largeNumber, so a period may
                    // not end after the delivery day of the order it runs. A period with no order
                    // scheduled is only capped at largeNumber, twice the latest delivery day.
                    solver.SetCoefficient(deliveryRows[j, d], subEndVars[j, d], -1);
                    for (int i = 0; i < numOrders; i++)
                    {
                        solver.SetCoefficient(deliveryRows[j, d], isScheduledVars[i, j, d], orders[i].DeliveryDay - largeNumber);
                    }
                }
            }

            //Add readyToProcessRow
            int[,] readyToProcessRows = new int[numMachines, numPeriods];
            for (int j = 0; j < numMachines; j++)
            {
                for (int d = 0; d < numPeriods; d++)
                {
                    solver.AddRow("readyToProcessRow(" + j + "," + d + ")", out readyToProcessRows[j, d]);
                    // Reads Σ y·ReadyToStartDay_i <= w(d-1). An order may run in a period only if
                    // it is ready by the end of the previous period on that machine.
                    if (d > 0)
                    {
                        solver.SetCoefficient(readyToProcessRows[j, d], subEndVars[j, d - 1], -1);
                        solver.SetBounds(readyToProcessRows[j, d], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // For period 0, the order's ready day must not exceed the machine's ready
                        // day. Example: order 3 (ready at 3) cannot be in period 0 of machine 2
                        // (ready at 0.5).
                        solver.SetBounds(readyToProcessRows[j, d], Rational.NegativeInfinity, machines[j].ReadyToStartDay);
                    }
                    for (int i = 0; i < numOrders; i++)
                    {
                        solver.SetCoefficient(readyToProcessRows[j, d], isScheduledVars[i, j, d], orders[i].ReadyToStartDay);
                    }
                }
            }

            //Add goalRow
            int goalRow;
            solver.AddRow("goalRow", out goalRow);
            // The goal row starts with no coefficients and is minimized at priority 0. Its terms
            // are added in the loop below.
            solver.AddGoal(goalRow, 0, true);

            //Add objective function
            for (int i = 0; i < numOrders; i++)
            {
                for (int j = 0; j < numMachines; j++)
                {
                    for (int t = 0; t < numPeriods; t++)
                    {
                        // Each start flag z1 costs the pair's setup hours. Minimizing this pushes
                        // each order toward few runs on cheap-setup machines, with no weight on
                        // finish times.
                        double st = x.Where(setupTime => setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                        solver.SetCoefficient(goalRow, z1Vars[i, j, t], st);
                    }
                }
            }
            #endregion

            //Solving...
            Console.WriteLine("Start optimal solution searching...");

            var p = new SimplexSolverParams();
            // Enables cut generation for the integer part of the search. Solve blocks until the
            // solver returns.
            p.MixedIntegerGenerateCuts = true;
            var p2 = solver.Solve(p);
            // Only an optimal MIP result is printed; any other outcome, including infeasible,
            // prints a single message.
            if (p2.MipResult == Microsoft.SolverFoundation.Services.LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");

                for (int i = 0; i < numOrders; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < numMachines; j++)
                    {
                        double rateProduction = r.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + rateProduction);
                        for (int d = 0; d < numPeriods; d++)
                        {
                            // Variables are read back by their stored indices. The quantity is
                            // rounded for display, while y is printed as the exact Rational.
                            Rational s1Value = solver.GetValue(dayStartVars[i, j, d]);
                            Rational s2Value = solver.GetValue(isScheduledVars[i, j, d]);
                            Rational s3Value = solver.GetValue(subEndVars[j, d]);
                            String tempEndTime = "";
                            // An end day with magnitude of BigM or more prints as blank. With the
                            // delivery rows capping w at 16, this branch does not blank any value.
                            if (Math.Abs(s3Value.ToDouble()) < BigM)
                            {
                                tempEndTime = "" + s3Value.ToDouble();
                            }
                            Console.WriteLine("x(" + i + "," + j + "," + d + ") = "
                                + (Math.Round(s1Value.ToDouble())) + "; y(" + i + "," + j + "," + d + ") = " + s2Value + "; Period " + d + " end at " + tempEndTime);
                        }
                    }
                }
                // Keeps the console open until Enter is pressed. This happens only on the optimal
                // branch.
                Console.ReadLine();
            }
            else
            {
                // No variable values are printed on this path, and the method returns without
                // waiting for input.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
