/*
 * Builds and solves a small mixed-integer production-scheduling model on hard-coded data with the
 * LpSolve plugin for Solver Foundation, then prints the plan. Four orders are split into
 * quantities over four machines, each machine having four sequential periods; binary indicators
 * mark which order runs in which machine period, and a continuous end-day per machine period
 * accumulates setup and run time. Rows tie quantities to indicators, allow at most one order per
 * machine period, chain period end-days, and enforce order ready days and delivery days. The goal
 * minimizes the setup hours charged each time an order is switched on in a machine period. Every
 * variable and row index is handed back through an out parameter and stored in arrays, so each
 * index must exist before a later row refers to it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using SolverFoundation.Plugin.LpSolve;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using System.Data.Entity;
using System.Data.Sql;
using System.ServiceModel;
using System.Timers;
using System.Net.Sockets;






namespace ralvoZa
{
    partial class Program
    {


        /// <summary>
        /// Sets up the data, adds every variable, then every constraint row, then the goal, and
        /// only after that solves and reads values back through the stored indices. Times are in
        /// days; setup hours are divided by 24 where they enter a day-based row.
        /// </summary>
        private static void RunModel8()
        {

            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> dailyProductionRates = new List<DailyProductionRate>();
            List<SetupTime> setupTimes = new List<SetupTime>();

            // Ready and delivery values are in days and may be fractional. Ids equal list
            // positions, which the loops below rely on when they index orders[i] and match by Id.
            orders.Add(new EOrder { Id = 0, ReadyToStartDay = 0.0, DeliveryDay = 4, Quantity = 120 });
            orders.Add(new EOrder { Id = 1, ReadyToStartDay = 0.5, DeliveryDay = 3, Quantity = 55 });
            orders.Add(new EOrder { Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 7.5, Quantity = 200 });
            orders.Add(new EOrder { Id = 3, ReadyToStartDay = 3.0, DeliveryDay = 8, Quantity = 150 });

            // A machine's ready day becomes both the lower bound of its period end-days and the
            // fixed start of its first period in machineTaskEndRow.
            machines.Add(new EMachine { Id = 0, ReadyToStartDay = 2 });
            machines.Add(new EMachine { Id = 1, ReadyToStartDay = 2.5 });
            machines.Add(new EMachine { Id = 2, ReadyToStartDay = 0.5 });
            machines.Add(new EMachine { Id = 3, ReadyToStartDay = 3 });


            // Rates are quantity per day for each machine/order pair. All 16 pairs are listed, so
            // each lookup below finds a match.
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 0, Rate = 25 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 1, Rate = 27 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 2, Rate = 20 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 3, Rate = 20 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 0, Rate = 27 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 1, Rate = 20 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 2, Rate = 23 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 3, Rate = 26 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 0, Rate = 21 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 1, Rate = 26 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 2, Rate = 30 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 3, Rate = 27 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 0, Rate = 25 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 1, Rate = 22 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 2, Rate = 23 });
            dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 3, Rate = 26 });

            // Setup times are in hours per machine/order pair; they are turned into days by
            // dividing by 24, and are used unconverted as goal weights.
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 2, SetupTimeInHours = 1 });
            setupTimes.Add(new SetupTime { MachineId = 0, OrderId = 3, SetupTimeInHours = 1 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 0, SetupTimeInHours = 2 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 2, SetupTimeInHours = 4 });
            setupTimes.Add(new SetupTime { MachineId = 1, OrderId = 3, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 0, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 2, OrderId = 3, SetupTimeInHours = 2.5 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 0, SetupTimeInHours = 4.4 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 1, SetupTimeInHours = 3.5 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 2, SetupTimeInHours = 3 });
            setupTimes.Add(new SetupTime { MachineId = 3, OrderId = 3, SetupTimeInHours = 3 });

            LpSolveSolver solver = new LpSolveSolver();
            int orderCount = orders.Count;
            int machineCount = machines.Count;
            // Number of sequential slots per machine. Each slot can hold at most one order, so
            // this limits how many order runs a machine can take.
            int periodCount = 4;
            // Big-M used in xyBindingRow: a y of 1 allows up to 1,000,000 units in one slot. The
            // same value is the cutoff for printing an end-day.
            double M_xy = 1000000.0;
            // Minimum lot: when y(i,j,d) is 1, lotSizeRow forces x(i,j,d) to be at least 10 units.
            double M_0ready = 10;

            // These arrays hold the integer indices the solver returns for variables and rows, not
            // values; values are fetched with GetValue after Solve.
            int[,,] x = new int[orderCount, machineCount, periodCount];
            int[,,] y = new int[orderCount, machineCount, periodCount];
            int[,] w = new int[machineCount, periodCount];
            int[,,] z1 = new int[orderCount, machineCount, periodCount];
            int[,,] z2 = new int[orderCount, machineCount, periodCount];
            int[] taskWorkRow = new int[orderCount];
            int[,,] lotSizeRow = new int[orderCount, machineCount, periodCount];
            int[,,] xyBindingRow = new int[orderCount, machineCount, periodCount];
            int[,,] changeStyleRow = new int[orderCount, machineCount, periodCount];
            int[,] noOverlapRow = new int[machineCount, periodCount];
            int[,,] z1z2NoOverlapRow = new int[orderCount, machineCount, periodCount];
            int[,] machineTaskEndRow = new int[machineCount, periodCount];
            int[,] deliveryRow = new int[machineCount, periodCount];
            int[,] readyToProcessRow = new int[machineCount, periodCount];
            int[,,] noRepeatChangeOverRow = new int[orderCount, machineCount, periodCount];
            int goal;

            // Continuous quantity of order i produced on machine j in period d.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int d = 0; d < periodCount; d++)
                    {
                        solver.AddVariable("x(" + i + "," + j + "," + d + ")", out x[i, j, d]);
                        //Prod Rate * work time (period) => quantity for order i, so each x(i,j,d) is non-negative;
                        solver.SetBounds(x[i, j, d], 0, Rational.PositiveInfinity);
                    }
                }
            }


            // Binary indicator that order i occupies machine j in period d; it drives setup time,
            // ready and delivery checks.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int d = 0; d < periodCount; d++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + d + ")", out y[i, j, d]);
                        solver.SetBounds(y[i, j, d], 0, 1);
                        solver.SetIntegrality(y[i, j, d], true);
                    }
                }
            }

            // z1 marks an order being switched on in a period and z2 marks it being switched off,
            // both through changeStyleRow.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int k = 0; k < periodCount; k++)
                    {
                        solver.AddVariable("z1(" + i + "," + j + "," + k + ")", out z1[i, j, k]);
                        solver.SetBounds(z1[i, j, k], 0, 1);
                        solver.SetIntegrality(z1[i, j, k], true);
                    }
                }

            }

            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int k = 0; k < periodCount; k++)
                    {
                        solver.AddVariable("z2(" + i + "," + j + "," + k + ")", out z2[i, j, k]);
                        solver.SetBounds(z2[i, j, k], 0, 1);
                        solver.SetIntegrality(z2[i, j, k], true);
                    }
                }

            }



            // End-day of period k on machine j, bounded below by the machine's ready day;
            // machineTaskEndRow fixes its exact value from the work assigned.
            for (int j = 0; j < machineCount; j++)
            {
                for (int k = 0; k < periodCount; k++)
                {
                    solver.AddVariable("w(" + j + "," + k + ")", out w[j, k]);
                    //Start working at this PERIOD, so this number should be larger than every order item's. For order item i, assumed to complete at PERIOD k = 0, so the number here should be larger than all Preordered, i.e., that of machineReadyToStart
                    //Also, since machine cannot work while doing setup, as this is non-preemptive condition, then, always make sure the next PERIOD, which is k + 1, time should always be larger than k. There is NO (work, setup, work) situation,  

                    solver.SetBounds(w[j, k], machines[j].ReadyToStartDay, Rational.PositiveInfinity);
                }
            }

            //Now only consider the jobToMachine assignments, and don't care exactly when such job will be done, namely, the quantity, so work with x variable, and y just as helper indicator.

            for (int i = 0; i < orderCount; i++)
            {
                // Equality row: quantities of order i over all machines and periods must add up to
                // exactly its Quantity, e.g. 120 for order 0.
                solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
                solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);
                for (int d = 0; d < periodCount; d++)
                    for (int j = 0; j < machineCount; j++)
                    {
                        solver.SetCoefficient(taskWorkRow[i], x[i, j, d], 1);
                    }
            }

            // Reads x - 10*y >= 0. With y = 1 at least 10 units must be made; with y = 0 the row
            // only requires x >= 0.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int d = 0; d < periodCount; d++)
                    {
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + d + ")", out lotSizeRow[i, j, d]);
                        solver.SetBounds(lotSizeRow[i, j, d], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(lotSizeRow[i, j, d], x[i, j, d], 1);
                        solver.SetCoefficient(lotSizeRow[i, j, d], y[i, j, d], -M_0ready);




                    }

                }
            }


            // Reads y - x/1e6 >= 0, so any positive x forces y to 1; with y = 0, x must be 0.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int d = 0; d < periodCount; d++)
                    {
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + d + ")", out xyBindingRow[i, j, d]);
                        solver.SetBounds(xyBindingRow[i, j, d], 0, Rational.PositiveInfinity);
                        solver.SetCoefficient(xyBindingRow[i, j, d], x[i, j, d], -1 / M_xy);
                        solver.SetCoefficient(xyBindingRow[i, j, d], y[i, j, d], 1);
                    }
                }
            }






            // Reads y(k) - y(k-1) = z1 - z2, so a 0-to-1 change sets z1 = 1 and a 1-to-0 change
            // sets z2 = 1. In the first period there is no earlier term, so y(0) = z1 - z2 and
            // running an order there counts as a switch-on.
            for (int i = 0; i < orderCount; i++)
                for (int j = 0; j < machineCount; j++)
                    for (int k = 0; k < periodCount; k++)
                    {
                        solver.AddRow("changeStyleRow(" + i + "," + j + "," + k + ")", out changeStyleRow[i, j, k]);
                        solver.SetBounds(changeStyleRow[i, j, k], 0, 0);
                        solver.SetCoefficient(changeStyleRow[i, j, k], y[i, j, k], 1);
                        if((k) > 0)
                            solver.SetCoefficient(changeStyleRow[i, j, k], y[i, j, k-1], -1);
                       
                        solver.SetCoefficient(changeStyleRow[i, j, k], z1[i, j, k], -1);
                        solver.SetCoefficient(changeStyleRow[i, j, k], z2[i, j, k], 1);
                    }


            // Keeps z1 and z2 from both being 1, which would otherwise satisfy changeStyleRow with
            // no change in y.
            for (int i = 0; i < orderCount; i++)
                for (int j = 0; j < machineCount; j++)
                    for (int k = 0; k < periodCount; k++)
                    {
                        solver.AddRow("z1z2NoOverlapRow(" + i + "," + j + "," + k + ")", out z1z2NoOverlapRow[i, j, k]);
                        solver.SetBounds(z1z2NoOverlapRow[i, j, k], 0, 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, j, k], z1[i, j, k], 1);
                        solver.SetCoefficient(z1z2NoOverlapRow[i, j, k], z2[i, j, k], 1);

                    }

            // At most one order may run on a machine in a given period; a period may also stay
            // empty.
            for (int j = 0; j < machineCount; j++)
            {
                for (int k = 0; k < periodCount; k++)
                {
                    solver.AddRow("noOverlapRow(" + j + "," + k + ")", out noOverlapRow[j, k]);
                    solver.SetBounds(noOverlapRow[j, k], 0, 1);
                    for (int i = 0; i < orderCount; i++)
                    {
                        solver.SetCoefficient(noOverlapRow[j, k], y[i, j, k], 1);
                    }
                }
            }


            // Chains end-days: w(j,0) equals the machine ready day plus run days plus setup days
            // of period 0, and w(j,d) equals w(j,d-1) plus the same for period d. Example: machine
            // 2 (ready 0.5) making 52 units of order 1 at rate 26 with 3 setup hours gives w = 0.5
            // + 2 + 0.125 = 2.625.
            for (int j = 0; j < machineCount; j++)
            {
                for (int d = 0; d < periodCount; d++)
                {
                    solver.AddRow("machineTaskEndRow(" + j + "," + d + ")", out machineTaskEndRow[j, d]);

                    // Moving the ready day to the right-hand side is what anchors the first
                    // period; later periods have a right-hand side of 0 and take their start from
                    // the previous w.
                    if (d == 0)
                    {
                        solver.SetBounds(machineTaskEndRow[j, d], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
                    }
                    else
                    {
                        solver.SetBounds(machineTaskEndRow[j, d], 0, 0);
                    }

                    solver.SetCoefficient(machineTaskEndRow[j, d], w[j, d], 1);
                    if (d > 0)
                    {
                        solver.SetCoefficient(machineTaskEndRow[j, d], w[j, d - 1], -1);
                    }
                    for (int i = 0; i < orderCount; i++)
                    {
                        // Run time of x units is x / rate days, hence the coefficient -1/rate.
                        double machineProdRate = (from rate in dailyProductionRates
                                                  where rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id
                                                  select rate.Rate).FirstOrDefault();
                        solver.SetCoefficient(machineTaskEndRow[j, d], x[i, j, d], -1 / machineProdRate);

                        double setupTimeInHours = (from setupTime in setupTimes
                                                   where setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id
                                                   select setupTime.SetupTimeInHours).FirstOrDefault();
                        // Setup time is charged whenever y is 1 in this period, including when the
                        // same order ran in the previous period.
                        solver.SetCoefficient(machineTaskEndRow[j, d], y[i, j, d], -setupTimeInHours / 24);

                        //will do task at PERIOD d only when y[i,j,d] = 1. Complete on PERIOD d, set the working time. before d, abandon. After d, ABSOLUTELY impossible.
                    }
                }
            }

            // With the data above this is 8 * 2 = 16, large enough that an idle period still only
            // requires w <= 16.
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int j = 0; j < machineCount; j++)
            {
                for (int k = 0; k < periodCount; k++)
                {
                    // This row reads as sum(y * (DeliveryDay - largeNumber)) - w >= -largeNumber,
                    // so a machine's period end must not pass the delivery day of the order it
                    // runs then. If no order runs, w must only be <= largeNumber, twice the
                    // latest delivery day.
                    solver.AddRow("deliveryRow(" + j + "," + k + ")", out deliveryRow[j, k]);
                    // Example: order 1 (delivery 3) placed in the period gives -w + 3 - 16 >= -16,
                    // i.e. w <= 3.
                    solver.SetBounds(deliveryRow[j, k], -largeNumber, Rational.PositiveInfinity);
                    solver.SetCoefficient(deliveryRow[j, k], w[j, k], -1);
                    for (int i = 0; i < orderCount; i++)
                    {
                        //sum(y[i,0,k] .. y[i,machineCount - 1, k]), where y=1 means task[i] is done by machine[j], is:
                        //       k / 24 day (from work start) + machineReady -> once completed
                        //must <= deliveryTime[i];
                        solver.SetCoefficient(deliveryRow[j, k], y[i, j, k], orders[i].DeliveryDay - largeNumber);

                    }

                }
            }

            // For d > 0 the row reads sum(y * orderReady) - w(j,d-1) <= 0: an order may only be
            // placed in a period if it is ready by the end of the previous period. For d = 0 the
            // order's ready day must not exceed the machine's ready day.
            for (int j = 0; j < machineCount; j++)
            {
                for (int d = 0; d < periodCount; d++)
                {
                    solver.AddRow("readyToProcessRow(" + j + "," + d + ")", out readyToProcessRow[j, d]);
                    // Example: order 3 (ready 3.0) cannot take period 0 of machine 2 (ready 0.5),
                    // but may take period 0 of machine 3 (ready 3).
                    if (d > 0)
                    {
                        //w(j,d) is larger than till w(j,d-1)

                        solver.SetCoefficient(readyToProcessRow[j, d], w[j, d - 1], -1);
                        solver.SetBounds(readyToProcessRow[j, d], Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        //w(j,0) must respect to machineReadyToStartTime.
                        solver.SetBounds(readyToProcessRow[j, d], Rational.NegativeInfinity, machines[j].ReadyToStartDay);
                    }

                    for (int i = 0; i < orderCount; i++)
                    {
                        //then, since all tasks can start at 0 absolutely: orderIReady <= w(j,d), need to respect i's upper bound.
                        solver.SetCoefficient(readyToProcessRow[j, d], y[i, j, d], orders[i].ReadyToStartDay);
                    }

                }

            }

            // The same order cannot occupy two consecutive periods on one machine, because y(d) +
            // y(d-1) is capped at 1. Starting at d = 1 avoids a d - 1 index of -1.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    for (int d = 1; d < periodCount; d++)
                    {
                        solver.AddRow("noRepeatChangeOverRow(" + i + "," + j + "," + d + ")", out noRepeatChangeOverRow[i, j, d]);
                        solver.SetBounds(noRepeatChangeOverRow[i, j, d], 0, 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[i, j, d], y[i, j, d], 1);
                        solver.SetCoefficient(noRepeatChangeOverRow[i, j, d], y[i, j, d - 1], 1);
                    }

                }
            }

            // The goal is an empty row minimized at priority 0; its coefficients are filled in
            // below.
            solver.AddRow("goalRow", out goal);
            solver.AddGoal(goal, 0, true);

            // Each switch-on (z1 = 1) costs the setup hours for that machine/order pair, so the
            // optimum prefers fewer changeovers and cheaper setups.
            for (int i = 0; i < orderCount; i++)
            {
                for (int j = 0; j < machineCount; j++)
                {
                    double setupTimeInHours = (from setupTime in setupTimes
                                               where setupTime.OrderId == orders[i].Id && setupTime.MachineId == machines[j].Id
                                               select setupTime.SetupTimeInHours).FirstOrDefault();
                    for (int d = 0; d < periodCount; d++)
                    {
                        solver.SetCoefficient(goal, z1[i, j, d], setupTimeInHours);
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");

            // Cut generation is enabled for the branch-and-bound search over the binary variables.
            SimplexSolverParams solverParams = new SimplexSolverParams();
            solverParams.MixedIntegerGenerateCuts = true;
            // Only the mixed-integer result is checked, because y, z1 and z2 are integral.
            var mipResult = solver.Solve(solverParams).MipResult;


            // Values are printed only for a proven optimum; any other status falls through to the
            // message at the end.
            if (mipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");

                for (int i = 0; i < orderCount; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);

                    for (int j = 0; j < machineCount; j++)
                    {
                        double prodRate = (from rate in dailyProductionRates
                                           where rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id
                                           select rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + prodRate);
                        for (int d = 0; d < periodCount; d++)
                        {
                            // The w value does not depend on i, so the same period end-day is
                            // printed for each order on that machine.
                            Rational valX = solver.GetValue(x[i, j, d]);
                            Rational valY = solver.GetValue(y[i, j, d]);
                            Rational valW = solver.GetValue(w[j, d]);
                            string endHour = "";
                            // An end-day at or above M_xy prints as blank; otherwise its numeric
                            // value is shown.
                            if(Math.Abs(valW.ToDouble()) < M_xy)
                                endHour = valW.ToDouble() + "";
                            // x is rounded for display only; y is printed as the Rational returned
                            // by the solver.
                            Console.WriteLine("x(" + i + "," + j + "," + d + ") = " + Math.Round(valX.ToDouble()) + "; y(" + i + "," + j + "," + d + ") = " + valY + "; Period "+d+" end at "+ endHour);

                        }
                    }
                }
                // Waits for a key so the console output stays visible before returning, and so
                // skips the not-optimal message.
                Console.ReadLine();
                return;
            }
            // Reached for any MIP status other than Optimal; no variable values are printed in
            // that case.
            Console.WriteLine("Not optimal solution found!");

        }
    }
}
