/*
 * Builds and solves a mixed-integer scheduling model that splits four orders' quantities across
 * four machines, each machine having four periods in sequence, using the LpSolve plugin through
 * the Solver Foundation row and variable API. Hard-coded orders, machines, daily rates and setup
 * times become bounds and coefficients. Each AddVariable or AddRow call returns an integer index
 * through out, and later SetBounds, SetCoefficient and GetValue calls use those indices. The rows
 * tie together the produced quantity x, the run flag y, the start and stop flags z1 and z2, and
 * the cumulative end time w of each machine period. The goal minimizes setup hours charged at
 * order starts, and an optimal result is printed for each order, machine and period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.ModelConfiguration.Conventions;

using LostNFoundServer;

using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Solvers;
namespace ralvoZa
{
    partial class Program
    {
        //MachineOptimizationWithSetuptime3 has no overlap along periods
        private static void RunMachineOptimizationWithSetuptime3()
        {
            // Create a list of orders.
            List<EOrder> eOrders = new List<EOrder>();
            // Days are fractional day numbers on the same scale as the machines' ready days and
            // the end times w. Each order's Id is matched against the rate and setup entries, and
            // its Quantity must be produced in full by row (1).
            eOrders.Add(new EOrder() { Id = 0, ReadyToStartDay = 0, DeliveryDay = 4, Quantity = 120 });
            eOrders.Add(new EOrder() { Id = 1, ReadyToStartDay = 0.5, DeliveryDay = 3, Quantity = 55 });
            eOrders.Add(new EOrder() { Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 7.5, Quantity = 200 });
            eOrders.Add(new EOrder() { Id = 3, ReadyToStartDay = 3, DeliveryDay = 8, Quantity = 150 });

            // Create a list of machines.
            List<EMachine> eMachines = new List<EMachine>();
            // A machine's ReadyToStartDay is the lower bound of every w on that machine, and row
            // (3) fixes it as the starting point of period 0.
            eMachines.Add(new EMachine() { Id = 0, ReadyToStartDay = 2 });
            eMachines.Add(new EMachine() { Id = 1, ReadyToStartDay = 2.5 });
            eMachines.Add(new EMachine() { Id = 2, ReadyToStartDay = 0.5 });
            eMachines.Add(new EMachine() { Id = 3, ReadyToStartDay = 3 });

            // Create a list of daily production rates.
            List<DailyProductionRate> dailyProductionRateList = new List<DailyProductionRate>();
            // Rate is quantity per day, because row (3) divides a produced quantity by it to get
            // days. Each machine–order pair needs an entry: the lookups use FirstOrDefault, so a
            // missing pair gives 0, and -1 / 0 then becomes negative infinity.
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 0, OrderId = 0, Rate = 25 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 0, OrderId = 1, Rate = 27 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 0, OrderId = 2, Rate = 20 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 0, OrderId = 3, Rate = 20 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 1, OrderId = 0, Rate = 27 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 1, OrderId = 1, Rate = 20 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 1, OrderId = 2, Rate = 23 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 1, OrderId = 3, Rate = 26 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 2, OrderId = 0, Rate = 21 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 2, OrderId = 1, Rate = 26 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 2, OrderId = 2, Rate = 30 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 2, OrderId = 3, Rate = 27 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 3, OrderId = 0, Rate = 25 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 3, OrderId = 1, Rate = 22 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 3, OrderId = 2, Rate = 23 });
            dailyProductionRateList.Add(new DailyProductionRate() { MachineId = 3, OrderId = 3, Rate = 26 });

            // Create a list of setuptimes.
            List<SetupTime> setuptimeList = new List<SetupTime>();
            // Setup times are in hours. Row (3) divides them by 24 to add days, for example 3.5 h
            // is about 0.146 days, while the goal row uses the hours unchanged.
            setuptimeList.Add(new SetupTime() { MachineId = 0, OrderId = 0, SetupTimeInHours = 2 });
            setuptimeList.Add(new SetupTime() { MachineId = 0, OrderId = 1, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 0, OrderId = 2, SetupTimeInHours = 1 });
            setuptimeList.Add(new SetupTime() { MachineId = 0, OrderId = 3, SetupTimeInHours = 1 });
            setuptimeList.Add(new SetupTime() { MachineId = 1, OrderId = 0, SetupTimeInHours = 2 });
            setuptimeList.Add(new SetupTime() { MachineId = 1, OrderId = 1, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 1, OrderId = 2, SetupTimeInHours = 4 });
            setuptimeList.Add(new SetupTime() { MachineId = 1, OrderId = 3, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 2, OrderId = 0, SetupTimeInHours = 3.5 });
            setuptimeList.Add(new SetupTime() { MachineId = 2, OrderId = 1, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 2, OrderId = 2, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 2, OrderId = 3, SetupTimeInHours = 2.5 });
            setuptimeList.Add(new SetupTime() { MachineId = 3, OrderId = 0, SetupTimeInHours = 4.4 });
            setuptimeList.Add(new SetupTime() { MachineId = 3, OrderId = 1, SetupTimeInHours = 3.5 });
            setuptimeList.Add(new SetupTime() { MachineId = 3, OrderId = 2, SetupTimeInHours = 3 });
            setuptimeList.Add(new SetupTime() { MachineId = 3, OrderId = 3, SetupTimeInHours = 3 });

            // Initialize a Solver.
            SolverFoundation.Plugin.LpSolve.LpSolveSolver solver = new SolverFoundation.Plugin.LpSolve.LpSolveSolver();

            // # of orders * # of machines * # of days
            int ORDER_COUNT = eOrders.Count;
            int MACHINE_COUNT = eMachines.Count;
            // Each machine has four periods in a fixed order, and each period holds at most one
            // order (noOverlapRow). An order may spread over several periods and machines. Sizes:
            // 4×4×4 = 64 variables each of x, y, z1 and z2, plus 16 of w.
            const int PERIOD_COUNT = 4;
            // Big-M for row (2.b), where x may reach 1,000,000 when y is 1, so it must exceed
            // every order quantity. The same value is the display cutoff for w.
            const double UPPER_BOUND = 1000000;
            // Minimum lot size: row (2.a) forces x to be at least 10 whenever y is 1.
            const double elephant = 10;

            // Declear variables.
            int[, ,] Variable_x = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            int[, ,] Variable_y = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            int[,] Variable_w = new int[MACHINE_COUNT, PERIOD_COUNT];
            int[, ,] Variable_z1 = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            int[, ,] Variable_z2 = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];

            // These arrays hold solver indices, not values. x is the continuous, non-negative
            // quantity of an order made on a machine in a period.
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.AddVariable("x(" + order + "," + machine + "," + period + ")", out Variable_x[order, machine, period]);
                        solver.SetBounds(Variable_x[order, machine, period], 0, Rational.PositiveInfinity);
                    }
                }
            }

            // y is 1 when the order occupies that machine period. It gates x in rows (2.a) and
            // (2.b), charges setup in row (3), picks the deadline in row (4) and the ready day in
            // row (5).
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.AddVariable("y(" + order + "," + machine + "," + period + ")", out Variable_y[order, machine, period]);
                        solver.SetBounds(Variable_y[order, machine, period], 0, 1);
                        solver.SetIntegrality(Variable_y[order, machine, period], true);
                    }
                }
            }

            // z1 is the start flag: changeStyleRow makes it 1 where y goes from 0 to 1.
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.AddVariable("z1(" + order + "," + machine + "," + period + ")", out Variable_z1[order, machine, period]);
                        solver.SetBounds(Variable_z1[order, machine, period], 0, 1);
                        solver.SetIntegrality(Variable_z1[order, machine, period], true);
                    }
                }
            }

            // z2 is the stop flag: changeStyleRow makes it 1 where y goes from 1 to 0.
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.AddVariable("z2(" + order + "," + machine + "," + period + ")", out Variable_z2[order, machine, period]);
                        solver.SetBounds(Variable_z2[order, machine, period], 0, 1);
                        solver.SetIntegrality(Variable_z2[order, machine, period], true);
                    }
                }
            }

            // w is the end time in days of a machine period, accumulated along the periods by row
            // (3). Its lower bound is the machine's ready day.
            for (int machine = 0; machine < MACHINE_COUNT; ++machine)
            {
                for (int period = 0; period < PERIOD_COUNT; ++period)
                {
                    solver.AddVariable("w(" + machine + "," + period + ")", out Variable_w[machine, period]);
                    solver.SetBounds(Variable_w[machine, period],
                        eMachines[machine].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            // ( 1 ): The total amount of work is satisfied.
            int[] taskWorkRow = new int[ORDER_COUNT];
            // Work may be split over any machines and periods. For example, order 1's 55 units
            // could be 27 on one machine and 28 on another, as long as all 16 slots add up
            // exactly.
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                solver.AddRow("taskWorkRow(" + order + ")", out taskWorkRow[order]);
                solver.SetBounds(taskWorkRow[order], eOrders[order].Quantity, eOrders[order].Quantity); // The sum of work is equal to the quantity 
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.SetCoefficient(taskWorkRow[order], Variable_x[order, machine, period], 1);
                    }
                }
            }

            // ( 2.a ): Lot size requirement/constraint - verify if y_{ijk}=true;
            int[, ,] lotSizeRow = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        // The row reads x − 10·y ≥ 0. With y = 1 the slot must make at least 10
                        // units, so no period is spent on a token amount. With y = 0 it only
                        // repeats x ≥ 0.
                        solver.AddRow("lotSizeRow(" + order + "," + machine + "," + period + ")", out lotSizeRow[order, machine, period]);
                        solver.SetBounds(lotSizeRow[order, machine, period], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRow[order, machine, period], Variable_x[order, machine, period], 1);
                        solver.SetCoefficient(lotSizeRow[order, machine, period], Variable_y[order, machine, period], -1 * elephant);
                    }
                }
            }

            // ( 2.b ): Lot size requirement/constraint - verify if y_{ijk}=false;
            int[, ,] xyBindingRow = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        // The row reads y − x/1,000,000 ≥ 0. With y = 0, x is forced to 0, so no
                        // quantity appears without its flag. With y = 1, x may go up to 1,000,000.
                        solver.AddRow("xyBindingRow(" + order + "," + machine + "," + period + ")", out xyBindingRow[order, machine, period]);
                        solver.SetBounds(xyBindingRow[order, machine, period], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRow[order, machine, period], Variable_x[order, machine, period], -1.0 / UPPER_BOUND);
                        solver.SetCoefficient(xyBindingRow[order, machine, period], Variable_y[order, machine, period], 1);
                    }
                }
            }
            
            // Each row reads y(p) − y(p−1) − z1 + z2 = 0, so a change of y must be paid for by a
            // flag. A change 0→1 needs z1 = 1, a change 1→0 needs z2 = 1, and no change lets both
            // be 0.
            int[, ,] changeStyleRow = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        solver.AddRow("changeStyleRow(" + order + "," + machine + "," + period + ")", out changeStyleRow[order, machine, period]);
                        solver.SetBounds(changeStyleRow[order, machine, period], 0, 0);
                        solver.SetCoefficient(changeStyleRow[order, machine, period], Variable_y[order, machine, period], 1);
                        // Period 0 has no predecessor, so there y(0) = z1 − z2. An order running
                        // in period 0 therefore counts as a start and is charged in the goal.
                        if (period > 0)
                            solver.SetCoefficient(changeStyleRow[order, machine, period], Variable_y[order, machine, period - 1], -1);
                        solver.SetCoefficient(changeStyleRow[order, machine, period], Variable_z1[order, machine, period], -1);
                        solver.SetCoefficient(changeStyleRow[order, machine, period], Variable_z2[order, machine, period], 1);
                    }
                }
            }

            // Single operation per period/order constraint - no overlapping operations and orders running simultaneously...
            int[, ,] z1z2NoOverlapRow = new int[ORDER_COUNT, MACHINE_COUNT, PERIOD_COUNT];
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        // A slot is a start or a stop, never both. So when y is unchanged, z1 − z2
                        // = 0 leaves both flags at 0 and the goal is not charged.
                        solver.AddRow("z1z2NoOverlapRow(" + order + "," + machine + "," + period + ")", out z1z2NoOverlapRow[order, machine, period]);
                        solver.SetBounds(z1z2NoOverlapRow[order, machine, period], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[order, machine, period], Variable_z1[order, machine, period], 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[order, machine, period], Variable_z2[order, machine, period], 1);
                    }
                }
            }

            // Single operation per period/order constraint - no overlapping operations and orders running simultaneously...
            int[,] noOverlapRow = new int[MACHINE_COUNT, PERIOD_COUNT];
            for (int machine = 0; machine < MACHINE_COUNT; ++machine)
            {
                for (int period = 0; period < PERIOD_COUNT; ++period)
                {
                    // At most one order per machine period, so the time added in row (3) and the
                    // deadline chosen in row (4) for that period belong to a single order.
                    solver.AddRow("noOverlapRow(" + machine + "," + period + ")", out noOverlapRow[machine, period]);
                    solver.SetBounds(noOverlapRow[machine, period], 0, 1);
                    for (int order = 0; order < ORDER_COUNT; ++order)
                    {
                        solver.SetCoefficient(noOverlapRow[machine, period], Variable_y[order, machine, period], 1);
                    }
                }
            }

            // (3): Machine period-by-period production constraint. Enforces machine lower bound on completion time also.
            int[,] machineTaskEndRow = new int[MACHINE_COUNT, PERIOD_COUNT];
            for (int machine = 0; machine < MACHINE_COUNT; machine++)
            {
                for (int period = 0; period < PERIOD_COUNT; period++)
                {
                    // Period 0 gives w = machine ready + Σ x/rate + Σ y·setup/24, and later
                    // periods give w(p) = w(p−1) plus the same sums. Example: machine 2 (ready
                    // 0.5) runs order 2 in period 0 with x = 60 at rate 30, which is 2 days plus 3
                    // h = 0.125 days, so w(2,0) = 2.625.
                    solver.AddRow("machineTaskEndRow(" + machine + "," + period + ")", out machineTaskEndRow[machine, period]);

                    //set the bounds for end time of the task running at last period
                    if (period == 0)
                    {
                        // Equal bounds at the machine's ready day make period 0 start exactly
                        // there, even when no order runs, so w(m,0) is then the ready day.
                        solver.SetBounds(machineTaskEndRow[machine, period],
                            eMachines[machine].ReadyToStartDay, eMachines[machine].ReadyToStartDay);
                    }
                    else
                    {
                        // Zero bounds make each later period begin exactly where the previous
                        // period ended, so w never falls back along the periods.
                        solver.SetBounds(machineTaskEndRow[machine, period],
                            0, 0);
                    }
                    solver.SetCoefficient(machineTaskEndRow[machine, period], Variable_w[machine, period], 1);

                    if (period > 0)
                        solver.SetCoefficient(machineTaskEndRow[machine, period], Variable_w[machine, period - 1], -1);

                    // Remove production time from the Variable_w[machine, period].
                    for (int order = 0; order < ORDER_COUNT; order++)
                    {
                        // The lookup matches by Id and is repeated for every period, although it
                        // depends only on the order and the machine.
                        double productionRate = dailyProductionRateList
                            .Where(rate => rate.OrderId == eOrders[order].Id && rate.MachineId == eMachines[machine].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();
                        // Making x units takes x/rate days. For example, 120 units of order 0 on
                        // machine 1 at 27 per day add about 4.44 days.
                        solver.SetCoefficient(machineTaskEndRow[machine, period], Variable_x[order, machine, period], -1 / productionRate);

                        // Remove setup time from the Variable_w[machine, period].
                        double setupTimeInHourse = setuptimeList
                            .Where(setuptime => setuptime.OrderId == eOrders[order].Id && setuptime.MachineId == eMachines[machine].Id)
                            .Select(setuptime => setuptime.SetupTimeInHours)
                            .FirstOrDefault();
                        // Setup time is added for each period in which y is 1, converted to days.
                        // For example, 2 h on machine 0 for order 0 adds about 0.083 days.
                        solver.SetCoefficient(machineTaskEndRow[machine, period], Variable_y[order, machine, period], -setupTimeInHourse / 24);

                    }
                }
            }

            // ( 4 ): Tasks delivered on time.
            int[,] deliveryRow = new int[MACHINE_COUNT, PERIOD_COUNT];
            // The latest delivery day is 8, so largeNumber is 16.
            double largeNumber = eOrders.Select(order => order.DeliveryDay).Max() * 2;
            for (int machine = 0; machine < MACHINE_COUNT; ++machine)
            {
                for (int period = 0; period < PERIOD_COUNT; ++period)
                {
                    solver.AddRow("deliveryRow(" + machine + "," + period + ")", out deliveryRow[machine, period]);
                    // Row reads sum(y*(DeliveryDay - largeNumber)) - w >= -largeNumber. Since at
                    // most one y is 1, the running order must finish by its delivery day. A period
                    // with no order running leaves w <= largeNumber, twice the latest delivery day.
                    solver.SetBounds(deliveryRow[machine, period], -largeNumber, Rational.PositiveInfinity);

                    solver.SetCoefficient(deliveryRow[machine, period], Variable_w[machine, period], -1);
                    for (int order = 0; order < ORDER_COUNT; ++order)
                    {
                        // Order 0 gets the coefficient 4 − 16 = −12. With y = 1 the row gives −12
                        // − w ≥ −16, that is w ≤ 4, its delivery day.
                        solver.SetCoefficient(deliveryRow[machine, period], Variable_y[order, machine, period], eOrders[order].DeliveryDay - largeNumber);
                    }
                }
            }

            // ( 5 ): Incorporate readyToProcess date.
            int[,] readyToProcessRow = new int[MACHINE_COUNT, PERIOD_COUNT];
            for (int machine = 0; machine < MACHINE_COUNT; machine++)
            {
                for (int period = 0; period < PERIOD_COUNT; period++)
                {
                    // The row reads Σ y·orderReady − w(p−1) ≤ 0 for later periods, and Σ
                    // y·orderReady ≤ machine ready for period 0. An order can occupy a period only
                    // if it is ready by the time the machine can begin that period.
                    solver.AddRow("readyToProcessRow(" + machine + "," + period + ")", out readyToProcessRow[machine, period]);
                    if (period > 0)
                    {
                        // For later periods the earliest start is the previous period's end
                        // w(p−1), which moves to the left side with coefficient −1.
                        solver.SetCoefficient(readyToProcessRow[machine, period], Variable_w[machine, period - 1], -1);
                        solver.SetBounds(readyToProcessRow[machine, period],
                            Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // Example: machine 2 is ready at 0.5, so its period 0 can take order 0
                        // (ready 0) or order 1 (ready 0.5) but not order 2 (1.5) or order 3 (3).
                        solver.SetBounds(readyToProcessRow[machine, period],
                            Rational.NegativeInfinity, eMachines[machine].ReadyToStartDay);
                    }
                    for (int order = 0; order < ORDER_COUNT; ++order)
                    {
                        solver.SetCoefficient(readyToProcessRow[machine, period], Variable_y[order, machine, period], eOrders[order].ReadyToStartDay);
                    }
                }
            }

            //Goal row
            int goalRow;
            solver.AddRow("goalRow", out goalRow);
            // The goal row gets priority 0 and minimize set to true. It has coefficients but no
            // bounds, so it only measures cost and does not constrain.
            solver.AddGoal(goalRow, 0, true);
            for (int order = 0; order < ORDER_COUNT; ++order)
            {
                for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                {
                    for (int period = 0; period < PERIOD_COUNT; ++period)
                    {
                        double timeInHours = setuptimeList
                            .Where(setuptime => setuptime.OrderId == eOrders[order].Id && setuptime.MachineId == eMachines[machine].Id)
                            .Select(setuptime => setuptime.SetupTimeInHours)
                            .FirstOrDefault();
                        // Each start (z1 = 1) costs that machine–order setup in hours, for example
                        // 4.4 for order 0 on machine 3. Only start setups are minimized. End times
                        // and delivery days are bounded by rows (3) and (4) but not optimized.
                        solver.SetCoefficient(goalRow, Variable_z1[order, machine, period], timeInHours);
                    }
                }
            }

            // Solve.
            Console.WriteLine("Start optimal solution searching...");
            // Cut generation is switched on in the simplex parameters given to this solver's
            // Solve.
            SimplexSolverParams solverParameters = new SimplexSolverParams();
            solverParameters.MixedIntegerGenerateCuts = true;
            var solutionA = solver.Solve(solverParameters);
            // Only an Optimal MIP result prints values. Any other result prints a single message
            // and reads nothing back from the solver.
            if (solutionA.MipResult == Microsoft.SolverFoundation.Services.LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                for (int order = 0; order < ORDER_COUNT; ++order)
                {
                    Console.WriteLine("Order(" + order + ") Ready at " + eOrders[order].ReadyToStartDay + " Delivery at " + eOrders[order].DeliveryDay);
                    for (int machine = 0; machine < MACHINE_COUNT; ++machine)
                    {
                        // The same lookup as in row (3) is repeated here only to print the rate
                        // for each machine.
                        double productionRate = dailyProductionRateList
                            .Where(rate => rate.OrderId == eOrders[order].Id && rate.MachineId == eMachines[machine].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + machine + " on order " + order + " is " + productionRate);
                        for (int period = 0; period < PERIOD_COUNT; ++period)
                        {
                            Rational value_x = solver.GetValue(Variable_x[order, machine, period]);
                            Rational value_y = solver.GetValue(Variable_y[order, machine, period]);
                            Rational value_w = solver.GetValue(Variable_w[machine, period]);
                            string endTime = "";
                            // A w of 1,000,000 or more in magnitude is printed as a blank end
                            // time.
                            if (Math.Abs(value_w.ToDouble()) < UPPER_BOUND)
                            {
                                endTime = value_w.ToDouble() + "";
                            }
                            // x is rounded to the nearest whole number for display, while y is
                            // printed as its Rational value.
                            Console.WriteLine("x(" + order + "," + machine + "," + period + ") = " + Math.Round(value_x.ToDouble()) + "; y(" + order + "," + machine + "," + period + ") = " + value_y + "; Period " + period + " end at " + endTime);
                        }
                    }
                }
                // Waits for Enter after the schedule is printed. This happens only on the optimal
                // path.
                Console.ReadLine();
            }
            else
            {
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }

}
