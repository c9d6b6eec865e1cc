/*
 * Builds small scheduling examples in which each order needs a number of one-day units on machines
 * between its ready and delivery days, and prints each machine's day-by-day assignment to the
 * console. RunTalsaRixProb solves one exactly as a 0-1 program through the lp_solve plugin for
 * Solver Foundation, minimizing how often an order starts a run on a machine. The other two split
 * every order into one JobBreakdown per unit, let GAProcessor2 search for a priority order with
 * RenleTraSimulator as evaluator, replay the result through the simulator and print the grid. Each
 * run waits for a key press at the end, except the exact one when no optimum is found.
 */
using SolverFoundation.Plugin.LpSolve;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using Enumerable = System.Linq.Enumerable;
using Math = System.Math;

namespace ralvoZa {
    internal partial class Program {
        /// <summary>
        /// Solves a seven-order, five-machine, 12-day instance exactly as a 0-1 program and prints
        /// one row per machine with the order run on each day.
        /// </summary>
        static void RunTalsaRixProb() {
            // Each order needs Quantity machine-days inside its window from ReadyToProcess to
            // DeliveryDay; the quantities sum to 45.
            var orders = new List<TOrder> {
                new TOrder { Id = 0, ReadyToProcess = 0, DeliveryDay = 8, Quantity = 14 },
                new TOrder { Id = 1, ReadyToProcess = 2, DeliveryDay = 7, Quantity = 3 },
                new TOrder { Id = 2, ReadyToProcess = 3, DeliveryDay = 9, Quantity = 5 },
                new TOrder { Id = 3, ReadyToProcess = 4, DeliveryDay = 6, Quantity = 2 },
                new TOrder { Id = 4, ReadyToProcess = 1, DeliveryDay = 9, Quantity = 10 },
                new TOrder { Id = 5, ReadyToProcess = 8, DeliveryDay = 12, Quantity = 5 },
                new TOrder { Id = 6, ReadyToProcess = 4, DeliveryDay = 11, Quantity = 6 },
            };

            // A machine takes no work before its ReadyToProcess day and at most one order per day
            // after it, as set by noOverlapRow below; that leaves 56 usable machine-days.
            var machines = new List<TMachine>
            {
                new TMachine { Id = 0, ReadyToProcess = 1, DailyCapacity = 1 },
                new TMachine { Id = 1, ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 2, ReadyToProcess = 2, DailyCapacity = 1 },
                new TMachine { Id = 3, ReadyToProcess = 1, DailyCapacity = 1 },
                new TMachine { Id = 4, ReadyToProcess = 0, DailyCapacity = 1 },
            };

            var solver = new LpSolveSolver();
            var nJobs = orders.Count;
            var nMachines = machines.Count;
            var numPeriods = 12;
            // All three variable arrays are indexed [machine, order, day] and hold the variable
            // ids the solver returns through out.
            var yIds = new int[nMachines, nJobs, numPeriods];
            var z1Ids = new int[nMachines, nJobs, numPeriods];
            var z2Ids = new int[nMachines, nJobs, numPeriods];
            var taskWorkRows = new int[nJobs];
            var noOverlapRows = new int[nMachines, numPeriods];
            var changeStyleRows = new int[nMachines, nJobs, numPeriods];
            var zNoOverlapRows = new int[nMachines, nJobs, numPeriods];

            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    var readyToProcess = orders[j].ReadyToProcess;
                    var deliveryDay = orders[j].DeliveryDay;
                    for (var p = 0; p < numPeriods; p++) {
                        solver.AddVariable($"y({mi},{j},{p})", out yIds[mi, j, p]);
                        // An order may run from its ready day through its delivery day inclusive,
                        // so order 1 (ready 2, delivery 7) is open on days 2 to 7 and other days
                        // are fixed to 0. Windows reaching past day 11, like order 5's, are cut
                        // off by the 12-day grid.
                        if (p >= readyToProcess && p < deliveryDay + 1)
                            solver.SetBounds(yIds[mi, j, p], 0, 1);
                        else
                            solver.SetBounds(yIds[mi, j, p], 0, 0);
                        solver.SetIntegrality(yIds[mi, j, p], true);
                    }
                }
            }
            // z1 and z2 are binaries tied to changes in y by changeStyleRow.
            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    for (var p = 0; p < numPeriods; p++) {
                        solver.AddVariable($"z1({mi},{j},{p})", out z1Ids[mi, j, p]);
                        solver.SetBounds(z1Ids[mi, j, p], 0, 1);
                        solver.SetIntegrality(z1Ids[mi, j, p], true);
                    }
                }
            }
            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    for (var p = 0; p < numPeriods; p++) {
                        solver.AddVariable($"z2({mi},{j},{p})", out z2Ids[mi, j, p]);
                        solver.SetBounds(z2Ids[mi, j, p], 0, 1);
                        solver.SetIntegrality(z2Ids[mi, j, p], true);
                    }
                }
            }

            for (var j = 0; j < nJobs; j++) {
                solver.AddRow($"taskWorkRow({j})", out taskWorkRows[j]);
                // Lower and upper bounds are both the quantity, so the days an order receives over
                // all machines must equal it exactly, 14 for order 0.
                solver.SetBounds(taskWorkRows[j], orders[j].Quantity, orders[j].Quantity);
                for (var mi = 0; mi < nMachines; mi++) {
                    for (var p = 0; p < numPeriods; p++) {
                        solver.SetCoefficient(taskWorkRows[j], yIds[mi, j, p], 1);
                    }
                }
            }
            for (var mi = 0; mi < nMachines; mi++) {
                for (var p = 0; p < numPeriods; p++) {
                    solver.AddRow($"noOverlapRow({mi},{p})", out noOverlapRows[mi, p]);
                    // Bounding the row to 0 before the machine is ready forces every y of that
                    // machine and day to 0; afterwards the bound of 1 allows at most one order.
                    if (p >= machines[mi].ReadyToProcess) {
                        solver.SetBounds(noOverlapRows[mi, p], 0, 1);
                    } else {
                        solver.SetBounds(noOverlapRows[mi, p], 0, 0);
                    }
                    for (var j = 0; j < nJobs; j++) {
                        solver.SetCoefficient(noOverlapRows[mi, p], yIds[mi, j, p], 1);
                    }
                }
            }
            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    // Starts at day 1 because each row compares a day with the previous one.
                    for (var p = 1; p < numPeriods; p++) {
                        solver.AddRow($"changeStyleRow({mi},{j},{p})", out changeStyleRows[mi, j, p]);
                        // The row reads y(p) - y(p-1) - z1 + z2 = 0, so a start (y from 0 to 1)
                        // forces z1 = 1 and a stop (1 to 0) forces z2 = 1.
                        solver.SetBounds(changeStyleRows[mi, j, p], 0, 0);
                        solver.SetCoefficient(changeStyleRows[mi, j, p], yIds[mi, j, p], 1);
                        solver.SetCoefficient(changeStyleRows[mi, j, p], yIds[mi, j, p - 1], -1);
                        solver.SetCoefficient(changeStyleRows[mi, j, p], z1Ids[mi, j, p], -1);
                        solver.SetCoefficient(changeStyleRows[mi, j, p], z2Ids[mi, j, p], 1);
                    }
                }
            }
            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    for (var p = 0; p < numPeriods; p++) {
                        solver.AddRow($"z1z2NoOverlapRow({mi},{j},{p})", out zNoOverlapRows[mi, j, p]);
                        // z1 + z2 at most 1 rules out both being 1, which would satisfy the change
                        // row while y stays the same.
                        solver.SetBounds(zNoOverlapRows[mi, j, p], 0, 1);
                        solver.SetCoefficient(zNoOverlapRows[mi, j, p], z1Ids[mi, j, p], 1);
                        solver.SetCoefficient(zNoOverlapRows[mi, j, p], z2Ids[mi, j, p], 1);
                    }
                }
            }

            var goalRow = -1;
            solver.AddRow($"goalRow", out goalRow);
            // Priority 0 with minimize set to true: the solver minimizes the sum of all z1, the
            // number of runs an order starts on a machine. Day 0 has no change row, so z1 there is
            // tied to nothing but this row and the z1 + z2 row and settles at 0.
            solver.AddGoal(goalRow, 0, true);
            for (var mi = 0; mi < nMachines; mi++) {
                for (var j = 0; j < nJobs; j++) {
                    for (var p = 0; p < numPeriods; p++) {
                        solver.SetCoefficient(goalRow, z1Ids[mi, j, p], 1);
                    }
                }
            }
            Console.WriteLine("Start optimal solution searching...");
            var parameters = new SimplexSolverParams();
            // Cut generation is switched on in the parameters passed to Solve.
            parameters.MixedIntegerGenerateCuts = true;
            var result = solver.Solve(parameters);
            // Only a proven optimum is printed; any other result just reports that.
            if (result.MipResult == LinearResult.Optimal) {
                Console.WriteLine("Optimal solution found!");
                // Prints one line per machine and one comma-ended cell per day.
                for (var mi = 0; mi < machines.Count; mi++) {
                    for (var p = 0; p < numPeriods; p++) {
                        for (var j = 0; j < nJobs; j++) {
                            Rational value = solver.GetValue(yIds[mi, j, p]);
                            var doubleValue = value.ToDouble();
                            // A value within 0.00001 of 1 counts as scheduled, and the first such
                            // order ends the search for that day. If none matches, the blank cell
                            // is written once, when the last order has been checked.
                            if (doubleValue > 0.00001 && Math.Abs(doubleValue - 1) < 0.00001) {
                                Console.Write($"{orders[j].Id},");
                                break;
                            } else {
                                if (j == nJobs - 1) {
                                    Console.Write(" ,");
                                }
                            }
                        }
                    }
                    Console.WriteLine();
                }

                Console.ReadLine();
            } else {
                Console.WriteLine("Not optimal solution found!");
            }
        }

        /// <summary>
        /// Solves a larger instance, 11 orders on 7 machines, with the genetic algorithm instead of
        /// the 0-1 program and prints a 16-day grid.
        /// </summary>
        static void RunTalsaRixProb2() {
            // Dictionary keys equal Id: the simulator finds an order by its JobId, and the
            // printout indexes the grid by Id and reads orders[k]. Quantities sum to 94 units.
            var orders = new Dictionary<int, TOrder> {
                { 0, new TOrder { Id = 0, ReadyToProcess = 0, DeliveryDay = 8, Quantity = 14 } },
                { 1, new TOrder { Id = 1, ReadyToProcess = 2, DeliveryDay = 6, Quantity = 4 } },
                { 2, new TOrder { Id = 2, ReadyToProcess = 7, DeliveryDay = 14, Quantity = 12 } },
                { 3, new TOrder { Id = 3, ReadyToProcess = 4, DeliveryDay = 6, Quantity = 4 } },
                { 4, new TOrder { Id = 4, ReadyToProcess = 1, DeliveryDay = 9, Quantity = 10 } },
                { 5, new TOrder { Id = 5, ReadyToProcess = 8, DeliveryDay = 12, Quantity = 5 } },
                { 6, new TOrder { Id = 6, ReadyToProcess = 4, DeliveryDay = 11, Quantity = 8 } },
                { 7, new TOrder { Id = 7, ReadyToProcess = 7, DeliveryDay = 14, Quantity = 9 } },
                { 8, new TOrder { Id = 8, ReadyToProcess = 8, DeliveryDay = 13, Quantity = 5 } },
                { 9, new TOrder { Id = 9, ReadyToProcess = 0, DeliveryDay = 12, Quantity = 16 } },
                { 10, new TOrder { Id = 10, ReadyToProcess = 8, DeliveryDay = 15, Quantity = 7 } },
            };

            // Machine Ids must run 0, 1, 2, ... in list order, since the simulator picks machines
            // by list index and the grid uses Id as its first index.
            var machines = new List<TMachine>
            {
                new TMachine { Id = 0, ReadyToProcess = 1, DailyCapacity = 1 },
                new TMachine { Id = 1, ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 2, ReadyToProcess = 2, DailyCapacity = 1 },
                new TMachine { Id = 3, ReadyToProcess = 1, DailyCapacity = 1 },
                new TMachine { Id = 4, ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 5, ReadyToProcess = 2, DailyCapacity = 1 },
                new TMachine { Id = 6, ReadyToProcess = 3, DailyCapacity = 1 }
            };

            var para = new ScheduleParameter2 {
                orders = orders,
                machines = machines
            };
            var targetOrders = orders.Values.ToList();
            // One JobBreakdown per unit, with block ids running consecutively across orders in the
            // order orders.Values yields them; an order with Quantity 14 takes 14 consecutive ids.
            // The cast truncates a fractional quantity, so 2.7 gives 2 units.
            SortedList<int, JobBreakdown> allSkus = new SortedList<int, JobBreakdown>();
            var blockId = 0;
            foreach (var order in targetOrders) {
                for (int i = 0; i < (int)order.Quantity; i++) {
                    allSkus.Add(blockId, new JobBreakdown { BlockId = blockId, JobId = order.Id, DeliveryDay = order.DeliveryDay, ReadyToProcess = order.ReadyToProcess });
                    blockId++;
                }
            }
            // The simulator reads each JobRes Id as a key into this list to find its order.
            para.allSkus = allSkus;

            var simulator = new RenleTraSimulator();
            // Solve returns the JobRes sequence that AssignOrdersToLine replays below to get
            // concrete machines and start days.
            var gaProcessor = new GAProcessor2<ScheduleParameter2>(allSkus, simulator, para);
            var ordersRes = gaProcessor.Solve();
            double fitness = 0;
            ScheduleItem2[] sols = simulator.AssignOrdersToLine(ordersRes, para, out fitness);

            // Days 0 to 15; the latest delivery is day 15, and every StartDate must be below 16 to
            // fit the grid.
            var numPeriods = 16;
            var occur = new int[machines.Count, orders.Count, numPeriods];
            for (int i = 0; i < machines.Count; i++) {
                for (int j = 0; j < orders.Count; j++) {
                    for (int k = 0; k < numPeriods; k++) {
                        occur[i, j, k] = 0;
                    }
                }
            }

            foreach (var sol in sols) {
                // Each unit occupies one day, so only its start day is marked.
                occur[sol.selectedMachine.Id, sol.Order.Id, sol.StartDate] = 1;
            }
            for (int i = 0; i < machines.Count; i++) {
                Console.Write($"M{i}: ");
                for (int j = 0; j < numPeriods; j++) {
                    bool found = false;
                    for (int k = 0; k < orders.Count; k++) {
                        if (occur[i, k, j] == 1) {
                            if (!found) {
                                // Ids below 10 get a leading space so every cell is two characters
                                // wide.
                                var orderNumStr = orders[k].Id.ToString();
                                if (orderNumStr.Length < 2) {
                                    orderNumStr = $" {orderNumStr}";
                                }
                                Console.Write($"{orderNumStr},");
                            } else {
                                // The simulator gives each machine strictly increasing start days,
                                // so a second order in one cell would mean the grid and the
                                // schedule disagree; it throws.
                                throw new Exception("No reason!");
                            }
                            found = true;
                        }
                    }
                    if (!found) {
                        Console.Write($"  ,");
                    }
                }
                Console.WriteLine();
            }
            Console.ReadLine();
        }

        /// <summary>
        /// Same GA flow as RunTalsaRixProb2 but with named orders and machines and a 19-day grid.
        /// Several orders share a ready and delivery day, so they have a one-day window.
        /// </summary>
        static void RunRealTalsaRixProb() {
            // Quantities sum to 63 units, within the 76 machine-days that four machines give over
            // 19 days.
            var orders = new Dictionary<int, TOrder> {
                { 0, new TOrder { Id = 0, Name ="J002", ReadyToProcess = 0, DeliveryDay = 3, Quantity = 15 } },
                { 1, new TOrder { Id = 1, Name ="J003", ReadyToProcess = 0, DeliveryDay = 17, Quantity = 15 } },
                { 2, new TOrder { Id = 2, Name ="J007", ReadyToProcess = 5, DeliveryDay = 5, Quantity = 1 } },
                { 3, new TOrder { Id = 3, Name ="J008", ReadyToProcess = 6, DeliveryDay = 6, Quantity = 1 } },
                { 4, new TOrder { Id = 4, Name ="J009", ReadyToProcess = 7, DeliveryDay = 7, Quantity = 1 } },
                { 5, new TOrder { Id = 5, Name ="J010", ReadyToProcess = 7, DeliveryDay = 11, Quantity = 6 } },
                { 6, new TOrder { Id = 6, Name ="J011", ReadyToProcess = 7, DeliveryDay = 16, Quantity = 11 } },
                { 7, new TOrder { Id = 7, Name ="J012", ReadyToProcess = 10, DeliveryDay = 16, Quantity = 12 } },
                { 8, new TOrder { Id = 8, Name ="J006", ReadyToProcess = 4, DeliveryDay = 5, Quantity = 1 } },
            };

            // Names become the row labels; Ids must match list positions, as in RunTalsaRixProb2.
            var machines = new List<TMachine>
            {
                new TMachine { Id = 0, Name = "3001", ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 1, Name = "3002", ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 2, Name = "3003", ReadyToProcess = 0, DailyCapacity = 1 },
                new TMachine { Id = 3, Name = "3004", ReadyToProcess = 0, DailyCapacity = 1 }
            };

            var para = new ScheduleParameter2 {
                orders = orders,
                machines = machines
            };
            var targetOrders = orders.Values.ToList();
            SortedList<int, JobBreakdown> allSkus = new SortedList<int, JobBreakdown>();
            var blockId = 0;
            foreach (var order in targetOrders) {
                for (int i = 0; i < (int)order.Quantity; i++) {
                    allSkus.Add(blockId, new JobBreakdown { BlockId = blockId, JobId = order.Id, DeliveryDay = order.DeliveryDay, ReadyToProcess = order.ReadyToProcess });
                    blockId++;
                }
            }
            para.allSkus = allSkus;

            var simulator = new RenleTraSimulator();
            var gaProcessor = new GAProcessor2<ScheduleParameter2>(allSkus, simulator, para);
            var ordersRes = gaProcessor.Solve();
            double fitness = 0;
            ScheduleItem2[] sols = simulator.AssignOrdersToLine(ordersRes, para, out fitness);

            // Days 0 to 18; every StartDate must be below 19 to fit.
            var numPeriods = 19;
            var occur = new int[machines.Count, orders.Count, numPeriods];
            for (int i = 0; i < machines.Count; i++) {
                for (int j = 0; j < orders.Count; j++) {
                    for (int k = 0; k < numPeriods; k++) {
                        occur[i, j, k] = 0;
                    }
                }
            }

            foreach (var sol in sols) {
                occur[sol.selectedMachine.Id, sol.Order.Id, sol.StartDate] = 1;
            }
            for (int i = 0; i < machines.Count; i++) {
                Console.Write($"{machines[i].Name}: ");
                for (int j = 0; j < numPeriods; j++) {
                    bool found = false;
                    for (int k = 0; k < orders.Count; k++) {
                        if (occur[i, k, j] == 1) {
                            if (!found) {
                                // Cells show the order name; the four-space blank matches the
                                // four-character names so columns line up.
                                Console.Write($"{orders[k].Name},");
                            } else {
                                throw new Exception("No reason!");
                            }
                            found = true;
                        }
                    }
                    if (!found) {
                        Console.Write($"    ,");
                    }
                }
                Console.WriteLine();
            }
            Console.ReadLine();
        }
    }
}
