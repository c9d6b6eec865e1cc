/*
 * Builds a mixed-integer model that splits five hard-coded orders into lots, places those lots in
 * five consecutive periods on each of five machines, and minimizes the total hours spent changing
 * over between consecutive lots. Data flows from the order, machine, rate and setup lists into
 * solver variables: quantities x, assignments y, start and stop flags z1 and z2, period end days
 * w, and changeover flags r2. Constraint rows tie these variables together, and a goal row sums
 * the changeover costs. The solver hands every variable and row index back through an out
 * parameter into the int arrays, so each AddVariable must run before any row reads that index.
 * After Solve, values are read back with GetValue and printed per order, machine and period,
 * followed by a recomputed goal total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LostNFoundServer;

using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;

using SolverFoundation.Plugin.LpSolve;

using SimplexSolverParams = Microsoft.SolverFoundation.Solvers.SimplexSolverParams;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Runs one self-contained scenario: it sets up the data, builds and solves the model, and
        /// prints the schedule. It reads the console only to pause after an optimal result.
        /// </summary>
        private static void RunRealModel6()
        {
            // Every variable and row array is indexed by list position, while rate and setup
            // lookups match on Id, so each order's and machine's Id must appear in those lookup
            // tables.
            var orders = new List<EOrder>();
            var machines = new List<EMachine>();
            var dailyProductionRates = new List<DailyProductionRate>();
            var changeOverSetupTimes = new List<ChangeOverSetupTime>();

            // ReadyToStartDay and DeliveryDay lie on the same day axis as the period end days w.
            // Example: J001 can only go into a period that starts on day 1 or later and must end
            // by day 11.
            orders.Add(new EOrder() { Id = 0, Name = "J001", ReadyToStartDay = 1, DeliveryDay = 11, Quantity = 210 });
            orders.Add(new EOrder() { Id = 1, Name = "J002", ReadyToStartDay = 0, DeliveryDay = 10, Quantity = 210 });
            orders.Add(new EOrder() { Id = 2, Name = "J003", ReadyToStartDay = 3, DeliveryDay = 13, Quantity = 226 });
            orders.Add(new EOrder() { Id = 3, Name = "J004", ReadyToStartDay = 7, DeliveryDay = 15, Quantity = 213 });
            orders.Add(new EOrder() { Id = 4, Name = "J005", ReadyToStartDay = 6, DeliveryDay = 15, Quantity = 190 });

            // A machine's ReadyToStartDay is both the lower bound of all its w variables and the
            // fixed start of its period 0, so machine 4 cannot end any period before day 3.
            machines.Add(new EMachine() { Id = 0, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 1, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 2, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 3, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 4, ReadyToStartDay = 3 });

            // Rates are units per day, and machineTaskEndRow divides a lot's quantity by the
            // matching rate to get working days. Example: 210 units of J002 at 18 per day take 210
            // / 18 ≈ 11.67 days.
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 1, Rate = 18 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 4, Rate = 18 });

            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 1, Rate = 18 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 4, Rate = 18 });

            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 1, Rate = 18 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 4, Rate = 18 });

            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 1, Rate = 18 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 4, Rate = 18 });

            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 4, OrderId = 0, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 4, OrderId = 1, Rate = 18 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 4, OrderId = 2, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 4, OrderId = 3, Rate = 16 });
            dailyProductionRates.Add(new DailyProductionRate() { MachineId = 4, OrderId = 4, Rate = 18 });

            // Setup times are hours for switching from FromOrderId to ToOrderId, converted to days
            // by dividing by 24, and the table is not symmetric: 0→4 takes 5 hours but 4→0 takes
            // 2. Each order must appear as ToOrderId at least once, because the period-0 setup
            // averages those entries and Average throws on an empty sequence.
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 1, SetupTimeInHours = 4 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 2, SetupTimeInHours = 3 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 3, SetupTimeInHours = 2 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 4, SetupTimeInHours = 5 });

            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 0, SetupTimeInHours = 4 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 2, SetupTimeInHours = 2 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 3, SetupTimeInHours = 3 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 4, SetupTimeInHours = 3 });

            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 0, SetupTimeInHours = 3 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 1, SetupTimeInHours = 2 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 3, SetupTimeInHours = 5 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 4, SetupTimeInHours = 3 });

            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 0, SetupTimeInHours = 2 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 1, SetupTimeInHours = 3 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 2, SetupTimeInHours = 5 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 4, SetupTimeInHours = 2 });

            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 4, ToOrderId = 0, SetupTimeInHours = 2 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 4, ToOrderId = 1, SetupTimeInHours = 3 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 4, ToOrderId = 2, SetupTimeInHours = 5 });
            changeOverSetupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 4, ToOrderId = 3, SetupTimeInHours = 3 });

            // The solver collects variables and rows by integer index and solves the whole model
            // once at the end.
            var solver = new LpSolveSolver();

            // T orders, M machines and L periods size every array, and L is fixed, so each machine
            // can run at most five lots.
            int T = orders.Count;
            int M = machines.Count;
            int L = 5;

            // sphe is a big-M bound: xyBindingRow caps a lot at sphe units when y is 1. The
            // printout also uses it as the cutoff above which an end day is left blank.
            double sphe = 1000000;
            // K is the minimum lot size: lotSizeRow enforces x ≥ K·y, so any period marked as used
            // must produce at least 10 units.
            double K = 10;

            // vars & ranges
            var x = new int[T, M, L];
            // y[t,m,k] is 1 when period k of machine m is given to order t, and x[t,m,k] holds the
            // continuous quantity made there.
            var y = new int[T, M, L];
            // w[m,k] is the day on which period k of machine m ends.
            var w = new int[M, L];
            // z1 and z2 flag where an order's y switches on or off between periods k−1 and k. Only
            // changeStyleRow and z1z2NoOverlapRow refer to them.
            var z1 = new int[T, M, L];
            var z2 = new int[T, M, L];
            // r2[t,t2,m,k] is 1 when order t2 in period k−1 is followed by order t in period k on
            // machine m. It feeds both the period end days and the goal.
            var r2 = new int[T, T, M, L];

            // rows
            var taskWorkRow = new int[T];

            // changeOver
            var lotSizeRow = new int[T, M, L];

            // xyBindingRow bounds x from above by y, and lotSizeRow bounds it from below.
            var xyBindingRow = new int[T, M, L];

            var changeStyleRow = new int[T, M, L];

            var z1z2NoOverlapRow = new int[T, M, L];
            // One row per machine and period caps that period at a single order.
            var noOverlapRow = new int[M, L];

            // task & changeOver
            var machineTaskEndRow = new int[M, L];

            // deliveryRow
            var deliveryRow = new int[M, L];

            // machine & order
            var readyToProcessRow = new int[M, L];

            // change
            var noRepeatChangeOverRow = new int[T, M, L];

            // continue
            var oneZeroIsZeroRow = new int[T, T, M, L];
            // oneZeroIsZeroRow bounds r2 from above and twoOneIsOneRow bounds it from below, so
            // together they make r2 equal to the logical AND of the two y values.
            var twoOneIsOneRow = new int[T, T, M, L];

            // Holds the objective: the setup hours of every selected changeover, summed.
            int goalRow;

            // Quantities have no upper bound here; the effective caps come from xyBindingRow and
            // taskWorkRow.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddVariable("x(" + i + "," + j + "," + k + ")", out x[i, j, k]);
                        solver.SetBounds(x[i, j, k], 0, Rational.PositiveInfinity);
                    }
                }
            }

            // y, z1, z2 and r2 become binary through a 0–1 bound plus integrality. Without
            // SetIntegrality they could take fractional values, and the big-M and changeover rows
            // would no longer force yes-or-no decisions.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + k + ")", out y[i, j, k]);
                        solver.SetBounds(y[i, j, k], 0, 1);
                        solver.SetIntegrality(y[i, j, k], true);
                    }
                }
            }

            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddVariable("z1(" + i + "," + j + "," + k + ")", out z1[i, j, k]);
                        solver.SetBounds(z1[i, j, k], 0, 1);
                        solver.SetIntegrality(z1[i, j, k], true);
                    }
                }
            }

            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddVariable("z2(" + i + "," + j + "," + k + ")", out z2[i, j, k]);
                        solver.SetBounds(z2[i, j, k], 0, 1);
                        solver.SetIntegrality(z2[i, j, k], true);
                    }
                }
            }

            // The lower bound keeps every period end, including those of empty periods, on or
            // after the machine's ready day.
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    solver.AddVariable("w(" + i + "," + j + ")", out w[i, j]);
                    solver.SetBounds(w[i, j], machines[i].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            // The innermost loop starts at 1 because period 0 has no predecessor. The r2 slots at
            // l = 0 are never filled, and every later use of r2 runs only for periods of 1 or
            // more.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < T; j++)
                {
                    for (int k = 0; k < M; k++)
                    {
                        for (int l = 1; l < L; l++)
                        {
                            solver.AddVariable("r(" + i + "," + j + "," + k + "," + l + ")", out r2[i, j, k, l]);
                            solver.SetBounds(r2[i, j, k, l], 0, 1);
                            solver.SetIntegrality(r2[i, j, k, l], true);
                        }
                    }
                }
            }

            // Fixes the total made for an order, summed over every machine and period, to exactly
            // its quantity. Example: J003's x values must add up to 226, possibly split across
            // several machines.
            for (int i = 0; i < T; i++)
            {
                solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
                solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);

                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.SetCoefficient(taskWorkRow[i], x[i, j, k], 1);
                    }
                }
            }

            // Encodes x − K·y ≥ 0: with y at 0 this only requires x ≥ 0, and with y at 1 the lot
            // needs at least 10 units, so an order cannot claim a period and produce nothing in
            // it.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out lotSizeRow[i, j, k]);
                        solver.SetBounds(lotSizeRow[i, j, k], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRow[i, j, k], x[i, j, k], 1);
                        solver.SetCoefficient(lotSizeRow[i, j, k], y[i, j, k], -K);
                    }
                }
            }

            // Encodes y − x / sphe ≥ 0, which is x ≤ sphe·y. With y at 0 the lot must be empty;
            // with y at 1 it can hold up to one million units.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out xyBindingRow[i, j, k]);
                        solver.SetBounds(xyBindingRow[i, j, k], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRow[i, j, k], x[i, j, k], -1 / sphe);
                        solver.SetCoefficient(xyBindingRow[i, j, k], y[i, j, k], 1);
                    }
                }
            }

            // Encodes y(k) − y(k−1) − z1 + z2 = 0, so z1 − z2 equals the change in y. In period 0
            // there is no earlier y, so a lot placed there counts as a start, with z1 = 1.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddRow("changeStyleRow(" + i + "," + j + "," + k + ")", out changeStyleRow[i, j, k]);
                        solver.SetBounds(changeStyleRow[i, j, k], 0, 0);
                        solver.SetCoefficient(changeStyleRow[i, j, k], y[i, j, k], 1);
                        // The earlier-period term is left out at k = 0 because y has no index −1.
                        if (k > 0)
                        {
                            solver.SetCoefficient(changeStyleRow[i, j, k], y[i, j, k - 1], -1);
                        }

                        solver.SetCoefficient(changeStyleRow[i, j, k], z1[i, j, k], -1);
                        solver.SetCoefficient(changeStyleRow[i, j, k], z2[i, j, k], 1);
                    }
                }
            }

            // z1 + z2 ≤ 1 keeps a start flag and a stop flag from both being 1. Example: y(k−1) =
            // 0 and y(k) = 1 force z1 = 1 and z2 = 0, while an unchanged y forces both flags to 0.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 0; k < L; k++)
                    {
                        solver.AddRow("z1z2NoOverlapRow(" + i + "," + j + "," + k + ")", out z1z2NoOverlapRow[i, j, k]);
                        solver.SetBounds(z1z2NoOverlapRow[i, j, k], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, j, k], z1[i, j, k], 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, j, k], z2[i, j, k], 1);
                    }
                }
            }

            // The sum of y over all orders in one period must be at most 1. twoOneIsOneRow relies
            // on this row to force r2.
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    solver.AddRow("noOverlapRow(" + i + "," + j + ")", out noOverlapRow[i, j]);
                    solver.SetBounds(noOverlapRow[i, j], 0, 1);
                    for (int k = 0; k < T; k++)
                    {
                        solver.SetCoefficient(noOverlapRow[i, j], y[k, i, j], 1);
                    }
                }
            }

            // Each period's end day is the previous end plus production days plus setup days.
            // Period 0 starts from the machine's ready day, and later periods start from w(k−1).
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    solver.AddRow("machineTaskEndRow(" + i + "," + j + ")", out machineTaskEndRow[i, j]);
                    // For k = 0 the row reads w − work = ReadyToStartDay. For later periods the −1
                    // on w(k−1) gives w − w(k−1) − work = 0.
                    if (j == 0)
                    {
                        solver.SetBounds(machineTaskEndRow[i, j], machines[i].ReadyToStartDay, machines[i].ReadyToStartDay);
                    }
                    else
                    {
                        solver.SetBounds(machineTaskEndRow[i, j], 0, 0);
                    }

                    solver.SetCoefficient(machineTaskEndRow[i, j], w[i, j], 1);
                    if (j > 0)
                    {
                        solver.SetCoefficient(machineTaskEndRow[i, j], w[i, j - 1], -1);
                    }

                    // Each order adds x / rate days. At most one order has a nonzero x here,
                    // because noOverlapRow and xyBindingRow allow only one lot per period.
                    for (int t = 0; t < T; t++)
                    {
                        // If no rate matches, FirstOrDefault gives 0, and −1 / 0 evaluates to
                        // negative infinity in double arithmetic.
                        double productionRate = dailyProductionRates.Where(rate =>
                            rate.OrderId == orders[t].Id && rate.MachineId == machines[i].Id).Select(rate => rate.Rate).FirstOrDefault();
                        solver.SetCoefficient(machineTaskEndRow[i, j], x[t, i, j], -1 / productionRate);

                        // Period 0 has no earlier order on the machine, so its setup is the
                        // average of all setups into order t. Example: the setups into order 1 are
                        // 4, 2, 3 and 3 hours, which average 3 hours, or 0.125 day.
                        double allChangeOver = changeOverSetupTimes.Where(setupTime =>
                            setupTime.ToOrderId == orders[t].Id).Select(setupTime => setupTime.SetupTimeInHours).Average();
                        if (j == 0)
                        {
                            solver.SetCoefficient(machineTaskEndRow[i, j], y[t, i, j], -allChangeOver / 24.0);
                        }

                        // 考虑转换时间
                        for (int t2 = 0; t2 < T; t2++)
                        {
                            // 排除和自己的转换时间
                            if (t != t2)
                            {
                                // Later periods are charged the exact setup from t2 to t, but only
                                // when r2 marks t2 as the previous order. Example: switching from
                                // J002 to J003 adds 2 / 24 ≈ 0.083 day.
                                double changeOver = changeOverSetupTimes.Where(setupTime =>
                                    setupTime.ToOrderId == orders[t].Id && setupTime.FromOrderId == orders[t2].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                if (j > 0)
                                {
                                    solver.SetCoefficient(machineTaskEndRow[i, j], r2[t, t2, i, j], -changeOver / 24.0);
                                }
                            }
                        }
                    }
                 }
            }

            // Twice the latest delivery day, 15 × 2 = 30 here, serves as the loose deadline for
            // periods that hold no order.
            double allDays = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    // Encodes w ≤ allDays + Σ y·(DeliveryDay − allDays). With order t in the
                    // period the bound becomes its delivery day, and with no order it stays at
                    // allDays. Example: placing J001 in a period gives w ≤ 30 + (11 − 30) = 11.
                    solver.AddRow("deliveryRow(" + i + "," + j + ")", out deliveryRow[i, j]);
                    solver.SetBounds(deliveryRow[i, j], -allDays, Rational.PositiveInfinity);
                    solver.SetCoefficient(deliveryRow[i, j], w[i, j], -1);
                    for (int t = 0; t < T; t++)
                    {
                        solver.SetCoefficient(deliveryRow[i, j], y[t, i, j], orders[t].DeliveryDay - allDays);
                    }
                }
            }

            // Encodes Σ y·ReadyToStartDay ≤ the period's start. For k > 0 the start is w(k−1), and
            // for k = 0 it is the machine's ready day, so an order only goes into a period that
            // begins on or after its own ready day.
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    solver.AddRow("readyToProcessRow(" + i + "," + j + ")", out readyToProcessRow[i, j]);
                    if (j > 0)
                    {
                        solver.SetCoefficient(readyToProcessRow[i, j], w[i, j - 1], -1);
                        solver.SetBounds(readyToProcessRow[i, j], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // Example: machines 0 to 3 are ready on day 0, so only J002 can take their
                        // first period. Machine 4 is ready on day 3, so J001, J002 or J003 can
                        // take its first period.
                        solver.SetBounds(readyToProcessRow[i, j], Rational.NegativeInfinity, machines[i].ReadyToStartDay);
                    }

                    for (int t = 0; t < T; t++)
                    {
                        solver.SetCoefficient(readyToProcessRow[i, j], y[t, i, j], orders[t].ReadyToStartDay);
                    }
                }
            }

            // Encodes y(k) + y(k−1) ≤ 1, so an order cannot occupy two consecutive periods on one
            // machine. It may still return to that machine after a period that holds another order
            // or none.
            for (int i = 0; i < T; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    for (int k = 1; k < L; k++)
                    {
                        solver.AddRow("noRepeatChangeOverRow(" + i + "," + j + "," + k + ")", out noRepeatChangeOverRow[i, j, k]);
                        solver.SetBounds(noRepeatChangeOverRow[i, j, k], 0, 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[i, j, k], y[i, j, k], 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[i, j, k], y[i, j, k - 1], 1);
                    }
                }
            }

            // Encodes y(i,k) + y(i2,k−1) − 2·r2 ≥ 0, so r2 can only be 1 when both assignments are
            // 1. If only one of them is set, the row becomes 1 − 2·r2 ≥ 0, which forces r2 = 0.
            for (int j = 0; j < M; j++)
            {
                for (int k = 1; k < L; k++)
                {
                    for (int i = 0; i < T; i++)
                    {
                        for (int i2 = 0; i2 < T; i2++)
                        {
                            // Pairs of the same order are skipped, since noRepeatChangeOverRow
                            // already rules out that sequence and the setup table has no entry
                            // from an order to itself.
                            if (i != i2)
                            {
                                solver.AddRow("oneZeroIsZeroRow(" + i + "," + i2 + "," + j + "," + k + ")", out oneZeroIsZeroRow[i, i2, j, k]);
                                solver.SetBounds(oneZeroIsZeroRow[i, i2, j, k], 0, Rational.PositiveInfinity);
                                solver.SetCoefficient(oneZeroIsZeroRow[i, i2, j, k], y[i, j, k], 1);
                                if (k > 0)
                                {
                                    solver.SetCoefficient(oneZeroIsZeroRow[i, i2, j, k], y[i2, j, k - 1], 1);
                                }
                                if (k > 0)
                                {
                                    solver.SetCoefficient(oneZeroIsZeroRow[i, i2, j, k], r2[i, i2, j, k], -2);
                                }
                                else
                                {
                                    solver.SetCoefficient(oneZeroIsZeroRow[i, i2, j, k], r2[i, i2, j, k], -1);
                                }
                            }
                        }
                    }
                }
            }

            // Forces r2 up to 1 whenever i2 is directly followed by i, complementing
            // oneZeroIsZeroRow.
            for (int j = 0; j < M; j++)
            {
                for (int k = 1; k < L; k++)
                {
                    for (int i = 0; i < T; i++)
                    {
                        for (int i2 = 0; i2 < T; i2++)
                        {
                            if (i != i2)
                            {
                                solver.AddRow("twoOneIsOneRow(" + i + "," + i2 + "," + j + "," + k + ")", out twoOneIsOneRow[i, i2, j, k]);
                                // 2*r2 >= y(i,k) + y(i2,k-1) - 1 minus the other orders' y in the
                                // same two periods. Because each period holds at most one order, r2
                                // is forced to 1 when i2 is followed by i.
                                solver.SetBounds(twoOneIsOneRow[i, i2, j, k], -1, Rational.PositiveInfinity);

                                // Example: with i in period k, i2 in period k−1 and no other order
                                // in either period, the row reads 2·r2 − 2 ≥ −1. That gives r2 ≥
                                // 0.5, so the binary r2 must be 1. With only one of the two set,
                                // the row becomes 2·r2 − 1 ≥ −1, which r2 = 0 satisfies.
                                solver.SetCoefficient(twoOneIsOneRow[i, i2, j, k], r2[i, i2, j, k], 2);

                                solver.SetCoefficient(twoOneIsOneRow[i, i2, j, k], y[i, j, k], -1);
                                solver.SetCoefficient(twoOneIsOneRow[i, i2, j, k], y[i2, j, k - 1], -1);

                                // When i and i2 both occupy their periods, noOverlapRow makes
                                // these added y terms 0, so they only loosen the row when the pair
                                // is absent.
                                for (int i3 = 0; i3 < T; i3++)
                                {
                                    if (i3 != i)
                                    {
                                        solver.SetCoefficient(twoOneIsOneRow[i, i2, j, k], y[i3, j, k], 1);
                                    }

                                    if (i3 != i2 && k > 0)
                                    {
                                        solver.SetCoefficient(twoOneIsOneRow[i, i2, j, k], y[i3, j, k - 1], 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The goal row has no bounds of its own; priority 0 and true make the solver minimize
            // it. Coefficients set after AddGoal still count, because the row is referenced by its
            // index.
            solver.AddRow("goalRow", out goalRow);
            solver.AddGoal(goalRow, 0, true);

            // Each selected changeover costs its setup hours. The averaged setup in period 0 only
            // delays the end day and adds nothing to the goal. Example: J005 followed by J001 adds
            // 2 hours.
            for (int j = 0; j < M; j++)
            {
                for (int k = 1; k < L; k++)
                {
                    for (int i = 0; i < T; i++)
                    {
                        for (int i2 = 0; i2 < T; i2++)
                        {
                            if (i != i2)
                            {
                                var changeOver = changeOverSetupTimes.Where(setupTime =>
                                    setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[i2].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                solver.SetCoefficient(goalRow, r2[i, i2, j, k], changeOver);
                            }
                        }
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");
            // MixedIntegerGenerateCuts asks the solver to generate cutting planes during branch
            // and bound.
            var p = new SimplexSolverParams();
            p.MixedIntegerGenerateCuts = true;
            // Only a proven optimal integer result is printed. Any other MipResult falls through
            // to the final message.
            if (solver.Solve(p).MipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                // Output is grouped by order, then machine, then period, so each x and y line also
                // shows when that period ends on the machine.
                for (int i = 0; i < T; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < M; j++)
                    {
                        var productionRate = dailyProductionRates.Where(rate =>
                            rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + productionRate);
                        for (int k = 0; k < L; k++)
                        {
                            // x is rounded to a whole number for display, while y is printed as
                            // its Rational value.
                            Rational value = solver.GetValue(x[i, j, k]);
                            Rational value2 = solver.GetValue(y[i, j, k]);
                            Rational endTime = solver.GetValue(w[j, k]);
                            string endT = "";
                            // An end day whose magnitude reaches sphe is left blank.
                            if (Math.Abs(endTime.ToDouble()) < sphe)
                            {
                                endT = String.Concat(endTime.ToDouble());
                            }

                            Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(value.ToDouble()) + "; y(" + i + "," +
                                              j + "," + k + ")" + " = " + value2.ToString() + "; Period " + k + " end at " +
                                              endT);
                        }
                    }
                }

                double sum = 0;
                // These loops cover the same index ranges as the goal row, so the total below adds
                // up the same terms.
                for (int j = 0; j < M; j++)
                {
                    for (int k = 1; k < L; k++)
                    {
                        for (int i = 0; i < T; i++)
                        {
                            for (int i2 = 0; i2 < T; i2++)
                            {
                                Rational value = solver.GetValue(r2[i, i2, j, k]);
                                var changeOver = changeOverSetupTimes.Where(setupTime =>
                                    setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[i2].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                // Only changeovers between two orders that the solution selects
                                // are printed and added to the sum, which should match the goal
                                // value.
                                if (i != i2 && value.ToDouble() > 0)
                                {
                                    Console.WriteLine("r(" + i + "," + i2 + "," + j + "," + k + ") = " + value.ToDouble() + ", setup time: " + changeOver);
                                    sum += value.ToDouble() * changeOver;
                                }
                            }
                        }
                    }
                }
                // Prints the sum built above from the r2 values.
                Console.WriteLine("Goal is: " + sum);
                // Waits for Enter before returning, and the return skips the non-optimal message
                // below.
                Console.ReadLine();
                return;
            }
            // Reached for every MipResult other than Optimal; no variable values are printed in
            // that case.
            Console.WriteLine("Not optimal solution found!");
        }
    }
}
