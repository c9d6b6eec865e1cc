/*
 * Builds and solves a small mixed-integer scheduling model. Four orders' quantities are split
 * across four machines, each running a chain of four buckets that hold at most one order apiece,
 * and the goal minimises total changeover hours between consecutive buckets. The hard-coded
 * orders, machines, per-pair daily rates and directional setup hours supply the coefficients.
 * Variables are registered first, then constraint rows, then the goal row, and then the
 * lp_solve-backed solver runs. The integer indices returned by AddVariable and AddRow are kept in
 * arrays so later rows can reference earlier variables and results can be read back. On an optimal
 * MIP result it prints every x, y and bucket end time and recomputes the changeover total from the
 * r variables.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Collections.Generic;
using SolverFoundation.Plugin.LpSolve;
using Microsoft.SolverFoundation.Solvers;
using Microsoft.SolverFoundation.Services;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Takes no input and returns nothing. After a successful solve it blocks on
        /// Console.ReadLine until Enter is pressed; the failure path returns at once.
        /// </summary>
        private static void RunRealModelTest()
        {
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> rates = new List<DailyProductionRate>();
            List<ChangeOverSetupTime> setupTimes = new List<ChangeOverSetupTime>();
            // Ids equal list positions here. Rate and setup lookups match on Id while every model
            // array indexes by position, so the two must stay aligned. ReadyToStartDay and
            // DeliveryDay are day numbers that feed the ready-to-process and delivery rows.
            orders.Add(new EOrder() { Id = 0, Name = "J001", ReadyToStartDay = 1, DeliveryDay = 11, Quantity = 225 });
            orders.Add(new EOrder() { Id = 1, Name = "J002", ReadyToStartDay = 0, DeliveryDay = 10, Quantity = 180 });
            orders.Add(new EOrder() { Id = 2, Name = "J003", ReadyToStartDay = 3, DeliveryDay = 13, Quantity = 255 });
            orders.Add(new EOrder() { Id = 3, Name = "J004", ReadyToStartDay = 7, DeliveryDay = 15, Quantity = 240 });

            // Every machine is ready at day 0. That value becomes both the lower bound of w(j,t)
            // and the fixed offset of machine j's first end-time row.
            machines.Add(new EMachine() { Id = 0, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 1, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 2, ReadyToStartDay = 0 });
            machines.Add(new EMachine() { Id = 3, ReadyToStartDay = 0 });

            // Rates are units per day, so a quantity divided by its rate gives days of work. Each
            // machine/order pair needs exactly one entry, because the end-time rows divide by the
            // first match.
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 0, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 1, Rate = 16 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 2, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 0, OrderId = 3, Rate = 17 });

            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 0, Rate = 18 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 1, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 2, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 1, OrderId = 3, Rate = 15 });

            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 0, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 1, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 2, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 2, OrderId = 3, Rate = 15 });

            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 0, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 1, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 2, Rate = 15 });
            rates.Add(new DailyProductionRate() { MachineId = 3, OrderId = 3, Rate = 15 });

            // Setup hours are directional, from FromOrderId to ToOrderId, and there are no self
            // entries. Each order has three incoming entries, which bucket 0 averages; for
            // ToOrderId 0 these are 5, 3 and 3 hours.
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 1, SetupTimeInHours = 3 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 2, SetupTimeInHours = 4 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 0, ToOrderId = 3, SetupTimeInHours = 3 });

            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 0, SetupTimeInHours = 5 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 2, SetupTimeInHours = 5 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 1, ToOrderId = 3, SetupTimeInHours = 3 });

            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 0, SetupTimeInHours = 3 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 1, SetupTimeInHours = 4 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 2, ToOrderId = 3, SetupTimeInHours = 4 });

            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 0, SetupTimeInHours = 3 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 1, SetupTimeInHours = 4 });
            setupTimes.Add(new ChangeOverSetupTime() { FromOrderId = 3, ToOrderId = 2, SetupTimeInHours = 4 });

            // Variables and rows are added to this one solver instance and referenced only through
            // the integer indices stored below.
            LpSolveSolver solver = new LpSolveSolver();
            int OrderCount = orders.Count;
            int MachineCount = machines.Count;
            // Each machine runs a fixed sequence of four buckets, and bucket t starts where bucket
            // t-1 ends.
            int BucketCount = 4;
            // Acts as a large divisor in the x/y binding rows and as the cutoff above which a
            // printed end time is left blank.
            double infinity = 1000000;
            // Minimum lot size: when y is 1, the lot-size rows demand at least 10 units in that
            // bucket.
            double M = 10;
            // These arrays hold solver indices for variables and rows, not their solved values.
            int[,,] xVars = new int[OrderCount, MachineCount, BucketCount];
            int[,,] yVars = new int[OrderCount, MachineCount, BucketCount];
            int[,] wVars = new int[MachineCount, BucketCount];
            int[,,] z1Vars = new int[OrderCount, MachineCount, BucketCount];
            int[,,] z2Vars = new int[OrderCount, MachineCount, BucketCount];
            // Only slots with t from 1 are filled, because r links a bucket to the one before it.
            // The t = 0 entries keep the array default and must not be passed to the solver.
            int[,,,] RVars = new int[OrderCount, OrderCount, MachineCount, BucketCount];
            int[] TaskWorkRows = new int[OrderCount];
            int[,,] LotSizeRows = new int[OrderCount, MachineCount, BucketCount];
            int[,,] XYBindingRows = new int[OrderCount, MachineCount, BucketCount];
            int[,] NoOverlapRows = new int[MachineCount, BucketCount];
            int[,,] ChangeStyleRows = new int[OrderCount, MachineCount, BucketCount];
            int[,,] Z1Z2NoOverlapRows = new int[OrderCount, MachineCount, BucketCount];
            int[,] MachineTaskEndRows = new int[MachineCount, BucketCount];
            int[,] DeliveryRows = new int[MachineCount, BucketCount];
            int[,] ReadyToProcessRows = new int[MachineCount, BucketCount];
            int[,,] NoRepeatChangeOverRows = new int[OrderCount, MachineCount, BucketCount];
            int[,,,] OneZeroIsZeroRows = new int[OrderCount, OrderCount, MachineCount, BucketCount];
            int[,,,] TwoOneIsOneRows = new int[OrderCount, OrderCount, MachineCount, BucketCount];
            int GoalRow;
            SimplexSolverParams simplexSolverParams;

            // x(i,j,t) is the continuous, non-negative number of units of order i made on machine
            // j in bucket t.
            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddVariable("x(" + i + "," + j + "," + t + ")", out xVars[i, j, t]);
                        solver.SetBounds(xVars[i, j, t], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                    }
                }
            }
            // y(i,j,t) is binary and marks order i as the one occupying bucket t on machine j.
            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddVariable("y(" + i + "," + j + "," + t + ")", out yVars[i, j, t]);
                        solver.SetBounds(yVars[i, j, t], 0, 1);
                        solver.SetIntegrality(yVars[i, j, t], true);
                    }
                }
            }

            // z1 and z2 are binary and appear only in the change-style and z1/z2 rows below.
            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddVariable("z1(" + i + "," + j + "," + t + ")", out z1Vars[i, j, t]);
                        solver.SetBounds(z1Vars[i, j, t], 0, 1);
                        solver.SetIntegrality(z1Vars[i, j, t], true);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddVariable("z2(" + i + "," + j + "," + t + ")", out z2Vars[i, j, t]);
                        solver.SetBounds(z2Vars[i, j, t], 0, 1);
                        solver.SetIntegrality(z2Vars[i, j, t], true);
                    }
                }
            }

            // w(j,t) is the day bucket t on machine j ends. It can never be earlier than the
            // machine's ready day.
            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 0; t < BucketCount; t++)
                {
                    solver.AddVariable("w(" + j + "," + t + ")", out wVars[j,t]);
                    solver.SetBounds(wVars[j, t], machines[j].ReadyToStartDay, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                }
            }

            // r(i,k,j,t) is binary and is pinned by the two rows further down to 1 exactly when
            // machine j runs order k in bucket t-1 and order i in bucket t.
            for (int i = 0; i < OrderCount; i++)
            {
                for (int k = 0; k < OrderCount; k++)
                {
                    for (int j = 0; j < MachineCount; j++)
                    {
                        for (int t = 1; t < BucketCount; t++)
                        {
                            solver.AddVariable("r(" + i + "," + k + "," + j + "," + t + ")", out RVars[i, k, j, t]);
                            solver.SetBounds(RVars[i, k, j, t], 0, 1);
                            solver.SetIntegrality(RVars[i, k, j, t], true);
                        }
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++) // This row enforces the orders' workload requirements
            {
                solver.AddRow("taskWorkRow(" + i + ")", out TaskWorkRows[i]);
                // Equal lower and upper bounds make this an equality: for J001, the x values
                // across all machines and buckets must sum to exactly 225.
                solver.SetBounds(TaskWorkRows[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.SetCoefficient(TaskWorkRows[i], xVars[i, j, t], 1);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        // Row is x - 10y >= 0. With y = 1 the bucket must carry at least 10 units,
                        // and with y = 0 the row only asks x >= 0.
                        solver.AddRow("lotSizeRow(" + i + "," + j + "," + t + ")", out LotSizeRows[i, j, t]);
                        solver.SetBounds(LotSizeRows[i, j, t], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                        solver.SetCoefficient(LotSizeRows[i, j, t], xVars[i, j, t], 1);
                        solver.SetCoefficient(LotSizeRows[i, j, t], yVars[i, j, t], -M);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++) // This row enforces x / infinity <= y
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddRow("xyBindingRow(" + i + "," + j + "," + t + ")", out XYBindingRows[i, j, t]);
                        solver.SetBounds(XYBindingRows[i, j, t], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                        // Row is y - x/1000000 >= 0. Because y is binary, any positive x up to a
                        // million forces y to 1; for 225 units y must be at least 0.000225 and so
                        // is 1. Together with the lot-size row, y is 1 exactly when x is at least
                        // 10.
                        solver.SetCoefficient(XYBindingRows[i, j, t], xVars[i, j, t], -1.0 / infinity);
                        solver.SetCoefficient(XYBindingRows[i, j, t], yVars[i, j, t], 1);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++) // Infer the changing of style
            { 
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddRow("changeStyleRow(" + i + "," + j + "," + t + ")", out ChangeStyleRows[i, j, t]);
                        // Row gives y(t) - y(t-1) = z1 - z2, so z1 is 1 when the order starts in
                        // bucket t and z2 is 1 when it stops. At t = 0 there is no previous term,
                        // so y(0) = z1 - z2.
                        solver.SetBounds(ChangeStyleRows[i, j, t], 0, 0);
                        solver.SetCoefficient(ChangeStyleRows[i, j, t], yVars[i, j, t], 1);
                        if (t > 0)
                        {
                            solver.SetCoefficient(ChangeStyleRows[i, j, t], yVars[i, j, t - 1], -1);
                        }                        
                        solver.SetCoefficient(ChangeStyleRows[i, j, t], z1Vars[i, j, t], -1);
                        solver.SetCoefficient(ChangeStyleRows[i, j, t], z2Vars[i, j, t], 1);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 0; t < BucketCount; t++)
                    {
                        solver.AddRow("z1z2NoOverlapRow(" + i + "," + j + "," + t + ")", out Z1Z2NoOverlapRows[i, j, t]);
                        // Bounding z1 + z2 by 1 removes the z1 = z2 = 1 pair, which would
                        // otherwise also balance a zero change in y.
                        solver.SetBounds(Z1Z2NoOverlapRows[i, j, t], 0, 1);
                        solver.SetCoefficient(Z1Z2NoOverlapRows[i, j, t], z1Vars[i, j, t], 1);
                        solver.SetCoefficient(Z1Z2NoOverlapRows[i, j, t], z2Vars[i, j, t], 1);
                    }
                }
            }

            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 0; t < BucketCount; t++)
                {
                    solver.AddRow("noOverlapRow(" + j + "," + t + ")", out NoOverlapRows[j, t]);
                    // At most one order may occupy a machine in a bucket. The delivery,
                    // ready-to-process and r-linking rows rely on this to isolate a single active
                    // order.
                    solver.SetBounds(NoOverlapRows[j, t], 0, 1);
                    for (int i = 0; i < OrderCount; i++) 
                    {
                        solver.SetCoefficient(NoOverlapRows[j, t], yVars[i, j, t], 1);
                    }
                }
            }

            
            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 0; t < BucketCount; t++) // Task end rows
                {
                    solver.AddRow("machineTaskEndRow(" + j + "," + t + ")", out MachineTaskEndRows[j, t]);
                    if (t == 0)
                    {
                        // For the first bucket: w(j,0) = machine ready day + production days +
                        // average setup days of the order placed there.
                        solver.SetBounds(MachineTaskEndRows[j, t], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);  
                    }
                    else
                    {
                        // For later buckets the row reads w(j,t) = w(j,t-1) + production days +
                        // setup days of the changeover r selects, so buckets are chained end to
                        // start.
                        solver.SetBounds(MachineTaskEndRows[j, t], 0, 0);
                    }
                    solver.SetCoefficient(MachineTaskEndRows[j, t], wVars[j, t], 1);
                    if (t > 0)
                    {
                        solver.SetCoefficient(MachineTaskEndRows[j, t], wVars[j, t-1], -1);
                    }
                    
                    for (int i = 0; i < OrderCount; i++)
                    {
                        double averageTime = rates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        // Production time in days is x/rate. For example, 225 units of J001 on
                        // machine 1 at rate 18 add 12.5 days.
                        solver.SetCoefficient(MachineTaskEndRows[j, t], xVars[i, j, t], -1.0 / averageTime);                        
                        // Average() throws if no setup entry targets order i, so each order needs
                        // at least one incoming entry. For order 0 the average is 11/3 hours.
                        double averageSetupTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id).Select(setupTime => setupTime.SetupTimeInHours).Average();
                        if (t == 0)
                        {
                            // The first bucket has no known predecessor, so the average incoming
                            // setup in hours is charged, divided by 24 to convert to days.
                            solver.SetCoefficient(MachineTaskEndRows[j, t], yVars[i, j, t], - averageSetupTime / 24);
                        }                        
                        for (int k = 0; k < OrderCount; k++)
                        {
                            if (i != k)
                            { 
                                // Hours for a change from order k to order i; FirstOrDefault
                                // yields 0 when the pair has no entry. For k = 1 and i = 0 the
                                // value is 5 hours, or about 0.208 days after the division below.
                                double time = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[k].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                if (t > 0)
                                {
                                    solver.SetCoefficient(MachineTaskEndRows[j, t], RVars[i, k, j, t], -time / 24);
                                }
                            }
                        }
                    }
                }
            }

            // Twice the latest delivery day, 15 * 2 = 30 here, serves as the relaxed deadline for
            // a bucket with no order.
            double maxDeliveryTime = orders.Select(order => order.DeliveryDay).Max() * 2;
            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 0; t < BucketCount; t++) // Delivery date constraints not satisfied make penalty
                {
                    solver.AddRow("deliveryRow(" + j + "," + t + ")", out DeliveryRows[j, t]);
                    // Row rearranges to w(j,t) <= 30 + sum of y(i,j,t) * (DeliveryDay - 30). A
                    // bucket holding J002 must end by day 10; an empty bucket only by day 30.
                    solver.SetBounds(DeliveryRows[j, t], -maxDeliveryTime, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                    solver.SetCoefficient(DeliveryRows[j, t], wVars[j, t], -1);
                    for (int i = 0; i < OrderCount; i++)
                    {
                        // This is a hard row bound with no goal term, so a schedule that finishes
                        // an order after its delivery day is infeasible rather than penalised.
                        solver.SetCoefficient(DeliveryRows[j, t], yVars[i, j, t], orders[i].DeliveryDay - maxDeliveryTime);
                    }                     
                }
            }

            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 0; t < BucketCount; t++) // Ready to procss test
                {
                    solver.AddRow("readyToProcessRow(" + j + "," + t + ")", out ReadyToProcessRows[j, t]);
                    if (t > 0)
                    {
                        // For t > 0 the row reads ReadyToStartDay of the active order <= w(j,t-1),
                        // so a bucket cannot start before its order is ready.
                        solver.SetCoefficient(ReadyToProcessRows[j, t], wVars[j, t-1], -1);
                        solver.SetBounds(ReadyToProcessRows[j, t], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // For t = 0 the order must be ready by the machine's ready day. J004,
                        // ready at day 7, is therefore excluded from bucket 0 of a machine ready
                        // at 0, while J002, ready at 0, is allowed.
                        solver.SetBounds(ReadyToProcessRows[j, t], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, machines[j].ReadyToStartDay);
                    }                    
                    for (int i = 0; i < OrderCount; i++)
                    {
                        solver.SetCoefficient(ReadyToProcessRows[j, t], yVars[i, j, t], orders[i].ReadyToStartDay);
                    }
                }
            }

            for (int i = 0; i < OrderCount; i++)
            {
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 1; t < BucketCount; t++) // No repeated change over, i.e., once after the change over, we need to produce at least one unit of that order
                    {
                        solver.AddRow("noRepeatChangeOverRow(" + i + "," + j + "," + t + ")", out NoRepeatChangeOverRows[i, j, t]);
                        // Row is y(t) + y(t-1) <= 1, so the same order never occupies two
                        // consecutive buckets on one machine. Each change between consecutive
                        // occupied buckets therefore involves two different orders.
                        solver.SetBounds(NoRepeatChangeOverRows[i, j, t], 0, 1);
                        solver.SetCoefficient(NoRepeatChangeOverRows[i, j, t], yVars[i, j, t], 1);
                        solver.SetCoefficient(NoRepeatChangeOverRows[i, j, t], yVars[i, j, t-1], 1);
                    }
                }
            }

            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 1; t < BucketCount; t++)
                {
                    for (int i = 0; i < OrderCount; i++)
                    {
                        for (int k = 0; k < OrderCount; k++)
                        {
                            if (i != k)
                            {
                                // Row is y(i,t) + y(k,t-1) - 2r >= 0, which allows r = 1 only when
                                // order k occupied bucket t-1 and order i occupies bucket t.
                                solver.AddRow("oneZeroIsZeroRow(" + i + "," + k + "," + j + "," + t + ")", out OneZeroIsZeroRows[i, k, j, t]);
                                solver.SetBounds(OneZeroIsZeroRows[i, k, j, t], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                                solver.SetCoefficient(OneZeroIsZeroRows[i, k, j, t], yVars[i, j, t], 1);                         
                                if (t > 0)
                                {
                                    solver.SetCoefficient(OneZeroIsZeroRows[i, k, j, t], yVars[k, j, t-1], 1);
                                }
                                if (t > 0)
                                {
                                    solver.SetCoefficient(OneZeroIsZeroRows[i, k, j, t], RVars[i, k, j, t], -2);
                                }
                                else
                                {
                                    solver.SetCoefficient(OneZeroIsZeroRows[i, k, j, t], RVars[i, k, j, t], -1);
                                }
                                
                            }
                        }
                    }
                }
            }

            for (int j = 0; j < MachineCount; j++)
            {
                for (int t = 1; t < BucketCount; t++)
                {
                    for (int i = 0; i < OrderCount; i++)
                    {
                        for (int k = 0; k < OrderCount; k++)
                        {
                            if (i != k)
                            {
                                // Lower-bound half of the r link: 2r - y(i,t) - y(k,t-1) + other y
                                // terms >= -1. When both named y are 1, no-overlap zeros the other
                                // terms, so 2r - 2 >= -1 forces r to 1.
                                solver.AddRow("twoOneIsOneRow(" + i + "," + k + "," + j + "," + t + ")", out TwoOneIsOneRows[i, k, j, t]);
                                solver.SetBounds(TwoOneIsOneRows[i, k, j, t], -1, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                                solver.SetCoefficient(TwoOneIsOneRows[i, k, j, t], RVars[i, k, j, t], 2);
                                solver.SetCoefficient(TwoOneIsOneRows[i, k, j, t], yVars[i, j, t], -1);
                                solver.SetCoefficient(TwoOneIsOneRows[i, k, j, t], yVars[k, j, t-1], -1);
                                for (int p = 0; p < OrderCount; p++)
                                {
                                    if (p != i)
                                    {
                                        // These extra terms only add slack when another order
                                        // holds either bucket. In that case one of the named y is
                                        // 0 and the row is already loose.
                                        solver.SetCoefficient(TwoOneIsOneRows[i, k, j, t], yVars[p, j, t], 1);
                                    }
                                    if (p != k && t > 0)
                                    {
                                        solver.SetCoefficient(TwoOneIsOneRows[i, k, j, t], yVars[p, j, t-1], 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            solver.AddRow("goalRow", out GoalRow); 
            // Registers the goal row at priority 0, with the final argument set to minimise its
            // value.
            solver.AddGoal(GoalRow, 0, true);
            for (int j = 0; j < MachineCount; j++)
            { 
                for (int t = 1; t < BucketCount; t++)
                {
                    for (int i = 0; i < OrderCount; i++)
                    {
                        for (int k = 0; k < OrderCount; k++)
                        {
                            if (i != k)
                            {
                                // Same directional lookup as the end-time rows, but kept in hours.
                                // An r for a change from J002 to J001 adds 5 to the objective.
                                double time = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[k].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                solver.SetCoefficient(GoalRow, RVars[i, k, j, t], time);
                            }
                        }
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");
            simplexSolverParams = new SimplexSolverParams();
            // Turns on cut generation for the mixed-integer search over y, z1, z2 and r.
            simplexSolverParams.MixedIntegerGenerateCuts = true;
            // Only an optimal MIP result prints the schedule. Any other outcome prints the single
            // failure line.
            if (solver.Solve(simplexSolverParams).MipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                for (int i = 0; i < OrderCount; i++)
                {
                    Console.WriteLine("Order(" + i + ")" + " Ready at " + orders[i].ReadyToStartDay + 
                        " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < MachineCount; j++)
                    {
                        // Reprints the rate used in the end-time rows so each machine's x values
                        // can be read as days of work.
                        double averageTime = rates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + averageTime);
                        for (int t = 0; t < BucketCount; t++)
                        {
                            var resultX = solver.GetValue(xVars[i, j, t]);
                            var resultY = solver.GetValue(yVars[i, j, t]);
                            var endTime = solver.GetValue(wVars[j, t]);
                            string timeEnd = "";
                            // End times at or above the 1000000 cutoff are printed blank.
                            if (Math.Abs(endTime.ToDouble()) < infinity)
                            {
                                timeEnd = endTime.ToDouble() + "";
                            }
                            // x is rounded to whole units only for display; the solver value stays
                            // continuous.
                            Console.WriteLine("x(" + i + "," + j + "," + t + ") = " + Math.Round(resultX.ToDouble())
                                + "; y(" + i + "," + j + "," + t + ") = " + resultY.ToString()
                                + "; Period " + t + " end at " + timeEnd);
                        }                        
                    }                    
                }
                // Recomputes the objective from solved values: each r above zero adds its
                // change-from-k-to-i hours, so this total should match the minimised goal.
                double changeOverCost = 0;
                for (int j = 0; j < MachineCount; j++)
                {
                    for (int t = 1; t < BucketCount; t++)
                    {
                        for (int i = 0; i < OrderCount; i++)
                        {
                            for (int k = 0; k < OrderCount; k++)
                            {
                                if (i == k)
                                {
                                    continue;
                                }
                                var resultR = solver.GetValue(RVars[i, k, j, t]);
                                var changeOverTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[k].Id).Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                if (resultR.ToDouble() > 0)
                                {
                                    Console.WriteLine("r(" + i + "," + k + "," + j + "," + t + ") = " + resultR.ToDouble() + ", setup time: " + changeOverTime);
                                    changeOverCost += resultR.ToDouble() * changeOverTime;                                    
                                }
                            }
                        }
                    }
                }                
                Console.WriteLine("Goal is: " + changeOverCost);
                // Holds the console open until Enter is pressed.
                Console.ReadLine();
            }
            else
            {
                // Reached for infeasible, unbounded or otherwise non-optimal MIP outcomes; nothing
                // is printed beyond this line.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
