/*
 * Builds a small production-scheduling model in memory and solves it as a mixed-integer program
 * through the lp_solve plugin for Solver Foundation. Four orders, each with a quantity, a ready
 * day and a delivery day, are split into lots across four machines, and each machine has four
 * ordered time slots. Hard-coded lists of orders, machines, per-machine daily rates and
 * order-to-order changeover hours feed the variable and row definitions, which the solver refers
 * to only by the integer indices it hands back. Rows tie quantities to binary start flags, chain
 * each machine's slot end days through processing and setup time, and cap those end days by ready
 * and delivery days. The goal minimizes total changeover hours between consecutive slots, and
 * after an optimal solve the per-slot values and a recomputed setup total are printed.
 */
using SolverFoundation.Plugin.LpSolve;


using Microsoft.SolverFoundation.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Takes no parameters and returns nothing; the data, solver and model are all locals, so
        /// each call rebuilds everything from scratch and reports only to the console.
        /// </summary>
        static void RunRealModel5()
        {
            // Loops below index orders and machines by list position, but rate and setup rows are
            // found by matching Id values, so every Id used in those rows must belong to an order
            // or machine added here.
            var orders = new List<EOrder>();
            var machines = new List<EMachine>();
            var dailyProductionRate = new List<DailyProductionRate>();
            var changeOverSetupTime = new List<ChangeOverSetupTime>();

            // order data
            orders.Add(new EOrder
            {
                Id = 0,
                Name = "J001",
                ReadyToStartDay = 1,
                DeliveryDay = 11,
                Quantity = 210
            });

            // This is the only order with ReadyToStartDay 0, and every machine is ready on day 0,
            // so constraint (9) lets no other order into slot 0. It also cannot fit in one slot:
            // at 18 units a day at most 180 units finish by day 10, so its 210 units must be
            // split.
            orders.Add(new EOrder
            {
                Id = 1,
                Name = "J002",
                ReadyToStartDay = 0,
                DeliveryDay = 10,
                Quantity = 210
            });

            orders.Add(new EOrder
            {
                Id = 2,
                Name = "J003",
                ReadyToStartDay = 3,
                DeliveryDay = 13,
                Quantity = 226
            });

            // This order has the latest delivery day, 15, so the delivery rows use 15 * 2 = 30 as
            // the relaxed bound for a slot that holds no order.
            orders.Add(new EOrder
            {
                Id = 3,
                Name = "J004",
                ReadyToStartDay = 7,
                DeliveryDay = 15,
                Quantity = 213
            });

            // machine data
            machines.Add(new EMachine
            {
                Id = 0,
                ReadyToStartDay = 0
            });

            // Each machine's ready day is both the lower bound of its w variables and the fixed
            // start of its first slot in constraint (7).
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

            // production rate data
            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 0,
                Rate = 16
            });

            // Order 1 runs at 18 units a day on every machine and the other orders at 16, so in
            // this data the choice of machine does not change processing time; for example, 210
            // units of order 0 take 210 / 16 = 13.125 days.
            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 1,
                Rate = 18
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 2,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 3,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 0,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 1,
                Rate = 18
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 2,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 3,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 0,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 1,
                Rate = 18
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 2,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 3,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 0,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 1,
                Rate = 18
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 2,
                Rate = 16
            });

            dailyProductionRate.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 3,
                Rate = 16
            });

            // change over setup time data
            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 1,
                SetupTimeInHours = 4
            });

            // Every ordered pair of distinct orders has exactly one row, twelve in all, so the
            // pair lookups below always find a match and each order has three incoming times to
            // average. The times are equal in both directions.
            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 2,
                SetupTimeInHours = 3
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 3,
                SetupTimeInHours = 2
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 0,
                SetupTimeInHours = 4
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 2,
                SetupTimeInHours = 2
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 3,
                SetupTimeInHours = 3
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 0,
                SetupTimeInHours = 3
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 1,
                SetupTimeInHours = 2
            });

            // The 2 to 3 change is the longest at 5 hours, so the goal avoids placing orders 2 and
            // 3 in consecutive slots of one machine when it can.
            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 3,
                SetupTimeInHours = 5
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 0,
                SetupTimeInHours = 2
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 1,
                SetupTimeInHours = 3
            });

            changeOverSetupTime.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 2,
                SetupTimeInHours = 5
            });

            /**********************************************************/

            var solver = new LpSolveSolver();

            // define the indices for the problem

            int jobs = orders.Count;

            // Machines are taken from list position; the model has no row tying an order to a
            // particular machine.
            int machineCount = machines.Count;

            // Number of ordered slots per machine, not days; slot lengths come from the w
            // variables. Four machines with four slots give sixteen slots for four orders.
            int horizon = 4;

            // define the big number

            double M = 1e+6;

            // value of z
            double z = 1e+1;

            // define the variables for the model

            var x = new int[jobs, machineCount, horizon];

            // These arrays hold the column indices returned by AddVariable, not values; results
            // are read back later through GetValue with the same indices. y marks which single
            // order occupies a slot.
            var y = new int[jobs, machineCount, horizon];

            // w holds the end day of slot t on machine m, measured in days.
            var w = new int[machineCount, horizon];

            // z1 and z2 mark a switch-on and a switch-off of y between consecutive slots, through
            // constraints (4) and (5).
            var z1 = new int[jobs, machineCount, horizon];

            var z2 = new int[jobs, machineCount, horizon];

            // r[j,k,m,t] is meant to be 1 when order j fills slot t right after order k filled
            // slot t-1 on machine m.
            var r = new int[jobs, jobs, machineCount, horizon];

            // create the x variables
            for (var i = 0; i < jobs; i++)
            {
                // The order i, m, t of these nested loops is kept by every three-index block
                // below.
                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 0; t < horizon; t++)
                    {
                        // create the x variables
                        solver.AddVariable($"x({i},{m},{t})", out x[i, m, t]);
                        // x is continuous and has no integrality, so lot quantities may be
                        // fractional; the output rounds them for display.
                        solver.SetBounds(x[i, m, t], 0, Rational.PositiveInfinity);
                    }
                }
            }

            // create the y variables
            for (var i = 0; i < jobs; i++)
            {
                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 0; t < horizon; t++)
                    {
                        solver.AddVariable($"y({i},{m},{t})", out y[i, m, t]);
                        solver.SetBounds(y[i, m, t], 0, 1);
                        // Integrality plus bounds 0 and 1 makes y binary.
                        solver.SetIntegrality(y[i, m, t], true);
                    }
                }
            }

            // create the z variables
            for (var i = 0; i < jobs; i++)
            {
                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 0; t < horizon; t++)
                    {
                        // z1 is binary and is driven by constraint (4).
                        solver.AddVariable($"z1({i},{m},{t})", out z1[i, m, t]);
                        solver.SetBounds(z1[i, m, t], 0, 1);
                        solver.SetIntegrality(z1[i, m, t], true);
                    }
                }
            }

            for (var i = 0; i < jobs; i++)
            {
                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 0; t < horizon; t++)
                    {
                        // z2 is binary as well, paired with z1 in constraints (4) and (5).
                        solver.AddVariable($"z2({i},{m},{t})", out z2[i, m, t]);
                        solver.SetBounds(z2[i, m, t], 0, 1);
                        solver.SetIntegrality(z2[i, m, t], true);
                    }
                }
            }

            // create the w variables
            for (var m = 0; m < machineCount; m++)
            {
                for (var t = 0; t < horizon; t++)
                {
                    solver.AddVariable($"w({m},{t})", out w[m, t]);
                    // The lower bound keeps every slot end on or after the machine's ready day.
                    solver.SetBounds(w[m, t], machines[m].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            // create the r variables
            for (var i = 0; i < jobs; i++)
            {
                for (var j = 0; j < jobs; j++)
                {
                    for (var m = 0; m < machineCount; m++)
                    {
                        // Starts at one because r needs a previous slot; slot 0 entries of r keep
                        // the array default and are never turned into variables.
                        for (var t = 1; t < horizon; t++)
                        {
                            solver.AddVariable($"r({i},{j},{m},{t})", out r[i, j, m, t]);
                            solver.SetBounds(r[i, j, m, t], 0, 1);
                            // r is binary; constraints (13) and (14) force its value from the y
                            // flags.
                            solver.SetIntegrality(r[i, j, m, t], true);
                        }
                    }
                }
            }

            // constraint (1) sum x = d
            var taskWorkRow = new int[jobs];

            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // create a new row
                solver.AddRow($"taskWorkRow({i})", out taskWorkRow[i]);

                // set the upper and lower bound to d
                solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);

                // set the coefficient for every x variable to one
                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 0; t < horizon; t++)
                    {
                        // Each x of the order counts once across all machines and slots, so with
                        // equal bounds the total lot quantity of order 0 must be exactly 210.
                        solver.SetCoefficient(taskWorkRow[i], x[i, m, t], 1);
                    }
                }
            }

            // constraint (2) z * y <= x
            var lotSizeRow = new int[jobs, machineCount, horizon];

            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // iterate over every machine row
                for (var m = 0; m < machineCount; m++)
                {
                    // iterate over every time period
                    for (var t = 0; t < horizon; t++)
                    {
                        // create a new row >= 0
                        solver.AddRow($"lotSizeRow({i},{m},{t})", out lotSizeRow[i, m, t]);
                        // The row reads x - z * y >= 0.
                        solver.SetBounds(lotSizeRow[i, m, t], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRow[i, m, t], x[i, m, t], 1);
                        // With z = 10, a slot that starts an order must hold at least 10 units;
                        // with y = 0 the row only needs x >= 0.
                        solver.SetCoefficient(lotSizeRow[i, m, t], y[i, m, t], -z);
                    }
                }
            }

            // constraint (3) x / M <= y
            var xyBindingRow = new int[jobs, machineCount, horizon];

            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // iterate over every machine row
                for (var m = 0; m < machineCount; m++)
                {
                    // iterate over every time period
                    for (var t = 0; t < horizon; t++)
                    {
                        // create a new row >= 0
                        solver.AddRow($"xyBindingRow({i},{m},{t})", out xyBindingRow[i, m, t]);
                        // The row reads y - x / M >= 0.
                        solver.SetBounds(xyBindingRow[i, m, t], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRow[i, m, t], x[i, m, t], -1.0 / M);
                        // A slot with x = 50 needs y >= 0.00005, which the binary y can meet only
                        // as 1; a lot with y = 1 can hold at most M units.
                        solver.SetCoefficient(xyBindingRow[i, m, t], y[i, m, t], 1);
                    }
                }
            }

            // constraint (4) yt - yt-1 + zt1 - zt2 = 0
            var changeStyleRow = new int[jobs, machineCount, horizon];

            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // iterate over every machine row
                for (var m = 0; m < machineCount; m++)
                {
                    // iterate over every time period
                    for (var t = 0; t < horizon; t++)
                    {
                        // create a new row
                        solver.AddRow($"changeStyleRow({i},{m},{t})", out changeStyleRow[i, m, t]);
                        // Equality to zero makes z1 - z2 equal to y at t minus y at t-1.
                        solver.SetBounds(changeStyleRow[i, m, t], 0, 0);
                        solver.SetCoefficient(changeStyleRow[i, m, t], y[i, m, t], 1);
                        if (t > 0)
                        {
                            // In slot 0 the term is left out, so the slot before the first counts
                            // as empty.
                            solver.SetCoefficient(changeStyleRow[i, m, t], y[i, m, t - 1], -1);
                        }
                        solver.SetCoefficient(changeStyleRow[i, m, t], z1[i, m, t], -1);
                        // Going from empty to filled gives z1 = 1, and from filled to empty gives
                        // z2 = 1. With no change z1 equals z2, and row (5) then leaves both at 0.
                        solver.SetCoefficient(changeStyleRow[i, m, t], z2[i, m, t], 1);
                    }
                }
            }

            // constraint (5) zt1 + zt2 <= 1
            var z1z2NoOverlapRow = new int[jobs, machineCount, horizon];

            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // iterate over every machine row
                for (var m = 0; m < machineCount; m++)
                {
                    // iterate over every time period
                    for (var t = 0; t < horizon; t++)
                    {
                        // create a new row <= 1
                        solver.AddRow($"z1z2NoOverlapRow({i},{m},{t})", out z1z2NoOverlapRow[i, m, t]);
                        // Bounds 0 to 1 on z1 + z2 stop both markers from being set in the same
                        // slot.
                        solver.SetBounds(z1z2NoOverlapRow[i, m, t], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, m, t], z1[i, m, t], 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, m, t], z2[i, m, t], 1);
                    }
                }
            }

            // constraint (6) sum y <= 1
            var noOverlapRow = new int[machineCount, horizon];

            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                for (var t = 0; t < horizon; t++)
                {
                    // create a new row <= 1
                    solver.AddRow($"noOverlapRow({m},{t})", out noOverlapRow[m, t]);
                    // At most one order per machine slot; the ready and delivery rows rely on this
                    // to read a single order's day from the sum of weighted y values.
                    solver.SetBounds(noOverlapRow[m, t], 0, 1);

                    // iterate over every job for the job row
                    for (var j = 0; j < jobs; j++)
                    {
                        // set the coefficient for every y variable to one
                        solver.SetCoefficient(noOverlapRow[m, t], y[j, m, t], 1);
                    }
                }
            }

            // constraint (7) packing condition
            var machineTaskEndRow = new int[machineCount, horizon];

            // Constraint (7) chains slot ends: w at t equals w at t-1 plus processing days plus
            // setup days, so the w values rise along each machine's slots.
            for (var m = 0; m < machineCount; m++)
            {
                for (var t = 0; t < horizon; t++)
                {
                    // create a new row
                    solver.AddRow($"machineTaskEndRow({m},{t})", out machineTaskEndRow[m, t]);

                    // the first period starts at the machine's ready day
                    if (t == 0)
                    {
                        // In slot 0 the end day is the machine's ready day plus processing and
                        // averaged setup days.
                        solver.SetBounds(
                            machineTaskEndRow[m, t], machines[m].ReadyToStartDay, machines[m].ReadyToStartDay);
                    }
                    else
                    {
                        // Later slots have a zero right-hand side, so their end is the previous
                        // end plus this slot's work.
                        solver.SetBounds(machineTaskEndRow[m, t], 0, 0);
                    }

                    // set the coefficient for w to one
                    solver.SetCoefficient(machineTaskEndRow[m, t], w[m, t], 1);

                    // set the coefficient for w t-1 to minus one
                    if (t > 0)
                    {
                        // Moving w at t-1 into the row links each slot to the one before it.
                        solver.SetCoefficient(machineTaskEndRow[m, t], w[m, t - 1], -1);
                    }

                    for (var i1 = 0; i1 < jobs; i1++)
                    {
                        // Looks up the rate by order and machine Id; in this data every pair has a
                        // row.
                        var productionRate = dailyProductionRate.Where(
                            rate => rate.OrderId == orders[i1].Id && rate.MachineId == machines[m].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();

                        // Each unit takes 1 / rate days, so 160 units at rate 16 add 10 days to
                        // the slot.
                        solver.SetCoefficient(machineTaskEndRow[m, t], x[i1, m, t], -1.0 / productionRate);

                        // include setup time on first period
                        var averageSetupTime = changeOverSetupTime.Where(
                            setupTime => setupTime.ToOrderId == orders[i1].Id)
                            .Select(setupTime => setupTime.SetupTimeInHours)
                            .Average();

                        // Slot 0 has no previous slot to name a predecessor, so it is charged the
                        // average of all changeovers into the order, in days. For order 0 that is
                        // (4 + 3 + 2) / 3 = 3 hours = 0.125 days. Average throws if no setup row
                        // targets the order.
                        if (t == 0)
                        {
                            solver.SetCoefficient(machineTaskEndRow[m, t], y[i1, m, t], -averageSetupTime / 24.0);
                        }

                        for (var i2 = 0; i2 < jobs; i2++)
                        {
                            if (i1 != i2)
                            {
                                // Hours to switch from order i2 to order i1, the direction that
                                // r[i1,i2] describes.
                                var specificSetupTime = changeOverSetupTime.Where(
                                    setupTime => setupTime.ToOrderId == orders[i1].Id && setupTime.FromOrderId == orders[i2].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours)
                                    .FirstOrDefault();

                                if (t > 0)
                                {
                                    // Hours are divided by 24 to give days; if order 2 follows
                                    // order 3, r[2,3] = 1 adds 5 / 24, about 0.208 days.
                                    solver.SetCoefficient(machineTaskEndRow[m, t], r[i1, i2, m, t], -specificSetupTime / 24.0);
                                }
                            }
                        }
                    }
                }
            }

            // constraint (8) w <= deliveryDate
            var deliveryRow = new int[machineCount, horizon];

            // select max delivery date
            var maxDeliveryDate = orders.Select(order => order.DeliveryDay).Max() * 2;

            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                for (var t = 0; t < horizon; t++)
                {
                    // create a new row
                    solver.AddRow($"deliveryRow({m},{t})", out deliveryRow[m, t]);

                    // unbound from above
                    solver.SetBounds(deliveryRow[m, t], -maxDeliveryDate, Rational.PositiveInfinity);

                    // set the coefficient for w to minus one
                    solver.SetCoefficient(deliveryRow[m, t], w[m, t], -1);

                    // With y binary and at most one order per slot, the row reduces to w <= that
                    // order's delivery day, or w <= 30 if the slot is empty.
                    for (var i = 0; i < jobs; i++)
                    {
                        // For example, with order 2 (due 13) active: w <= 30 + (13 - 30) = 13.
                        solver.SetCoefficient(deliveryRow[m, t], y[i, m, t], orders[i].DeliveryDay - maxDeliveryDate);
                    }
                }
            }

            // constraint (9) readyToStart <= w
            var readyToProcessRow = new int[machineCount, horizon];

            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                for (var t = 0; t < horizon; t++)
                {
                    // create a new row
                    solver.AddRow($"readyToProcessRow({m},{t})", out readyToProcessRow[m, t]);

                    // From slot 1 on, the active order's ready day is compared with the end of the
                    // previous slot.
                    if (t > 0)
                    {
                        // subtract wj,t-1
                        solver.SetCoefficient(readyToProcessRow[m, t], w[m, t - 1], -1);

                        // The row reads ready day of the active order minus w at t-1 <= 0, so a
                        // slot may start an order only after that order is ready.
                        solver.SetBounds(readyToProcessRow[m, t], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // In slot 0 the active order's ready day must not exceed the machine's
                        // ready day; an empty slot contributes 0 and always passes.
                        solver.SetBounds(readyToProcessRow[m, t], Rational.NegativeInfinity, machines[m].ReadyToStartDay);
                    }

                    // iterate over every job
                    for (var i = 0; i < jobs; i++)
                    {
                        // Order 3, ready on day 7, can fill slot t only if slot t-1 on that
                        // machine ended on day 7 or later.
                        solver.SetCoefficient(readyToProcessRow[m, t], y[i, m, t], orders[i].ReadyToStartDay);
                    }
                }
            }

            // constraint (12) yj,m,t + yj,m,t-1 <= 1
            var noRepeatChangeOverRow = new int[jobs, machineCount, horizon];
            
            // iterate over every job row
            for (var i = 0; i < jobs; i++)
            {
                // iterate over every machine row
                for (var m = 0; m < machineCount; m++)
                {
                    // iterate over every time period
                    for (var t = 1; t < horizon; t++)
                    {
                        // create a new row
                        solver.AddRow($"noRepeatChangeOverRow({i},{m},{t})", out noRepeatChangeOverRow[i, m, t]);

                        // bounded by one from above
                        solver.SetBounds(noRepeatChangeOverRow[i, m, t], 0, 1);

                        // set the coefficient for y to plus one
                        solver.SetCoefficient(noRepeatChangeOverRow[i, m, t], y[i, m, t], 1);

                        // With bounds 0 to 1, the same order cannot fill two consecutive slots on
                        // one machine, so each filled slot that follows another filled slot is a
                        // change between two different orders.
                        solver.SetCoefficient(noRepeatChangeOverRow[i, m, t], y[i, m, t - 1], 1);
                    }
                }
            }

            // constraint (13) 2 rj,k,m,t <= yj,m,t + yk,m,t-1
            var oneZeroIsZeroRow = new int[jobs, jobs, machineCount, horizon];
            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                // this time starting at one
                for (var t = 1; t < horizon; t++)
                {
                    // iterate over every jobs row
                    for (var j = 0; j < jobs; j++)
                    {
                        // Only pairs of distinct orders get rows; r[j,j,...] variables exist but
                        // appear in no row or goal term.
                        for (var k = 0; k < jobs; k++)
                        {
                            // avoid the same job pair
                            if (j != k)
                            {
                                // create a new row
                                solver.AddRow($"oneZeroIsZeroRow({j},{k},{m},{t})", out oneZeroIsZeroRow[j, k, m, t]);

                                // unbound from above
                                solver.SetBounds(oneZeroIsZeroRow[j, k, m, t], 0, Rational.PositiveInfinity);

                                // set the coefficient for y to plus one
                                solver.SetCoefficient(oneZeroIsZeroRow[j, k, m, t], y[j, m, t], 1);

                                if (t > 0)
                                {
                                    // Adds the flag of order k in the previous slot.
                                    solver.SetCoefficient(oneZeroIsZeroRow[j, k, m, t], y[k, m, t - 1], 1);
                                }

                                if (t > 0)
                                {
                                    // The row reads y[j,t] + y[k,t-1] - 2r >= 0, so r can be 1
                                    // only when j fills slot t and k filled slot t-1.
                                    solver.SetCoefficient(oneZeroIsZeroRow[j, k, m, t], r[j, k, m, t], -2);
                                }
                                else
                                {
                                    solver.SetCoefficient(oneZeroIsZeroRow[j, k, m, t], r[j, k, m, t], -1);
                                }
                            }
                        }
                    }
                }
            }

            // constraint (14) yj,m,t + yk,m,t-1 - 1 <= rj,k,m,t
            var twoOneIsOneRow = new int[jobs, jobs, machineCount, horizon];

            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                // this time starting at one
                for (var t = 1; t < horizon; t++)
                {
                    // iterate over every jobs row
                    for (var j = 0; j < jobs; j++)
                    {
                        // Rows are built only for distinct pairs, matching constraint (13).
                        for (var k = 0; k < jobs; k++)
                        {
                            // avoid the same job pair
                            if (j != k)
                            {
                                // create a new row
                                solver.AddRow($"twoOneIsOneRow({j},{k},{m},{t})", out twoOneIsOneRow[j, k, m, t]);

                                // unbound from above
                                // since 2rjkmt - yjmt - ykmt-1 is at least -1
                                solver.SetBounds(twoOneIsOneRow[j, k, m, t], -1, Rational.PositiveInfinity);

                                // set the coefficient for rikmt to plus two
                                solver.SetCoefficient(twoOneIsOneRow[j, k, m, t], r[j, k, m, t], 2);

                                // set the coefficient for y
                                solver.SetCoefficient(twoOneIsOneRow[j, k, m, t], y[j, m, t], -1);
                                // Together with the r term, the row so far reads 2r - y[j,t] -
                                // y[k,t-1] >= -1.
                                solver.SetCoefficient(twoOneIsOneRow[j, k, m, t], y[k, m, t - 1], -1);
                                // Adding the flags of all other orders in both slots keeps the row
                                // from forcing r when another order is involved.
                                for (var i = 0; i < jobs; i++)
                                {
                                    if (i != j)
                                    {
                                        // If j fills slot t and k filled slot t-1, these extra
                                        // sums are 0 by constraint (6), so 2r - 2 >= -1 gives r >=
                                        // 0.5, and the binary r becomes 1.
                                        solver.SetCoefficient(twoOneIsOneRow[j, k, m, t], y[i, m, t], 1);
                                    }

                                    if (i != k && t > 0)
                                    {
                                        // If another order filled slot t-1 instead of k, this adds
                                        // 1, so 2r - 1 + 1 >= -1 holds for any r and constraint
                                        // (13) then sets r to 0.
                                        solver.SetCoefficient(twoOneIsOneRow[j, k, m, t], y[i, m, t - 1], 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The goal is a row whose value is the weighted sum of r terms set below.
            solver.AddRow("goalRow", out var goalRow);
            // Priority 0 with true asks the solver to minimize that row.
            solver.AddGoal(goalRow, 0, true);

            // iterate over every machine row
            for (var m = 0; m < machineCount; m++)
            {
                // iterate over every time period
                // this time starting at one
                for (var t = 1; t < horizon; t++)
                {
                    // iterate over every jobs row
                    for (var j = 0; j < jobs; j++)
                    {
                        for (var k = 0; k < jobs; k++)
                        {
                            // avoid the same job pair
                            if (j != k)
                            {
                                // Hours to switch from order k to order j, matching the r[j,k]
                                // direction used in constraint (7).
                                var pairSetupTime = changeOverSetupTime.Where(
                                    setupTime => setupTime.ToOrderId == orders[j].Id && setupTime.FromOrderId == orders[k].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours)
                                    .FirstOrDefault();

                                // Goal weights are in hours while constraint (7) uses days; for
                                // example, order 2 after order 1 adds 2 to the goal.
                                solver.SetCoefficient(goalRow, r[j, k, m, t], pairSetupTime);
                            }
                        }
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");

            // Solver Foundation simplex parameters are passed to the lp_solve plugin's Solve call.
            var parameters = new Microsoft.SolverFoundation.Solvers.SimplexSolverParams();

            // Turns on cut generation for the integer search.
            parameters.MixedIntegerGenerateCuts = true;

            // Solve runs branch and bound over the binary y, z1, z2 and r variables; MipResult
            // reports the outcome of that search.
            var solution = solver.Solve(parameters);

            // Values are printed only for a proven optimum; any other result, including infeasible
            // or interrupted, goes to the else branch.
            if (solution.MipResult == Microsoft.SolverFoundation.Services.LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");

                for(var i = 0; i < jobs; i++)
                {
                    // Prints each order's ready and delivery day before its per-machine slot
                    // details.
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);

                    for (var m = 0; m < machineCount; m++)
                    {
                        // Repeats the rate lookup from constraint (7) for display only.
                        var productionRate = dailyProductionRate.Where(
                            rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[m].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();

                        Console.WriteLine("The production rate of machine " + m + " on order " + i + " is " + productionRate);

                        for (var t = 0; t < horizon; t++)
                        {
                            // GetValue returns a Rational, converted to double below.
                            var orderQuantity = solver.GetValue(x[i, m, t]);

                            var orderStart = solver.GetValue(y[i, m, t]);

                            // The same w value is printed once for each order, because the loops
                            // run order by order.
                            var machineEnd = solver.GetValue(w[m, t]);

                            var machineEndToString = "";

                            // End days of magnitude M or more print as blank.
                            if (Math.Abs(machineEnd.ToDouble()) < M)
                                machineEndToString = machineEnd.ToDouble() + "";

                            Console.WriteLine(
                                "x(" + i + "," + m + "," + t + ") = " + Math.Round(orderQuantity.ToDouble())
                                + "; y(" + i + "," + m + "," + t + ") = " + orderStart
                                + "; Period " + t + " end at " + machineEndToString);
                        }

                    }
                }

                // Rebuilds the goal value from the solved r values instead of reading the goal
                // row.
                var timeToSetup = 0.0;

                for (var m = 0; m < machineCount; m++)
                {
                    for (var t = 1; t < horizon; t++)
                    {
                        for (var i = 0; i < jobs; i++)
                        {
                            for (var k = 0; k < jobs; k++)
                            {
                                // r[i,k,m,t] with t from 1 matches the indices the goal used.
                                var nozzleChange = solver.GetValue(r[i, k, m, t]);

                                // Same From and To pairing as the goal terms, so each product
                                // below equals that goal term's contribution.
                                var pairSetupTime = changeOverSetupTime.Where(
                                    setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[k].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours)
                                    .FirstOrDefault();

                                // r is binary, but the solver can return tiny values. Only values
                                // above zero between two jobs are listed and added to the total.
                                if (i != k && nozzleChange.ToDouble() > 0)
                                {
                                    Console.WriteLine(
                                        "r(" + i + "," + k + "," + m + "," + t + ") = " + nozzleChange.ToDouble()
                                        + ", setup time: " + pairSetupTime);

                                    // A binary r at 1 adds the full changeover hours; a fractional
                                    // value adds that fraction of them.
                                    timeToSetup += nozzleChange.ToDouble() * pairSetupTime;
                                }
                            }
                        }
                    }
                }

                // The total is in hours, like the goal coefficients.
                Console.WriteLine("Goal is: " + timeToSetup);

                // Waits for Enter so the output stays visible; the non-optimal branch does not
                // wait.
                Console.ReadLine();
            }
            else
            {
                // No solution values are printed in this case.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
