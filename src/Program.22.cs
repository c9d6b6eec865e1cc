/*
 * Builds and solves a small mixed-integer scheduling model with the LpSolve plugin for Solver
 * Foundation: four orders are placed into four sequential slots on each of four machines, and the
 * model looks for the least total changeover setup time. Hard-coded sample data (orders, machines,
 * daily rates, setup hours) is turned first into variables, then into constraint rows, then into a
 * goal row, all on one solver instance. The index arrays returned by AddVariable and AddRow are
 * the shared state that ties the later SetCoefficient calls and the final GetValue reads together.
 * Rows can only be built after every variable they reference exists, and results are printed only
 * when the MIP result is optimal.
 */
using System.ServiceModel;

using System;
using System.Linq;
using System.Collections.Generic;

using SolverFoundation.Plugin.LpSolve;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Solvers;
using Microsoft.SolverFoundation.Services;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Self-contained test: it builds its own data, model and solver, and only writes to the
        /// console.
        /// </summary>
        static void RunRealModelTest2()
        {
            var orders = new List<EOrder>();
            var machines = new List<EMachine>();
            var dailyProductionRates = new List<DailyProductionRate>();
            var setupTimes = new List<ChangeOverSetupTime>();
            // Setup times are given in hours while the w variables are in days, so setup hours are
            // divided by this value wherever they add to a period's end day.
            double hoursInOneDay = 24;

            // Orders are addressed by list position i when indexing variables, and by Id when
            // looking up rates and setup times; here the two match.
            orders.Add(new EOrder() { Id = 0, Name = "J001", ReadyToStartDay = 1, DeliveryDay = 11, Quantity = 225 });
            orders.Add(new EOrder() { Id = 1, Name = "J002", ReadyToStartDay = 0, DeliveryDay = 10, Quantity = 180 });
            orders.Add(new EOrder() { Id = 2, Name = "J003", ReadyToStartDay = 3, DeliveryDay = 13, Quantity = 255 });
            orders.Add(new EOrder() { Id = 3, Name = "J004", ReadyToStartDay = 7, DeliveryDay = 15, Quantity = 240 });

            // Each machine's ReadyToStartDay is 0. It becomes the lower bound of every w on that
            // machine and the right-hand side of the t = 0 machineTaskEndRow and
            // readyToProcessRow.
            machines.Add(new EMachine() { Id = 0, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 1, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 2, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 3, ReadyToStartDay = 0 });

            // One entry for each of the 16 machine/order pairs; lookups below take the first match
            // by (OrderId, MachineId). Machine 0 on order 0 has 15, every other pair has 16.
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 0, Rate = 15 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 1, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 1, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 1, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 1, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 3, Rate = 16 });

            // One entry for each ordered pair of distinct orders (12 of them); no pair maps an
            // order to itself. Entries that share a ToOrderId are also averaged to get the setup
            // cost of an order placed in slot 0, where there is no known predecessor.
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 1, SetupTimeInHours = 1 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 2, SetupTimeInHours = 2 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 3, SetupTimeInHours = 3 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 0, SetupTimeInHours = 1 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 2, SetupTimeInHours = 2 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 3, SetupTimeInHours = 1 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 1, SetupTimeInHours = 2 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 3, SetupTimeInHours = 4 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 0, SetupTimeInHours = 3 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 1, SetupTimeInHours = 1 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 2, SetupTimeInHours = 4 });

            // Every AddVariable and AddRow hands back an index through its out parameter; the
            // arrays below keep those indices so rows and results can refer to variables by
            // (order, machine, slot).
            LpSolveSolver lpSolveSolver = new LpSolveSolver();
            int noOfOrders = orders.Count;
            int noOfMachines = machines.Count;
            // Number of sequential slots per machine; slot t follows slot t-1, and constraints
            // that link neighbouring slots skip the previous-slot term at t = 0.
            int noOfPeriods = 4;
            // Used as the upper multiplier in xyBindingRow, and as the cutoff for printing a
            // period's end day.
            double bigNumber = 1000000;
            // Minimum quantity that must be produced in any slot where an order is placed (see
            // lotSizeRow).
            double ratioLimit = 10;
            int[, ,] xVariableIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[, ,] yVariableIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[,] wVariableIndice = new int[noOfMachines, noOfPeriods];
            int[, ,] z1VariableIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[, ,] z2VariableIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            // r is indexed as (order i in slot t, order j in slot t-1, machine, slot) and marks a
            // changeover from j to i.
            int[, , ,] rVariableIndice = new int[noOfOrders, noOfOrders, noOfMachines, noOfPeriods];
            int[] taskWorkRowIndice = new int[noOfOrders];
            int[, ,] lotSizeRowIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[, ,] xyBindingRowIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[,] noOverlapRowIndice = new int[noOfMachines, noOfPeriods];
            int[,] machineTaskEndRowIndice = new int[noOfMachines, noOfPeriods];
            int[,] deliveryRowIndice = new int[noOfMachines, noOfPeriods];
            int[,] readyToProcessRowIndice = new int[noOfMachines, noOfPeriods];
            int[, ,] changeStyleRowIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[, ,] z1z2NoOverlapRowIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int[, ,] noRepeatChangeOverRowIndice = new int[noOfOrders, noOfMachines, noOfPeriods];
            int goalRow;
            int[, , ,] oneZeroIsZeroRowIndice = new int[noOfOrders, noOfOrders, noOfMachines, noOfPeriods];
            int[, , ,] twoOneIsOneRowIndice = new int[noOfOrders, noOfOrders, noOfMachines, noOfPeriods];

            string nameIndex;
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // x(i,m,t) is the continuous, non-negative quantity of order i made on
                        // machine m in slot t. With 4 orders, 4 machines and 4 slots there are 64
                        // of them.
                        nameIndex = "x(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddVariable(nameIndex, out xVariableIndice[i, m, t]);
                        lpSolveSolver.SetBounds(xVariableIndice[i, m, t], 0, Rational.PositiveInfinity);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // y(i,m,t) is a 0/1 flag for order i occupying slot t on machine m.
                        nameIndex = "y(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddVariable(nameIndex, out yVariableIndice[i, m, t]);
                        lpSolveSolver.SetBounds(yVariableIndice[i, m, t], 0, 1);
                        lpSolveSolver.SetIntegrality(yVariableIndice[i, m, t], true);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // z1 and z2 are 0/1 variables whose only links are changeStyleRow and
                        // z1z2NoOverlapRow.
                        nameIndex = "z1(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddVariable(nameIndex, out z1VariableIndice[i, m, t]);
                        lpSolveSolver.SetBounds(z1VariableIndice[i, m, t], 0, 1);
                        lpSolveSolver.SetIntegrality(z1VariableIndice[i, m, t], true);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        nameIndex = "z2(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddVariable(nameIndex, out z2VariableIndice[i, m, t]);
                        lpSolveSolver.SetBounds(z2VariableIndice[i, m, t], 0, 1);
                        lpSolveSolver.SetIntegrality(z2VariableIndice[i, m, t], true);
                    }
                }
            }
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    nameIndex = "w(" + m + "," + t + ")";
                    lpSolveSolver.AddVariable(nameIndex, out wVariableIndice[m, t]);
                    // w(m,t) is the end day of slot t on machine m. Its lower bound is the
                    // machine's ready day.
                    lpSolveSolver.SetBounds(wVariableIndice[m, t], machines[m].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int j = 0; j < noOfOrders; j++)
                {
                    for (int m = 0; m < noOfMachines; m++)
                    {
                        for (int t = 0; t < noOfPeriods; t++)
                        {
                            // 256 binary r variables, one per ordered pair (i, j) including i ==
                            // j; rows below only reference pairs with i != j.
                            nameIndex = "r(" + i + "," + j + "," + m + "," + t + ")";
                            lpSolveSolver.AddVariable(nameIndex, out rVariableIndice[i, j, m, t]);
                            lpSolveSolver.SetBounds(rVariableIndice[i, j, m, t], 0, 1);
                            lpSolveSolver.SetIntegrality(rVariableIndice[i, j, m, t], true);
                        }
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                // Equality row: all x of order i, over every machine and slot, must add up exactly
                // to its quantity. For example, J001's 16 x values must total 225.
                nameIndex = "taskWorkRow(" + i + ")";
                lpSolveSolver.AddRow(nameIndex, out taskWorkRowIndice[i]);
                lpSolveSolver.SetBounds(taskWorkRowIndice[i], orders[i].Quantity, orders[i].Quantity);
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        lpSolveSolver.SetCoefficient(taskWorkRowIndice[i], xVariableIndice[i, m, t], 1);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // Row x - 10*y >= 0: a slot that holds the order must carry at least 10
                        // units.
                        nameIndex = "lotSizeRow(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddRow(nameIndex, out lotSizeRowIndice[i, m, t]);
                        lpSolveSolver.SetBounds(lotSizeRowIndice[i, m, t], 0, Rational.PositiveInfinity);
                        lpSolveSolver.SetCoefficient(lotSizeRowIndice[i, m, t], xVariableIndice[i, m, t], 1);
                        lpSolveSolver.SetCoefficient(lotSizeRowIndice[i, m, t], yVariableIndice[i, m, t], -ratioLimit);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // Row y - x/1000000 >= 0, that is x <= 1000000*y: with y = 0 the slot's
                        // quantity is forced to 0. Together with lotSizeRow, y = 1 gives 10 <= x
                        // <= 1000000.
                        nameIndex = "xyBindingRow(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddRow(nameIndex, out xyBindingRowIndice[i, m, t]);
                        lpSolveSolver.SetBounds(xyBindingRowIndice[i, m, t], 0, Rational.PositiveInfinity);
                        lpSolveSolver.SetCoefficient(xyBindingRowIndice[i, m, t], xVariableIndice[i, m, t], -1 / bigNumber);
                        lpSolveSolver.SetCoefficient(xyBindingRowIndice[i, m, t], yVariableIndice[i, m, t], 1);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // Row y(t) - y(t-1) - z1 + z2 = 0, so z1 - z2 equals the change in y
                        // between slots. For example, y going 0 to 1 gives z1 = 1 and z2 = 0. At t
                        // = 0 there is no y(t-1) term, so z1 - z2 = y(0).
                        nameIndex = "changeStyleRow(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddRow(nameIndex, out changeStyleRowIndice[i, m, t]);
                        lpSolveSolver.SetBounds(changeStyleRowIndice[i, m, t], 0, 0);
                        lpSolveSolver.SetCoefficient(changeStyleRowIndice[i, m, t], yVariableIndice[i, m, t], 1);
                        if (t > 0)
                            lpSolveSolver.SetCoefficient(changeStyleRowIndice[i, m, t], yVariableIndice[i, m, t - 1], -1);
                        lpSolveSolver.SetCoefficient(changeStyleRowIndice[i, m, t], z1VariableIndice[i, m, t], -1);
                        lpSolveSolver.SetCoefficient(changeStyleRowIndice[i, m, t], z2VariableIndice[i, m, t], 1);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 0; t < noOfPeriods; t++)
                    {
                        // z1 + z2 <= 1 stops both from being 1 at once, which would otherwise let
                        // them cancel in changeStyleRow.
                        nameIndex = "z1z2NoOverlapRow(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddRow(nameIndex, out z1z2NoOverlapRowIndice[i, m, t]);
                        lpSolveSolver.SetBounds(z1z2NoOverlapRowIndice[i, m, t], 0, 1);
                        lpSolveSolver.SetCoefficient(z1z2NoOverlapRowIndice[i, m, t], z1VariableIndice[i, m, t], 1);
                        lpSolveSolver.SetCoefficient(z1z2NoOverlapRowIndice[i, m, t], z2VariableIndice[i, m, t], 1);
                    }
                }
            }
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    // At most one order per slot per machine; an empty slot is allowed.
                    nameIndex = "noOverlapRow(" + m + "," + t + ")";
                    lpSolveSolver.AddRow(nameIndex, out noOverlapRowIndice[m, t]);
                    lpSolveSolver.SetBounds(noOverlapRowIndice[m, t], 0, 1);
                    for (int i = 0; i < noOfOrders; i++)
                    {
                        lpSolveSolver.SetCoefficient(noOverlapRowIndice[m, t], yVariableIndice[i, m, t], 1);
                    }
                }
            }
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    // Row w(t) - w(t-1) - sum(x/rate) - setup/24 = bound, so each slot's end day
                    // is the previous end plus production and setup time. Because xyBindingRow
                    // zeroes x in an empty slot, such a slot keeps the previous end day.
                    nameIndex = "machineTaskEndRow(" + m + "," + t + ")";
                    lpSolveSolver.AddRow(nameIndex, out machineTaskEndRowIndice[m, t]);
                    // Slot 0 has no previous w, so its row is pinned to the machine's ready day
                    // instead of 0. The result is w(m,0) = ReadyToStartDay + production + setup.
                    if (t == 0)
                        lpSolveSolver.SetBounds(machineTaskEndRowIndice[m, t], machines[m].ReadyToStartDay, machines[m].ReadyToStartDay);
                    else
                        lpSolveSolver.SetBounds(machineTaskEndRowIndice[m, t], 0, 0);

                    lpSolveSolver.SetCoefficient(machineTaskEndRowIndice[m, t], wVariableIndice[m, t], 1);
                    if (t > 0)
                        lpSolveSolver.SetCoefficient(machineTaskEndRowIndice[m, t], wVariableIndice[m, t - 1], -1);

                    for (int i = 0; i < noOfOrders; i++)
                    {
                        // Rate for this order on this machine, for example 15 for machine 0 on
                        // order 0; a missing pair would give the default value.
                        var dailyProductionRate = dailyProductionRates
                            .Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[m].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();

                        // The order's quantity enters the end-day balance through the coefficient
                        // -1 / rate.
                        lpSolveSolver.SetCoefficient(machineTaskEndRowIndice[m, t], xVariableIndice[i, m, t], -1 / dailyProductionRate);

                        // Mean of all setup hours into order i. For order 0 the entries are 1, 2
                        // and 3 hours, so the mean is 2 and the slot-0 coefficient on y is -2/24
                        // day.
                        var changeOverSetupTimeToTask = setupTimes
                            .Where(setupTime => setupTime.ToOrderId == orders[i].Id)
                            .Select(setupTime => setupTime.SetupTimeInHours)
                            .Average();

                        // Only slot 0 uses the averaged setup on y; later slots charge the exact
                        // pair cost through r instead.
                        if (t == 0)
                            lpSolveSolver.SetCoefficient(machineTaskEndRowIndice[m, t], yVariableIndice[i, m, t], -changeOverSetupTimeToTask / hoursInOneDay);
                        for (int j = 0; j < noOfOrders; j++)
                        {
                            if (i != j)
                            {
                                // Exact setup hours for switching from order j to order i. For
                                // example, from J003 (Id 2) to J004 (Id 3) this is 4 hours, so
                                // r(3,2,m,t) gets -4/24 in slot t > 0.
                                var changeOverSetupTime = setupTimes
                                    .Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[j].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours)
                                    .FirstOrDefault();

                                if (t > 0)
                                    lpSolveSolver.SetCoefficient(machineTaskEndRowIndice[m, t], rVariableIndice[i, j, m, t], -changeOverSetupTime / hoursInOneDay);
                            }
                        }
                    }
                }
            }
            // The latest delivery day is 15, so largeNumber is 30.
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    // The row is sum(y * (DeliveryDay - largeNumber)) - w >= -largeNumber. The
                    // period's end day may not exceed the due day of the order placed in it. With
                    // no order in the slot, the sum is 0, so w is capped at largeNumber, twice the
                    // latest delivery day.
                    nameIndex = "deliveryRow(" + m + "," + t + ")";
                    lpSolveSolver.AddRow(nameIndex, out deliveryRowIndice[m, t]);
                    lpSolveSolver.SetBounds(deliveryRowIndice[m, t], -largeNumber, Rational.PositiveInfinity);
                    lpSolveSolver.SetCoefficient(deliveryRowIndice[m, t], wVariableIndice[m, t], -1);
                    for (int i = 0; i < noOfOrders; i++)
                    {
                        // Worked case: J001 in the slot gives coefficient 11 - 30 = -19, so the
                        // row reads -19 - w >= -30, that is w <= 11, its delivery day.
                        lpSolveSolver.SetCoefficient(deliveryRowIndice[m, t], yVariableIndice[i, m, t], orders[i].DeliveryDay - largeNumber);
                    }
                }
            }
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    // Row sum(y * order ReadyToStartDay) - w(t-1) <= 0: the order placed in slot t
                    // may not start before the previous slot's end day.
                    nameIndex = "readyToProcessRow(" + m + "," + t + ")";
                    lpSolveSolver.AddRow(nameIndex, out readyToProcessRowIndice[m, t]);

                    // For t > 0 the right-hand side is 0 and the previous end day appears on the
                    // left.
                    if (t > 0)
                    {
                        lpSolveSolver.SetCoefficient(readyToProcessRowIndice[m, t], wVariableIndice[m, t - 1], -1);

                        lpSolveSolver.SetBounds(readyToProcessRowIndice[m, t], Rational.NegativeInfinity, 0);
                    }
                    else
                        lpSolveSolver.SetBounds(readyToProcessRowIndice[m, t], Rational.NegativeInfinity, machines[m].ReadyToStartDay);

                    for (int i = 0; i < noOfOrders; i++)
                    {
                        // With at most one y set per slot, this sum is either 0 or the ready day
                        // of the single placed order.
                        lpSolveSolver.SetCoefficient(readyToProcessRowIndice[m, t], yVariableIndice[i, m, t], orders[i].ReadyToStartDay);
                    }
                }
            }
            for (int i = 0; i < noOfOrders; i++)
            {
                for (int m = 0; m < noOfMachines; m++)
                {
                    for (int t = 1; t < noOfPeriods; t++)
                    {
                        // y(t) + y(t-1) <= 1 from slot 1 on: the same order cannot sit in two
                        // consecutive slots of a machine.
                        nameIndex = "noRepeatChangeOverRow(" + i + "," + m + "," + t + ")";
                        lpSolveSolver.AddRow(nameIndex, out noRepeatChangeOverRowIndice[i, m, t]);
                        lpSolveSolver.SetBounds(noRepeatChangeOverRowIndice[i, m, t], 0, 1);
                        lpSolveSolver.SetCoefficient(noRepeatChangeOverRowIndice[i, m, t], yVariableIndice[i, m, t], 1);
                        lpSolveSolver.SetCoefficient(noRepeatChangeOverRowIndice[i, m, t], yVariableIndice[i, m, t - 1], 1);
                    }
                }
            }
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    for (int i = 0; i < noOfOrders; i++)
                    {
                        for (int j = 0; j < noOfOrders; j++)
                        {
                            if (i != j)
                            {
                                // Upper link of r: the row keeps r(i,j,m,t) at 0 unless the
                                // placement it stands for actually happens.
                                nameIndex = "oneZeroIsZeroRow(" + i + "," + j + "," + m + "," + t + ")";
                                lpSolveSolver.AddRow(nameIndex, out oneZeroIsZeroRowIndice[i, j, m, t]);
                                lpSolveSolver.SetBounds(oneZeroIsZeroRowIndice[i, j, m, t], 0, Rational.PositiveInfinity);
                                lpSolveSolver.SetCoefficient(oneZeroIsZeroRowIndice[i, j, m, t], yVariableIndice[i, m, t], 1);
                                if (t > 0)
                                    lpSolveSolver.SetCoefficient(oneZeroIsZeroRowIndice[i, j, m, t], yVariableIndice[j, m, t - 1], 1);
                                // For t > 0 the row reads y_i(t) + y_j(t-1) - 2r >= 0, so r = 1
                                // needs both flags at 1. At t = 0 it reads y_i(0) - r >= 0, so r
                                // can only follow y_i(0).
                                if (t > 0)
                                    lpSolveSolver.SetCoefficient(oneZeroIsZeroRowIndice[i, j, m, t], rVariableIndice[i, j, m, t], -2);
                                else
                                    lpSolveSolver.SetCoefficient(oneZeroIsZeroRowIndice[i, j, m, t], rVariableIndice[i, j, m, t], -1);
                            }
                        }
                    }
                }
            }
            // This row is the lower link of r: r - y_i(t) - y_j(t-1) + sum over k != i of y_k(t) +
            // sum over k != j of y_k(t-1) >= -1 (>= 0 at t = 0). When i is in t and j is in t-1,
            // noOverlapRow makes both sums 0, so r is forced to 1 and the changeover cost is
            // charged. An empty period forces nothing.
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    for (int i = 0; i < noOfOrders; i++)
                    {
                        for (int j = 0; j < noOfOrders; j++)
                        {
                            if (i != j)
                            {
                                nameIndex = "twoOneIsOneRow(" + i + "," + j + "," + m + "," + t + ")";
                                lpSolveSolver.AddRow(nameIndex, out twoOneIsOneRowIndice[i, j, m, t]);
                                lpSolveSolver.SetBounds(twoOneIsOneRowIndice[i, j, m, t], t > 0 ? -1 : 0, Rational.PositiveInfinity);
                                lpSolveSolver.SetCoefficient(twoOneIsOneRowIndice[i, j, m, t], rVariableIndice[i, j, m, t], 1);

                                for (int k = 0; k < noOfOrders; k++)
                                {
                                    // Each order k gets one coefficient per slot: -1 for i itself
                                    // and +1 for every other order.
                                    lpSolveSolver.SetCoefficient(twoOneIsOneRowIndice[i, j, m, t], yVariableIndice[k, m, t], k != i ? 1 : -1);
                                    // At t = 0 there are no previous-slot terms, so r(i,j,m,0) is
                                    // forced to 1 for every j whenever i sits in slot 0; goalRow
                                    // and machineTaskEndRow give r no weight at t = 0.
                                    if (t > 0)
                                        lpSolveSolver.SetCoefficient(twoOneIsOneRowIndice[i, j, m, t], yVariableIndice[k, m, t - 1], k != j ? 1 : -1);
                                }
                            }
                        }
                    }
                }
            }
            lpSolveSolver.AddRow("goalRow", out goalRow);
            // Registers goalRow as the objective with priority 0; true requests minimisation.
            lpSolveSolver.AddGoal(goalRow, 0, true);
            // The objective is total setup hours over all machines: the averaged cost for each
            // order placed in slot 0, plus the exact pair cost for each changeover counted by r in
            // later slots.
            for (int m = 0; m < noOfMachines; m++)
            {
                for (int t = 0; t < noOfPeriods; t++)
                {
                    for (int i = 0; i < noOfOrders; i++)
                    {
                        var changeOverSetupTimeToTask = setupTimes
                            .Where(setupTime => setupTime.ToOrderId == orders[i].Id)
                            .Select(setupTime => setupTime.SetupTimeInHours)
                            .Average();

                        if (t == 0)
                            lpSolveSolver.SetCoefficient(goalRow, yVariableIndice[i, m, t], changeOverSetupTimeToTask);
                        for (int j = 0; j < noOfOrders; j++)
                        {
                            if (i != j)
                            {
                                var changeOverSetupTimeToToTask = setupTimes
                                    .Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[j].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours)
                                    .FirstOrDefault();

                                if (t > 0)
                                    lpSolveSolver.SetCoefficient(goalRow, rVariableIndice[i, j, m, t], changeOverSetupTimeToToTask);
                            }
                        }
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");
            var solverSetting = new SimplexSolverParams();
            // Asks the MIP search to generate cutting planes.
            solverSetting.MixedIntegerGenerateCuts = true;
            // Output is only printed when the mixed-integer result is optimal; any other result,
            // including infeasible, takes the else branch.
            if (lpSolveSolver.Solve(solverSetting).MipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                for (int i = 0; i < noOfOrders; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int m = 0; m < noOfMachines; m++)
                    {
                        var dailyProductionRate = dailyProductionRates
                            .Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[m].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + m + " on order " + i + " is " + dailyProductionRate);
                        for (int t = 0; t < noOfPeriods; t++)
                        {
                            // Values are read by the stored indices, so they line up with the (i,
                            // m, t) loops used to build the model.
                            Rational indicator = lpSolveSolver.GetValue(xVariableIndice[i, m, t]);
                            Rational indicator2 = lpSolveSolver.GetValue(yVariableIndice[i, m, t]);
                            Rational indicator3 = lpSolveSolver.GetValue(wVariableIndice[m, t]);
                            string taskEndTime = "";
                            // End days at or above bigNumber in absolute value are left blank.
                            if (Math.Abs(indicator3.ToDouble()) < bigNumber)
                                taskEndTime = indicator3.ToDouble() + "";
                            // Quantities are rounded to whole units for display; y is printed as
                            // the raw Rational value.
                            string output = "x(" + i + "," + m + "," + t + ") = " + Math.Round(indicator.ToDouble()) + "; " +
                                "y(" + i + "," + m + "," + t + ") = " + indicator2 + "; " +
                                "Period " + t + " end at " + taskEndTime;
                            Console.WriteLine(output);
                        }
                    }
                }

                // Keeps the console open after printing; this happens only on the optimal path.
                Console.ReadLine();
            }
            else
            {
                // No values are read when the result is not optimal.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
