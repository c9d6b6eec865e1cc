/*
 * Builds and solves a small mixed-integer scheduling model that assigns four orders to four
 * machines over four daily periods, then prints the plan. RunRealModel1 first fills in-memory
 * lists of orders, machines, per-machine production rates and order-to-order change-over hours. It
 * then creates solver variables and keeps their integer handles in arrays indexed by order,
 * machine and period. Constraint rows come next, each linking those handles with coefficients read
 * from the lists, followed by a goal row that minimizes total setup hours. The model is solved
 * with LpSolve through Solver Foundation, and values are read back by the same handles only when
 * the MIP result is optimal.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using System.Linq;
using SolverFoundation.Plugin.LpSolve;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// All data is hard-coded inside this one method, and its only output is console text; on
        /// success it blocks on Console.ReadLine until Enter is pressed. Every variable must exist
        /// before a row refers to it, and each row must be added before its bounds and coefficients
        /// are set. That is why all variable loops run before any constraint block.
        /// </summary>
        private static void RunRealModel1()
        {
            #region input data

            // Lists are matched by Id, not by position. The rate and change-over lookups below
            // compare OrderId, MachineId, FromOrderId and ToOrderId with orders[k].Id and
            // machines[r].Id, while the model arrays are indexed by list position; here Id and
            // position coincide.
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> productionRateList = new List<DailyProductionRate>();
            List<ChangeOverSetupTime> changeOverTimeList = new List<ChangeOverSetupTime>();

            // Converts change-over hours into day units in cs7, so a 4-hour setup adds 4/24 ≈
            // 0.167 to a machine's period end time. The goal row uses raw hours instead, so the
            // objective is measured in hours.
            double workingHoursPerDay = 24;

            #region populate data


            #region orders

            // ReadyToStartDay limits when the order may run (cs9), DeliveryDay caps the end time
            // of any period the order runs in (cs8), and Quantity is the exact total that must be
            // produced across all machines and periods (cs1).
            orders.Add(new EOrder
            {
                Id = 0,
                Name = "J001",
                ReadyToStartDay = 1,
                DeliveryDay = 11,
                Quantity = 200
            });
            orders.Add(new EOrder
            {
                Id = 1,
                Name = "J002",
                ReadyToStartDay = 0,
                DeliveryDay = 10,
                Quantity = 150
            });
            orders.Add(new EOrder
            {
                Id = 2,
                Name = "J003",
                ReadyToStartDay = 3,
                DeliveryDay = 13,
                Quantity = 226
            });
            orders.Add(new EOrder
            {
                Id = 3,
                Name = "J004",
                ReadyToStartDay = 7,
                DeliveryDay = 15,
                Quantity = 213
            });

            #endregion orders

            #region machines

            // Every machine is available from day 0. This value becomes the lower bound of w for
            // the machine and the right-hand side of its period-0 rows in cs7 and cs9.
            machines.Add(new EMachine
            {
                Id = 0,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine
            {
                Id = 1,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine
            {
                Id = 2,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine
            {
                Id = 3,
                ReadyToStartDay = 0
            });


            #endregion machines

            #region productionRateList

            // cs7 weights each lot x on this machine by -1 divided by the matching Rate, so the
            // rate sets how much a lot adds to the machine's period end time. Every machine has an
            // entry for every order here, with order 1 the fastest at 18.
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 0,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 1,
                Rate = 18
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 2,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 3,
                Rate = 16
            });

            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 0,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 1,
                Rate = 18
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 2,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 3,
                Rate = 16
            });

            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 0,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 1,
                Rate = 18
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 2,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 3,
                Rate = 16
            });

            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 0,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 1,
                Rate = 18
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 2,
                Rate = 16
            });
            productionRateList.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 3,
                Rate = 16
            });

            #endregion productionRateList

            #region changeOverTimeList

            // Change-over hours are directional: an entry is the setup when ToOrderId follows
            // FromOrderId on a machine. So 0 to 1 and 1 to 0 are both 4 hours, but 0 to 3 is 2
            // while 2 to 3 is 5. No entry pairs an order with itself, and the lookups below only
            // ask for pairs of distinct orders.
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 1,
                SetupTimeInHours = 4
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 2,
                SetupTimeInHours = 3
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 3,
                SetupTimeInHours = 2
            });

            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 0,
                SetupTimeInHours = 4
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 2,
                SetupTimeInHours = 2
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 3,
                SetupTimeInHours = 3
            });

            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 0,
                SetupTimeInHours = 3
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 1,
                SetupTimeInHours = 2
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 3,
                SetupTimeInHours = 5
            });

            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 0,
                SetupTimeInHours = 2
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 1,
                SetupTimeInHours = 3
            });
            changeOverTimeList.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 2,
                SetupTimeInHours = 5
            });

            #endregion changeOverTimeList

            #endregion populate data

            #endregion input data

            #region decalre foundation data structure

            // AddVariable and AddRow on this solver hand back integer indices through out
            // parameters, and every later SetBounds, SetCoefficient and GetValue call refers to
            // variables and rows by those indices.
            LpSolveSolver solver = new LpSolveSolver();
            int ordersNum = orders.Count;
            int machineNum = machines.Count;
            // The planning horizon is four periods, indexed 0 to 3, and does not depend on the
            // orders' delivery days; every variable and row array is sized by it.
            int workingDays = 4;
            // bigNumber is the big-M of cs3, allowing a lot of up to 1,000,000 units only when its
            // y is 1; it is also the cut-off for printing w. bigNumber2 is the minimum lot of 10
            // units that cs2 enforces whenever y is 1.
            double bigNumber = 1000000;
            double bigNumber2 = 10;

            // These arrays hold solver indices, not values. x[k,r,t], for example, is the index of
            // the lot-size variable for order k on machine r in period t. Solution values are
            // fetched later through solver.GetValue with the same indices.
            int[,,] x = new int[ordersNum, machineNum, workingDays];
            int[,,] y = new int[ordersNum, machineNum, workingDays];
            int[,] w = new int[machineNum, workingDays];
            int[,,] z1 = new int[ordersNum, machineNum, workingDays];
            int[,,] z2 = new int[ordersNum, machineNum, workingDays];
            // For t > 0 and k different from kp, lambda[k,kp,r,t] indexes a binary that cs11 and
            // cs12 set to 1 when order k runs on machine r in period t right after order kp ran
            // there in period t-1. It carries the kp-to-k change-over time into cs7 and into the
            // goal.
            int[,,,] lambda = new int[ordersNum, ordersNum, machineNum, workingDays];
            // Row index arrays, one per constraint family. Each is filled by its AddRow call and
            // then only used to set that row's bounds and coefficients.
            int[] taskWorkRow = new int[ordersNum];
            int[,,] lotSizeRow = new int[ordersNum, machineNum, workingDays];
            int[,,] xyRow = new int[ordersNum, machineNum, workingDays];
            int[,] noOverlapRow = new int[machineNum, workingDays];
            int[,] machineTaskEndRow = new int[machineNum, workingDays];
            int[,] deliveryRow = new int[machineNum, workingDays];
            int[,] readyToProcessRow = new int[machineNum, workingDays];
            int[,,] noRepeatChangeOverRow = new int[ordersNum, machineNum, workingDays];
            int[,,] changeStyleRow = new int[ordersNum, machineNum, workingDays];
            int[,,] z1z2NoOverlapRow = new int[ordersNum, machineNum, workingDays];
            int[,,,] oneZeroIsZeroRow = new int[ordersNum, ordersNum, machineNum, workingDays];
            int[,,,] twoOneIsOneRow = new int[ordersNum, ordersNum, machineNum, workingDays];


            #endregion decalre foundation data structure

            #region modeling

            #region add variables

            // Add decision variables.
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // x is the continuous amount of order k produced on machine r in period t;
                        // it has no upper bound of its own, because cs3 ties its limit to y.
                        solver.AddVariable("x(" + kOrder + "," + rMachine + "," + t + ")", out x[kOrder, rMachine, t]);
                        solver.SetBounds(x[kOrder, rMachine, t], 0, Rational.PositiveInfinity);
                    }
                }
            }
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // y is binary and marks that order k occupies machine r in period t. cs2
                        // and cs3 bind it to x, and cs6 allows at most one such order per machine
                        // and period.
                        solver.AddVariable("y(" + kOrder + "," + rMachine + "," + t + ")", out y[kOrder, rMachine, t]);
                        solver.SetBounds(y[kOrder, rMachine, t], 0, 1);
                        solver.SetIntegrality(y[kOrder, rMachine, t], true);
                    }
                }
            }
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // z1 and z2 are binaries that cs4 and cs5 tie to how y changes between
                        // consecutive periods of the same order on the same machine.
                        solver.AddVariable("z1(" + kOrder + "," + rMachine + "," + t + ")", out z1[kOrder, rMachine, t]);
                        solver.SetBounds(z1[kOrder, rMachine, t], 0, 1);
                        solver.SetIntegrality(z1[kOrder, rMachine, t], true);
                    }
                }
            }
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        solver.AddVariable("z2(" + kOrder + "," + rMachine + "," + t + ")", out z2[kOrder, rMachine, t]);
                        solver.SetBounds(z2[kOrder, rMachine, t], 0, 1);
                        solver.SetIntegrality(z2[kOrder, rMachine, t], true);
                    }
                }
            }
            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    // w is the machine's end time after period t, in days, as built by cs7. Its
                    // lower bound is the machine's ready day, so no period can end before the
                    // machine is available.
                    solver.AddVariable("w(" + rMachine + "," + t + ")", out w[rMachine, t]);
                    solver.SetBounds(w[rMachine, t], machines[rMachine].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int kp = 0; kp < ordersNum; kp++)
                {
                    for (int rMachine = 0; rMachine < machineNum; rMachine++)
                    {
                        for (int t = 0; t < workingDays; t++)
                        {
                            // Keys for these binaries use the prefix r with four indices: the
                            // order running now, the order before it, the machine and the period.
                            solver.AddVariable("r(" + kOrder + "," + kp + "," + rMachine + "," + t + ")", out lambda[kOrder, kp, rMachine, t]);
                            solver.SetBounds(lambda[kOrder, kp, rMachine, t], 0, 1);
                            solver.SetIntegrality(lambda[kOrder, kp, rMachine, t], true);
                        }
                    }
                }
            }

            #endregion add variables

            #region add constraints

            #region cs1

            // Equality row: the sum of x over all machines and periods must equal the order's
            // Quantity. For example, order 0 needs exactly 200 units, split in any way across
            // machines and days.
            for (int i = 0; i < ordersNum; i++)
            {
                var cs = solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
                solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < machineNum; j++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        solver.SetCoefficient(taskWorkRow[i], x[i, j, t], 1);
                    }
                }
            }


            #endregion cs1

            #region cs2

            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // Row x - 10·y >= 0. When y is 1 the lot must be at least bigNumber2 = 10
                        // units; when y is 0 it only repeats x >= 0.
                        var cs = solver.AddRow("lotSizeRow(" + kOrder + "," + rMachine + "," + t + ")", out lotSizeRow[kOrder, rMachine, t]);
                        solver.SetBounds(lotSizeRow[kOrder, rMachine, t], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRow[kOrder, rMachine, t], x[kOrder, rMachine, t], 1);
                        solver.SetCoefficient(lotSizeRow[kOrder, rMachine, t], y[kOrder, rMachine, t], -bigNumber2);
                    }
                }
            }

            #endregion cs2

            #region cs3

            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // Row y - x/1,000,000 >= 0. With y binary, any positive x forces y to 1,
                        // and y = 0 forces x to 0. Together with cs2, y is 1 exactly when a lot of
                        // 10 to 1,000,000 units is made.
                        var cs = solver.AddRow("xyBindingRow(" + kOrder + "," + rMachine + "," + t + ")", out xyRow[kOrder, rMachine, t]);
                        solver.SetBounds(xyRow[kOrder, rMachine, t], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyRow[kOrder, rMachine, t], x[kOrder, rMachine, t], -1 / bigNumber);
                        solver.SetCoefficient(xyRow[kOrder, rMachine, t], y[kOrder, rMachine, t], 1);
                    }
                }
            }


            #endregion cs3

            #region cs4

            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // Equality y[t] - y[t-1] - z1 + z2 = 0, so z1 - z2 equals the change in y.
                        // In period 0 the y[t-1] term is left out, which treats the time before
                        // the horizon as idle. Example: y going 0 then 1 gives z1 = 1 and z2 = 0;
                        // y going 1 then 0 gives z2 = 1.
                        var cs = solver.AddRow("changeStyleRow(" + kOrder + "," + rMachine + "," + t + ")", out changeStyleRow[kOrder, rMachine, t]);
                        solver.SetBounds(changeStyleRow[kOrder, rMachine, t], 0, 0);
                        solver.SetCoefficient(changeStyleRow[kOrder, rMachine, t], y[kOrder, rMachine, t], 1);
                        if (t > 0)
                            solver.SetCoefficient(changeStyleRow[kOrder, rMachine, t], y[kOrder, rMachine, t - 1], -1);
                        solver.SetCoefficient(changeStyleRow[kOrder, rMachine, t], z1[kOrder, rMachine, t], -1);
                        solver.SetCoefficient(changeStyleRow[kOrder, rMachine, t], z2[kOrder, rMachine, t], 1);
                    }
                }
            }

            #endregion cs4

            #region cs5

            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 0; t < workingDays; t++)
                    {
                        // z1 + z2 <= 1 stops both from being 1 when y does not change. Each of
                        // them is therefore 0 unless the order starts (z1) or stops (z2) on that
                        // machine in that period.
                        var cs = solver.AddRow("z1z2NoOverlapRow(" + kOrder + "," + rMachine + "," + t + ")", out z1z2NoOverlapRow[kOrder, rMachine, t]);
                        solver.SetBounds(z1z2NoOverlapRow[kOrder, rMachine, t], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[kOrder, rMachine, t], z1[kOrder, rMachine, t], 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[kOrder, rMachine, t], z2[kOrder, rMachine, t], 1);
                    }
                }
            }


            #endregion cs5

            #region cs6

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    // At most one order per machine per period. cs12 relies on this, because it
                    // expects every other y on the machine in the same period to be 0 when one
                    // order runs.
                    var cs = solver.AddRow("noOverlapRow(" + rMachine + "," + t + ")", out noOverlapRow[rMachine, t]);
                    solver.SetBounds(noOverlapRow[rMachine, t], 0, 1);
                    for (int kOrder = 0; kOrder < ordersNum; kOrder++)
                    {
                        solver.SetCoefficient(noOverlapRow[rMachine, t], y[kOrder, rMachine, t], 1);
                    }
                }
            }


            #endregion cs6

            #region cs7

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    // Equality row that builds the period end time: w[r,t] - w[r,t-1] minus the x
                    // terms and setup terms equals 0. In period 0 the previous end becomes the
                    // right-hand side, the machine's ReadyToStartDay. The setup then is the
                    // average change-over into the order; in later periods it is the change-over
                    // selected by lambda, in days.
                    var csMachineEndRow = solver.AddRow("machineTaskEndRow(" + rMachine + "," + t + ")", out machineTaskEndRow[rMachine, t]);
                    if (t==0)
                        solver.SetBounds(machineTaskEndRow[rMachine, t], machines[rMachine].ReadyToStartDay, machines[rMachine].ReadyToStartDay);
                    else
                        solver.SetBounds(machineTaskEndRow[rMachine, t], 0, 0);
                    solver.SetCoefficient(machineTaskEndRow[rMachine, t], w[rMachine, t], 1);
                    if (t > 0)
                    {
                        solver.SetCoefficient(machineTaskEndRow[rMachine, t], w[rMachine, t - 1], -1);
                    }
                    for (int kOrder = 0; kOrder < ordersNum; kOrder++)
                    {
                        // Takes the first rate entry matching this order and machine by Id. The
                        // same lookup is repeated when printing results.
                        var tempProcessTime = productionRateList.Where(rate => rate.OrderId == orders[kOrder].Id && rate.MachineId == machines[rMachine].Id).Select(rate => rate.Rate).FirstOrDefault();
                        solver.SetCoefficient(machineTaskEndRow[rMachine, t], x[kOrder, rMachine, t], -1 / tempProcessTime);

                        // Average setup hours over all change-overs into this order, used in
                        // period 0 because no earlier order exists on the machine yet. For order
                        // 0, the entries from orders 1, 2 and 3 give (4+3+2)/3 = 3 hours, entered
                        // as -3/24 = -0.125 on y. Average throws InvalidOperationException if an
                        // order has no incoming entry.
                        var tempAvgSetTime =
                            changeOverTimeList.Where(setupTime => setupTime.ToOrderId == orders[kOrder].Id)
                                .Select(setupTime => setupTime.SetupTimeInHours).Average();
                        if (t == 0)
                        {
                            solver.SetCoefficient(machineTaskEndRow[rMachine, t], y[kOrder, rMachine, t],
                            -tempAvgSetTime / workingHoursPerDay);
                        }

                        for (int kp = 0; kp < ordersNum; kp++)
                        {
                            if (kOrder != kp)
                            {
                                // Setup hours for switching from order kp to order kOrder; the
                                // first matching entry is taken. For kOrder 0 after kp 1 this is 4
                                // hours, entered as -4/24 on lambda[0,1,r,t]. The value is looked
                                // up in every period but only added from period 1 on.
                                var changeOverTimeKpK =
                                    changeOverTimeList.Where(
                                        setupTime =>
                                            (setupTime.ToOrderId == orders[kOrder].Id &&
                                             setupTime.FromOrderId == orders[kp].Id))
                                        .Select(setupTime => setupTime.SetupTimeInHours)
                                        .FirstOrDefault();
                                if (t > 0)
                                {
                                    solver.SetCoefficient(machineTaskEndRow[rMachine, t], lambda[kOrder, kp, rMachine, t], -changeOverTimeKpK / workingHoursPerDay);
                                }                               

                            }
                        }
                    }
                }
            }

            #endregion cs7

            #region cs8

            // With these orders the latest delivery day is 15, so largeNumber is 30. Max throws on
            // an empty order list.
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    var cs = solver.AddRow("deliveryRow(" + rMachine + "," + t + ")", out deliveryRow[rMachine, t]);
                    // sum of (delivery day - largeNumber) times y minus w >= -largeNumber, so the
                    // end time must not pass the delivery day of the order running that day. An
                    // idle day only caps it at largeNumber, twice the latest delivery day.
                    solver.SetBounds(deliveryRow[rMachine, t], -largeNumber, Rational.PositiveInfinity);
                    solver.SetCoefficient(deliveryRow[rMachine, t], w[rMachine, t], -1);
                    for (int kOrder = 0; kOrder < ordersNum; kOrder++)
                    {
                        // Example: order 1 has delivery day 10 and gets coefficient 10 - 30 = -20.
                        // With its y at 1 and the others at 0, the row reads -w - 20 >= -30, that
                        // is w <= 10.
                        solver.SetCoefficient(deliveryRow[rMachine, t], y[kOrder, rMachine, t], orders[kOrder].DeliveryDay - largeNumber);
                    }
                }
            }

            #endregion cs8

            #region cs9

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    // Row sum of ReadyToStartDay·y minus w[r,t-1] <= 0: an order may run in period
                    // t only if its ready day is no later than the machine's end time after period
                    // t-1. In period 0 the machine's ready day takes the place of the previous
                    // end, as the upper bound.
                    var cs = solver.AddRow("readyToProcessRow(" + rMachine + "," + t + ")", out readyToProcessRow[rMachine, t]);
                    if (t > 0)
                    {
                        solver.SetCoefficient(readyToProcessRow[rMachine, t], w[rMachine, t - 1], -1);

                        solver.SetBounds(readyToProcessRow[rMachine, t], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        solver.SetBounds(readyToProcessRow[rMachine, t], Rational.NegativeInfinity, machines[rMachine].ReadyToStartDay);
                    }
                    
                    for (int kOrder = 0; kOrder < ordersNum; kOrder++)
                    {
                        // Example for period 0 on a machine ready at day 0: order 0 (ready day 1)
                        // would give 1 <= 0, so it cannot run there. Only order 1, ready at day 0,
                        // can run in period 0.
                        solver.SetCoefficient(readyToProcessRow[rMachine, t], y[kOrder, rMachine, t], orders[kOrder].ReadyToStartDay);
                    }
                }
            }

            #endregion cs9

            // Row y[t] + y[t-1] <= 1 from period 1 on: the same order may not occupy the same
            // machine in two consecutive periods. Two busy consecutive periods on a machine
            // therefore always hold different orders, and a change-over is charged between them.
            for (int kOrder = 0; kOrder < ordersNum; kOrder++)
            {
                for (int rMachine = 0; rMachine < machineNum; rMachine++)
                {
                    for (int t = 1; t < workingDays; t++)
                    {
                        var cs = solver.AddRow("noRepeatChangeOverRow(" + kOrder + "," + rMachine + "," + t + ")", out noRepeatChangeOverRow[kOrder, rMachine, t]);
                        solver.SetBounds(noRepeatChangeOverRow[kOrder, rMachine, t], 0, 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[kOrder, rMachine, t], y[kOrder, rMachine, t], 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[kOrder, rMachine, t], y[kOrder, rMachine, t - 1], 1);
                    }
                }
            }

            #region cs11

            // Row y[kp,t] + y[koh,t-1] - 2·lambda >= 0 for t > 0: lambda[kp,koh,r,t] may be 1 only
            // when kp runs in period t and koh ran in period t-1. Period 0 has no earlier period,
            // so the row becomes y[kp,0] - lambda >= 0.
            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    for (int kp = 0; kp < ordersNum; kp++)
                    {
                        for (int koh = 0; koh < ordersNum; koh++)
                        {
                            if (kp != koh)
                            {
                                var cs = solver.AddRow(
                                    "oneZeroIsZeroRow(" + kp + "," + koh + "," + rMachine + "," + t + ")",
                                    out oneZeroIsZeroRow[kp, koh, rMachine, t]);
                                solver.SetBounds(oneZeroIsZeroRow[kp, koh, rMachine, t], 0, Rational.PositiveInfinity);
                                solver.SetCoefficient(oneZeroIsZeroRow[kp, koh, rMachine, t], y[kp, rMachine, t], 1);

                                if (t > 0)
                                {
                                    solver.SetCoefficient(oneZeroIsZeroRow[kp, koh, rMachine, t], y[koh, rMachine, t - 1]
                                        , 1);

                                }
                                if (t > 0)
                                    solver.SetCoefficient(oneZeroIsZeroRow[kp, koh, rMachine, t], lambda[kp, koh, rMachine
                                        , t], -2);
                                else
                                    solver.SetCoefficient(oneZeroIsZeroRow[kp, koh, rMachine, t], lambda[kp, koh, rMachine, t], -1);
                            }
                        }
                    }
                }
            }

            #endregion cs11

            #region cs12

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {
                    for (int kp = 0; kp < ordersNum; kp++)
                    {
                        for (int koh = 0; koh < ordersNum; koh++)
                        {
                            if (kp != koh)
                            {
                                var cs = solver.AddRow("twoOneIsOneRow(" + kp + "," + koh + "," + rMachine + "," + t + ")",
                                    out twoOneIsOneRow[kp, koh, rMachine, t]);
                                // lambda minus y[kp,t] and y[koh,t-1], plus all other y on day t
                                // and day t-1, must reach -1 (0 on day 0). When kp runs on day t
                                // and koh on day t-1, cs6 sets the other y to 0, which forces
                                // lambda to 1. Any other day pair, idle days included, forces
                                // nothing, and cs11 keeps lambda at 0.
                                solver.SetBounds(twoOneIsOneRow[kp, koh, rMachine, t], t > 0 ? -1 : 0, Rational.PositiveInfinity);
                                solver.SetCoefficient(twoOneIsOneRow[kp, koh, rMachine, t],
                                    lambda[kp, koh, rMachine, t],
                                    1);
                                // Only y of kp in period t and y of koh in period t-1 get
                                // coefficient -1; every other y gets +1. Example: order 2 runs on
                                // day t after order 0 on day t-1. The row gives lambda - 1 - 1 >=
                                // -1, so lambda[2,0,r,t] = 1, and the 3-hour change-over from 0 to
                                // 2 is charged in cs7 and the goal.
                                for (int l = 0; l < ordersNum; l++)
                                {
                                    solver.SetCoefficient(twoOneIsOneRow[kp, koh, rMachine, t],
                                        y[l, rMachine, t],
                                        l != kp ? 1 : -1);
                                    if (t > 0)
                                    {
                                        solver.SetCoefficient(
                                            twoOneIsOneRow[kp, koh, rMachine, t], y[l, rMachine, t - 1], l != koh ? 1 : -1);

                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion cs12

            #region Goals

            // The goal row has priority 0 and is minimized, as the third argument true requests.
            // It is registered before its coefficients are set; the loop below attaches the setup
            // hours to it afterwards.
            int goalRow;
            solver.AddRow("goalRow", out goalRow);
            solver.AddGoal(goalRow, 0, true);

            for (int rMachine = 0; rMachine < machineNum; rMachine++)
            {
                for (int t = 0; t < workingDays; t++)
                {


                    for (int k = 0; k < ordersNum; k++)
                    {
                        var tempAvgSetTime =
                            changeOverTimeList.Where(setupTime => setupTime.ToOrderId == orders[k].Id)
                                .Select(setupTime => setupTime.SetupTimeInHours).Average();
                        if (t == 0)
                        {
                            // A period-0 start is charged the average hours into the order: 3 for
                            // orders 0 and 1, and 10/3 ≈ 3.33 for orders 2 and 3. These are the
                            // same averages that cs7 adds to w in days.
                            solver.SetCoefficient(goalRow, y[k, rMachine, t],
                            tempAvgSetTime);
                        }
                        for (int kp = 0; kp < ordersNum; kp++)
                        {
                            if (k != kp)
                            {
                                var changeOverTimeKpK =
                                    changeOverTimeList.Where(
                                        setupTime =>
                                            (setupTime.ToOrderId == orders[k].Id &&
                                             setupTime.FromOrderId == orders[kp].Id))
                                        .Select(setupTime => setupTime.SetupTimeInHours)
                                        .FirstOrDefault();
                                if (t > 0)
                                {
                                    // Later periods charge the exact hours for switching from kp
                                    // to k whenever lambda is 1, the same pairs that add time to w
                                    // in cs7. The total therefore counts every setup in hours
                                    // across all machines and periods.
                                    solver.SetCoefficient(goalRow, lambda[k, kp, rMachine, t], changeOverTimeKpK);
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #endregion add constraints

            #endregion modeling

            Console.WriteLine("Start optimal solution searching...");
            // Solves with SimplexSolverParams that ask for cut generation in the integer search.
            // Only MipResult is compared with LinearResult.Optimal, so any other outcome,
            // including a feasible plan not proven optimal, goes to the failure branch.
            var foundSol = solver.Solve(new SimplexSolverParams
            {
                MixedIntegerGenerateCuts = true
            }).MipResult == LinearResult.Optimal;

            if (foundSol)
            {
                Console.WriteLine("Optimal solution found!");
                // For each order, prints its ready and delivery days, then for each machine the
                // rate and, per period, the lot size, the assignment flag and the machine's end
                // time.
                for (int kOrder = 0; kOrder < ordersNum; kOrder++)
                {
                    Console.WriteLine("Order(" + kOrder + ") Ready at " + orders[kOrder].ReadyToStartDay +
                                      " Delivery at " + orders[kOrder].DeliveryDay);
                    for (int rMachine = 0; rMachine < machineNum; rMachine++)
                    {
                        var tempProcessTime = productionRateList.Where(rate => rate.OrderId == orders[kOrder].Id && rate.MachineId == machines[rMachine].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + rMachine + " on order " + kOrder +
                                          " is " + tempProcessTime);
                        for (int t = 0; t < workingDays; t++)
                        {
                            var x1 = solver.GetValue(x[kOrder, rMachine, t]);
                            var y1 = solver.GetValue(y[kOrder, rMachine, t]);
                            var w1 = solver.GetValue(w[rMachine, t]);
                            string w2 = "";
                            // End times are printed only when their absolute value is below
                            // bigNumber; otherwise the field stays empty.
                            if (Math.Abs(w1.ToDouble()) < bigNumber)
                            {
                                w2 = w1.ToDouble() + "";
                            }
                            // x is rounded to whole units for display, while y is printed as the
                            // solver's Rational value.
                            Console.WriteLine("x(" + kOrder + "," + rMachine + "," + t + ") = " +
                                              Math.Round(x1.ToDouble()) + "; y(" + kOrder + "," + rMachine +
                                              "," + t + ") = " + y1 + "; Period " + t + " end at " + w2);
                        }

                    }
                }
                // Waits for Enter so the printed plan stays on screen; the failure branch returns
                // without waiting.
                Console.ReadLine();
            }
            else
            {
                // Reached for any MIP result other than Optimal; no values are read from the
                // solver in that case.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
