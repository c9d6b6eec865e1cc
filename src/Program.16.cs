/*
 * Builds and solves a mixed-integer scheduling model that splits four orders across four machines,
 * each with four consecutive periods, and then prints the plan. The orders, machine ready days,
 * daily rates per machine and order, and hourly setup times between ordered pairs of orders are
 * all fixed in code and fed into one LpSolveSolver. Each variable or row index the solver returns
 * is kept in a multi-dimensional array, so later rows can address it by order, machine and period.
 * The rows tie quantities to assignment binaries and chain each period's end day to the previous
 * one through production days and setup days. They also enforce ready and delivery days, and
 * binary r variables detect which order follows which. The objective minimises total setup hours
 * over those detected changeovers, and an optimal result is written to the console.
 */
using Microsoft.SolverFoundation.Solvers;
using SolverFoundation.Plugin.LpSolve;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace ralvoZa
{
    partial class Program
    {


        /// <summary>
        /// Takes no input and returns nothing; all data is built locally. All variables are created
        /// before any row, because the rows read variable indexes from the arrays that those first
        /// loops fill.
        /// </summary>
        private static void RunRealModel3()
        {
            // The model indexes orders and machines by list position, while the rate and setup
            // lookups match on Id, so the entries below must use Ids that exist in these lists.
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> rateList = new List<DailyProductionRate>();
            List<ChangeOverSetupTime> setupTimes = new List<ChangeOverSetupTime>();

            // ReadyToStartDay is the earliest day that the period before this order may end
            // (constraint 13), and DeliveryDay caps the end day of any period holding it
            // (constraint 12). Quantity must be produced in full across all machines and periods
            // (constraint 2).
            orders.Add(new EOrder()
            {
                Id = 0,
                Name = "J001",
                ReadyToStartDay = 1,
                DeliveryDay = 11,
                Quantity = 200
            });
            orders.Add(new EOrder()
            {
                Id = 1,
                Name = "J002",
                ReadyToStartDay = 0,
                DeliveryDay = 10,
                Quantity = 150
            });
            orders.Add(new EOrder()
            {
                Id = 2,
                Name = "J003",
                ReadyToStartDay = 3,
                DeliveryDay = 13,
                Quantity = 226
            });
            orders.Add(new EOrder()
            {
                Id = 3,
                Name = "J004",
                ReadyToStartDay = 7,
                DeliveryDay = 15,
                Quantity = 213
            });

            // A machine's ReadyToStartDay is the lower bound of every w on it and the fixed start
            // of its first period. It is also the ceiling on the ready day of any order placed in
            // that first period.
            machines.Add(new EMachine()
            {
                Id = 0,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine()
            {
                Id = 1,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine()
            {
                Id = 2,
                ReadyToStartDay = 0
            });
            machines.Add(new EMachine()
            {
                Id = 3,
                ReadyToStartDay = 0
            });
            // One rate per machine and order pair, in units per day. The end-day row divides each
            // quantity by it, so 200 units of J001 at 16 per day take 12.5 days.
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 0,
                OrderId = 0,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 0,
                OrderId = 1,
                Rate = 18
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 0,
                OrderId = 2,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 0,
                OrderId = 3,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 1,
                OrderId = 0,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 1,
                OrderId = 1,
                Rate = 18
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 1,
                OrderId = 2,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 1,
                OrderId = 3,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 2,
                OrderId = 0,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 2,
                OrderId = 1,
                Rate = 18
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 2,
                OrderId = 2,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 2,
                OrderId = 3,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 3,
                OrderId = 0,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 3,
                OrderId = 1,
                Rate = 18
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 3,
                OrderId = 2,
                Rate = 16
            });
            rateList.Add(new DailyProductionRate()
            {
                MachineId = 3,
                OrderId = 3,
                Rate = 16
            });
            // Setup hours when a machine switches from FromOrderId to ToOrderId. The pairs are not
            // symmetric: 0 to 3 takes 2 hours, but 3 to 2 takes 5. No entry has equal From and To,
            // and the model only asks for distinct pairs.
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 0,
                ToOrderId = 1,
                SetupTimeInHours = 4
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 0,
                ToOrderId = 2,
                SetupTimeInHours = 3
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 0,
                ToOrderId = 3,
                SetupTimeInHours = 2
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 1,
                ToOrderId = 0,
                SetupTimeInHours = 4
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 1,
                ToOrderId = 2,
                SetupTimeInHours = 2
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 1,
                ToOrderId = 3,
                SetupTimeInHours = 3
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 2,
                ToOrderId = 0,
                SetupTimeInHours = 3
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 2,
                ToOrderId = 1,
                SetupTimeInHours = 2
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 2,
                ToOrderId = 3,
                SetupTimeInHours = 5
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 3,
                ToOrderId = 0,
                SetupTimeInHours = 2
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 3,
                ToOrderId = 1,
                SetupTimeInHours = 3
            });
            setupTimes.Add(new ChangeOverSetupTime()
            {
                FromOrderId = 3,
                ToOrderId = 2,
                SetupTimeInHours = 5
            });

            // Every variable and row below goes into this one lp_solve model and is addressed by
            // the integer index it hands back through out.
            LpSolveSolver lpSolvingModel = new LpSolveSolver();
            // The dimensions come from the lists, so adding an order or machine grows every array
            // and loop, but the rate and setup lists then need matching entries.
            int orderNumber = orders.Count;
            int machineNumber = machines.Count;
            // Number of consecutive periods per machine; each period holds at most one order.
            int shiftNumber = 4;
            // Big-M for the link y >= x / vb, which holds while no single x exceeds 1,000,000
            // units. It also decides which end days are printed.
            double vb = 1000000;
            // Minimum lot: a period assigned to an order must produce at least 10 units of it.
            double d = 10;

            // Each array holds the solver index of one variable family, addressed as [order,
            // machine, period] or [machine, period].
            int[,,] xIndex = new int[orderNumber, machineNumber, shiftNumber];
            int[,,] yIndex = new int[orderNumber, machineNumber, shiftNumber];
            int[,] wIndex = new int[machineNumber, shiftNumber];
            int[,,] z1Index = new int[orderNumber, machineNumber, shiftNumber];
            int[,,] z2Index = new int[orderNumber, machineNumber, shiftNumber];
            // r(i, i_next, j, k) is 1 when order i in period k directly follows order i_next in
            // period k-1 on machine j. Its k = 0 slots are never created and never read, since
            // every loop that touches r starts at k = 1 or tests k > 0.
            int[,,,] rIndex = new int[orderNumber, orderNumber, machineNumber, shiftNumber];

            // Row index arrays, one per constraint family, shaped like the variables they
            // constrain.
            int[] taskWorkRow = new int[orderNumber];
            int[,,] lotSizeRow = new int[orderNumber, machineNumber, shiftNumber];
            int[,,] xyBindingRow = new int[orderNumber, machineNumber, shiftNumber];
            int[,,] changeStyleRow = new int[orderNumber, machineNumber, shiftNumber];
            int[,,] z1z2NoOverlap = new int[orderNumber, machineNumber, shiftNumber];
            int[,] noOverlapRow = new int[machineNumber, shiftNumber];
            int[,] machineTaskEndRow = new int[machineNumber, shiftNumber];
            int[,] deliveryRow = new int[machineNumber, shiftNumber];
            int[,] readyToProcessRow = new int[machineNumber, shiftNumber];
            int[,,] noRepeatChangeOverRow = new int[orderNumber, machineNumber, shiftNumber];
            int[,,,] oneZeroIsZeroRow = new int[orderNumber, orderNumber, machineNumber, shiftNumber];
            int[,,,] twoOneIsOneRow = new int[orderNumber, orderNumber, machineNumber, shiftNumber];

            // Row that carries the objective coefficients; the solver makes it a goal.
            int goalRow;

            //X Variable Index
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // x is the continuous quantity of order i made on machine j in period k.
                        lpSolvingModel.AddVariable("x(" + i + "," + j + "," + k + ")", out xIndex[i, j, k]);
                        lpSolvingModel.SetBounds(xIndex[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                    }
                }
            }
            //Y Variable Index
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // y is the binary that assigns order i to machine j in period k.
                        lpSolvingModel.AddVariable("y(" + i + "," + j + "," + k + ")", out yIndex[i, j, k]);
                        lpSolvingModel.SetBounds(yIndex[i, j, k], 0, 1);
                        lpSolvingModel.SetIntegrality(yIndex[i, j, k], true);
                    }
                }
            }
            //Z1 Variable Index
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // z1 marks a period where order i starts on machine j, that is, where y
                        // rises from 0 to 1 (see constraint 7).
                        lpSolvingModel.AddVariable("z1(" + i + "," + j + "," + k + ")", out z1Index[i, j, k]);
                        lpSolvingModel.SetBounds(z1Index[i, j, k], 0, 1);
                        lpSolvingModel.SetIntegrality(z1Index[i, j, k], true);
                    }
                }
            }
            //Z2 Variable Index
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // z2 marks a period where order i stops on machine j, that is, where y
                        // falls from 1 to 0.
                        lpSolvingModel.AddVariable("z2(" + i + "," + j + "," + k + ")", out z2Index[i, j, k]);
                        lpSolvingModel.SetBounds(z2Index[i, j, k], 0, 1);
                        lpSolvingModel.SetIntegrality(z2Index[i, j, k], true);
                    }
                }
            }
            //W Variable Index
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < shiftNumber; k++)
                {
                    // w is the end day of period k on machine j and can never fall below the
                    // machine's ready day.
                    lpSolvingModel.AddVariable("w(" + j + "," + k + ")", out wIndex[j, k]);
                    lpSolvingModel.SetBounds(wIndex[j, k], machines[j].ReadyToStartDay, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                }
            }
            //R Variable Index
            for (int i = 0; i < orderNumber; i++)
            {
                for (int i_next = 0; i_next < orderNumber; i_next++)
                {
                    for (int j = 0; j < machineNumber; j++)
                    {
                        // There is no r for period 0, because that period has no predecessor.
                        for (int k = 1; k < shiftNumber; k++)
                        {
                            lpSolvingModel.AddVariable("r(" + i + "," + i_next + "," + j + "," + k + ")", out rIndex[i, i_next, j, k]);
                            lpSolvingModel.SetBounds(rIndex[i, i_next, j, k], 0, 1);
                            lpSolvingModel.SetIntegrality(rIndex[i, i_next, j, k], true);
                        }
                    }
                }
            }

            //Constraint 2: Total work every day
            for (int i = 0; i < orderNumber; i++)
            {
                // Demand row: the quantities of order i over all machines and periods must sum to
                // exactly its Quantity, for example 200 for J001.
                lpSolvingModel.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
                lpSolvingModel.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        lpSolvingModel.SetCoefficient(taskWorkRow[i], xIndex[i, j, k], 1);
                    }
                }
            }
            //Constraint 3: Lot Size
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // x - 10 y >= 0, so an assigned period makes at least d units. An
                        // unassigned period leaves x free here, but constraint 4 then holds it at
                        // 0.
                        lpSolvingModel.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out lotSizeRow[i, j, k]);
                        lpSolvingModel.SetBounds(lotSizeRow[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                        lpSolvingModel.SetCoefficient(lotSizeRow[i, j, k], xIndex[i, j, k], 1);
                        lpSolvingModel.SetCoefficient(lotSizeRow[i, j, k], yIndex[i, j, k], -d);
                    }
                }
            }
            //Constraint 4: xyBinding
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // y - x / vb >= 0, so any positive x forces y to 1. For example, x = 5
                        // needs y >= 0.000005, and binary y must then be 1.
                        lpSolvingModel.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out xyBindingRow[i, j, k]);
                        lpSolvingModel.SetBounds(xyBindingRow[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                        lpSolvingModel.SetCoefficient(xyBindingRow[i, j, k], xIndex[i, j, k], -1 / vb);
                        lpSolvingModel.SetCoefficient(xyBindingRow[i, j, k], yIndex[i, j, k], 1);
                    }
                }
            }
            //Constraint 7: Change Style
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // Sets y(k) - y(k-1) = z1 - z2, so z1 = 1 where the order begins on the
                        // machine and z2 = 1 where it ends. Period 0 has no y(k-1), so y(0) = z1 -
                        // z2, and an order placed there sets z1.
                        lpSolvingModel.AddRow("changeStyleRow(" + i + "," + j + "," + k + ")", out changeStyleRow[i, j, k]);
                        lpSolvingModel.SetBounds(changeStyleRow[i, j, k], 0, 0);
                        lpSolvingModel.SetCoefficient(changeStyleRow[i, j, k], yIndex[i, j, k], 1);
                        if (k > 0) lpSolvingModel.SetCoefficient(changeStyleRow[i, j, k], yIndex[i, j, k - 1], -1);
                        lpSolvingModel.SetCoefficient(changeStyleRow[i, j, k], z1Index[i, j, k], -1);
                        lpSolvingModel.SetCoefficient(changeStyleRow[i, j, k], z2Index[i, j, k], 1);
                    }
                }
            }
            //Constraint 9: z1 and z2 No-Overlap
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 0; k < shiftNumber; k++)
                    {
                        // z1 + z2 <= 1 keeps one period from being marked as both a start and a
                        // stop, which would otherwise let both be 1 while their difference reads
                        // 0.
                        lpSolvingModel.AddRow("z1z2NoOverlapRow(" + i + "," + j + "," + k + ")", out z1z2NoOverlap[i, j, k]);
                        lpSolvingModel.SetBounds(z1z2NoOverlap[i, j, k], 0, 1);
                        lpSolvingModel.SetCoefficient(z1z2NoOverlap[i, j, k], z1Index[i, j, k], 1);
                        lpSolvingModel.SetCoefficient(z1z2NoOverlap[i, j, k], z2Index[i, j, k], 1);
                    }
                }
            }
            //Constraint 10: No-Overlap
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < shiftNumber; k++)
                {
                    // At most one order per machine per period. The delivery, ready and end-day
                    // rows rely on this when they sum terms over all orders.
                    lpSolvingModel.AddRow("noOverlapRow(" + j + "," + k + ")", out noOverlapRow[j, k]);
                    lpSolvingModel.SetBounds(noOverlapRow[j, k], 0, 1);
                    for (int i = 0; i < orderNumber; i++)
                    {
                        lpSolvingModel.SetCoefficient(noOverlapRow[j, k], yIndex[i, j, k], 1);
                    }
                }
            }
            //Constraint 11: Machine Task End Row
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < shiftNumber; k++)
                {
                    // End-day chain, in days. For period 0, w(j,0) = ready day + sum of x / rate +
                    // average setup into the assigned order. For later periods, w(j,k) = w(j,k-1)
                    // + sum of x / rate + setup days of the detected changeover.
                    lpSolvingModel.AddRow("machineTaskEndRow(" + j + "," + k + ")", out machineTaskEndRow[j, k]);
                    // Period 0 anchors the chain at the machine's ready day. Later rows move
                    // w(j,k-1) to the left side, so their right side is 0.
                    if (k == 0)
                        lpSolvingModel.SetBounds(machineTaskEndRow[j, k],
                            machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
                    else
                        lpSolvingModel.SetBounds(machineTaskEndRow[j, k], 0, 0);

                    lpSolvingModel.SetCoefficient(machineTaskEndRow[j, k], wIndex[j, k], 1);
                    if (k > 0) lpSolvingModel.SetCoefficient(machineTaskEndRow[j, k], wIndex[j, k - 1], -1);
                    for (int i = 0; i < orderNumber; i++)
                    {
                        // Units per day for this order on this machine; the -1 / rate coefficient
                        // turns the quantity into days.
                        double productionRate = rateList.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id)
                            .Select(rate => rate.Rate).FirstOrDefault();
                        lpSolvingModel.SetCoefficient(machineTaskEndRow[j, k], xIndex[i, j, k], -1 / productionRate);
                        // Period 0 has no known predecessor, so it charges the mean of all setups
                        // into order i, converted to days. For J002 the setups into it are 4, 2
                        // and 3 hours, giving 3 / 24 = 0.125 days. Average needs at least one
                        // setup entry with this ToOrderId.
                        double averageChangeOverTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id).Select(setupTime => setupTime.SetupTimeInHours).Average() / 24;
                        // If J002 alone fills period 0 of a machine ready on day 0 with x = 150,
                        // then w(j,0) = 0 + 150 / 18 + 0.125 ≈ 8.458.
                        if (k == 0) lpSolvingModel.SetCoefficient(machineTaskEndRow[j, k], yIndex[i, j, k],
                            -averageChangeOverTime);
                        for (int next_i = 0; next_i < orderNumber; next_i++)
                        {
                            if (i != next_i)
                            {
                                // Setup from next_i to i in days, matching r(i, next_i), which
                                // means i follows next_i. For example, switching from J002 to J003
                                // takes 2 / 24 ≈ 0.083 days.
                                double changeOverTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[next_i].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault() / 24;
                                if (k > 0) lpSolvingModel.SetCoefficient(machineTaskEndRow[j, k], rIndex[i, next_i, j, k],
                                    -changeOverTime);
                            }
                        }
                    }
                }
            }
            //Constraint 12: Delivery
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            // largeNumber is twice the latest delivery day, 30 here. The row -w + sum of
            // (DeliveryDay - 30) y >= -30 reduces to w <= DeliveryDay when one order is assigned,
            // for example w <= 15 for J004. For an empty period it reduces to w <= 30.
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < shiftNumber; k++)
                {
                    lpSolvingModel.AddRow("deliveryRow(" + j + "," + k + ")", out deliveryRow[j, k]);
                    lpSolvingModel.SetBounds(deliveryRow[j, k], -largeNumber, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                    lpSolvingModel.SetCoefficient(deliveryRow[j, k], wIndex[j, k], -1);
                    for (int i = 0; i < orderNumber; i++)
                    {
                        lpSolvingModel.SetCoefficient(deliveryRow[j, k], yIndex[i, j, k],
                            (orders[i].DeliveryDay - largeNumber));
                    }
                }
            }
            //Constraint 13
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 0; k < shiftNumber; k++)
                {
                    // The sum of ReadyToStartDay times y is the ready day of the order placed in
                    // this period, or 0 if the period is empty, since constraint 10 allows at most
                    // one y.
                    lpSolvingModel.AddRow("readyToProcessRow(" + j + "," + k + ")", out readyToProcessRow[j, k]);
                    // For k > 0, the previous period must end no earlier than that ready day; for
                    // example, w(j,k-1) >= 7 before J004.
                    if (k > 0)
                    {
                        lpSolvingModel.SetCoefficient(readyToProcessRow[j, k], wIndex[j, k - 1], -1);
                        lpSolvingModel.SetBounds(readyToProcessRow[j, k], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, 0);
                    }
                    else
                    {
                        // In period 0, the order's ready day must not exceed the machine's. With
                        // every machine ready on day 0, only J002 (ready day 0) can go first.
                        lpSolvingModel.SetBounds(readyToProcessRow[j, k], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, machines[j].ReadyToStartDay);
                    }
                    for (int i = 0; i < orderNumber; i++)
                    {
                        lpSolvingModel.SetCoefficient(readyToProcessRow[j, k], yIndex[i, j, k],
                            orders[i].ReadyToStartDay);
                    }
                }
            }

            //Constraint 15: No Repeat of Change Over
            for (int i = 0; i < orderNumber; i++)
            {
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 1; k < shiftNumber; k++)
                    {
                        // y(k) + y(k-1) <= 1, so an order cannot occupy the same machine in two
                        // adjacent periods, and each changeover is between two distinct orders.
                        lpSolvingModel.AddRow("noRepeatChangeOverRow(" + i + "," + j + "," + k + ")",
                            out noRepeatChangeOverRow[i, j, k]);
                        lpSolvingModel.SetBounds(noRepeatChangeOverRow[i, j, k], 0, 1);
                        lpSolvingModel.SetCoefficient(noRepeatChangeOverRow[i, j, k], yIndex[i, j, k], 1);
                        lpSolvingModel.SetCoefficient(noRepeatChangeOverRow[i, j, k], yIndex[i, j, k - 1], 1);
                    }
                }
            }

            //Constraint: 1-0 = 0, 0-1 = 1
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 1; k < shiftNumber; k++)
                {
                    for (int i = 0; i < orderNumber; i++)
                    {
                        for (int i_next = 0; i_next < orderNumber; i_next++)
                        {
                            if (i != i_next)
                            {
                                // y(i,k) + y(i_next,k-1) - 2 r >= 0 lets r be 1 only when order i
                                // is in period k and i_next is in period k-1. With only one of
                                // them placed, the row reads 1 - 2 < 0.
                                lpSolvingModel.AddRow("oneZeroIsZeroRow(" + i + "," + i_next + "," + j + "," + k + ")", out oneZeroIsZeroRow[i, i_next, j, k]);
                                lpSolvingModel.SetBounds(oneZeroIsZeroRow[i, i_next, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                                lpSolvingModel.SetCoefficient(oneZeroIsZeroRow[i, i_next, j, k], yIndex[i, j, k], 1);
                                if (k > 0)
                                    lpSolvingModel.SetCoefficient(oneZeroIsZeroRow[i, i_next, j, k], yIndex[i_next, j, k - 1], 1);
                                if (k-1 >= 0)
                                    lpSolvingModel.SetCoefficient(oneZeroIsZeroRow[i, i_next, j, k], rIndex[i, i_next, j, k], -2);
                                else
                                    lpSolvingModel.SetCoefficient(oneZeroIsZeroRow[i, i_next, j, k], rIndex[i, i_next, j, k], -1);
                            }
                        }
                    }                    
                }
            }
            //Constraint: 2-1 = 1
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 1; k < shiftNumber; k++)
                {
                    for (int i = 0; i < orderNumber; i++)
                    {
                        for (int i_next = 0; i_next < orderNumber; i_next++)
                        {
                            if (i != i_next)
                            {
                                // Forces r(i,i_next) to 1 when i follows i_next on the machine.
                                // The row reads 2r - y(i,k) - y(i_next,k-1) + (other orders in k)
                                // + (other orders in k-1) >= -1. With both y at 1 and every other
                                // y at 0 this gives r >= 1/2, so binary r must be 1; an idle
                                // period on either side forces nothing.
                                lpSolvingModel.AddRow("twoOneIsOneRow(" + i + "," + i_next + "," + j + "," + k + ")", out twoOneIsOneRow[i, i_next, j, k]);
                                lpSolvingModel.SetBounds(twoOneIsOneRow[i, i_next, j, k], -1, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
                                lpSolvingModel.SetCoefficient(twoOneIsOneRow[i, i_next, j, k], rIndex[i, i_next, j, k], 2);
                                lpSolvingModel.SetCoefficient(twoOneIsOneRow[i, i_next, j, k], yIndex[i, j, k], -1);
                                lpSolvingModel.SetCoefficient(twoOneIsOneRow[i, i_next, j, k], yIndex[i_next, j, k - 1], -1);
                                // Adding the y of every other order in both periods relaxes the
                                // row when a different pair is placed. For example, with i in k
                                // and some third order m in k-1, the row becomes 2r - 1 + 1 >= -1,
                                // which leaves r free.
                                for (int next_next = 0; next_next < orderNumber; next_next++)
                                {
                                    if (next_next != i)
                                    {
                                        lpSolvingModel.SetCoefficient(twoOneIsOneRow[i, i_next, j, k], yIndex[next_next, j, k], 1);
                                    }
                                    if (next_next != i_next && k > 0)
                                    {
                                        lpSolvingModel.SetCoefficient(twoOneIsOneRow[i, i_next, j, k], yIndex[next_next, j, k-1], 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Constraint: Set Objective Function
            lpSolvingModel.AddRow("goalRow", out goalRow);
            // Goal at priority 0, minimised. Minimising pushes r down to 0 wherever it is allowed,
            // while twoOneIsOne holds it at 1 for each pair actually placed, so the goal counts
            // the real switches.
            lpSolvingModel.AddGoal(goalRow, 0, true);
            for (int j = 0; j < machineNumber; j++)
            {
                for (int k = 1; k < shiftNumber; k++)
                {
                    for (int i = 0; i < orderNumber; i++)
                    {
                        for (int i_next = 0; i_next < orderNumber; i_next++)
                        {
                            if (i != i_next)
                            {
                                // Setup in hours here, not days; for example, r(2,1,j,k) adds 2
                                // for the switch from J002 to J003.
                                double changeOverTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[i_next].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                lpSolvingModel.SetCoefficient(goalRow, rIndex[i, i_next, j, k], changeOverTime);
                            }
                        }
                    }
                }
            }

            Console.WriteLine("Start optimal solution searching...");
            // Asks the mixed-integer search to generate cutting planes.
            SimplexSolverParams simplexSolverParam = new SimplexSolverParams();
            simplexSolverParam.MixedIntegerGenerateCuts = true;
            // Only an optimal integer result is reported; any other status goes to the else
            // branch.
            if (lpSolvingModel.Solve(simplexSolverParam).MipResult == Microsoft.SolverFoundation.Services.LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                for (int i = 0; i < orderNumber; i++)
                {
                    Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
                    for (int j = 0; j < machineNumber; j++)
                    {
                        // Looked up again only for printing; same lookup as in the end-day row.
                        double productionRate = rateList.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id)
                            .Select(rate => rate.Rate).FirstOrDefault();
                        Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + productionRate);
                        for (int k = 0; k < shiftNumber; k++)
                        {
                            // x is rounded for display only, y is printed as the solver's value,
                            // and w is printed in days.
                            var xValue = lpSolvingModel.GetValue(xIndex[i, j, k]);
                            var yValue = lpSolvingModel.GetValue(yIndex[i, j, k]);
                            var mchEnd = lpSolvingModel.GetValue(wIndex[j, k]);
                            string changeOver = "";
                            // The end day is printed only when its magnitude is below vb;
                            // otherwise the text after "end at" stays empty.
                            if (Math.Abs(mchEnd.ToDouble()) < vb) changeOver = "" + mchEnd.ToDouble();
                            Console.WriteLine(
                                "x(" + i + "," + j + "," + k + ") = " + (Math.Round(xValue.ToDouble())) + "; y(" + i +
                                "," + j + "," + k + ") = " + yValue +
                                "; Period " + k + " end at " + changeOver);
                        }
                    }
                }

                // Recomputes the objective from the solution: each r above 0 for a distinct pair
                // adds its setup hours, with the same terms and coefficients as the goal row.
                double goalInHours = 0;
                for (int j = 0; j < machineNumber; j++)
                {
                    for (int k = 1; k < shiftNumber; k++)
                    {
                        for (int i = 0; i < orderNumber; i++)
                        {
                            for (int i_next = 0; i_next < orderNumber; i_next++)
                            {
                                // This reads the r entry for every pair, including i == i_next,
                                // which no row binds; such pairs are not printed.
                                var rValue = lpSolvingModel.GetValue(rIndex[i, i_next, j, k]);
                                double changeOverTime = setupTimes.Where(setupTime => setupTime.ToOrderId == orders[i].Id && setupTime.FromOrderId == orders[i_next].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();
                                if (i != i_next && rValue.ToDouble() > 0)
                                {
                                    Console.WriteLine("r(" + i + "," + i_next + "," + j + "," + k + ") = " + rValue.ToDouble() + ", setup time: " + changeOverTime);
                                    goalInHours += rValue.ToDouble() * changeOverTime;
                                }
                            }
                        }
                    }
                }
                Console.WriteLine("Goal is: " + goalInHours);

                // Waits for a line of input before returning, so the output stays on screen.
                Console.ReadLine();
            }
            else
                Console.WriteLine("Not optimal solution found!");
        }
    }
}
