/*
 * Builds and solves a mixed-integer scheduling model that splits four orders across four machines
 * and four ordered slots ("periods") per machine, then prints the chosen quantities, placements
 * and slot end times. The input data are filled into in-memory lists. Each solver variable and row
 * is registered with an LpSolveSolver under a string key, and the integer index the solver returns
 * is stored in a matching array so later rows can refer to it. Rows are added in numbered groups
 * that link quantities x, placement flags y, start/stop flags z1 and z2, cumulative slot end times
 * w, and the pair flags kept in zMatrix. The goal row sums changeover hours and is minimised, and
 * values are read back only when the mixed-integer result is optimal.
 */
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using SolverFoundation.Plugin.LpSolve;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ralvoZa
{
    internal partial class Program
    {
        /// <summary>
        /// Runs the whole pipeline in one pass, in a fixed order: fill data, create variables, add
        /// constraint rows, add the goal, solve, print. Variables must exist before any row calls
        /// SetCoefficient on their indices, so the variable loops have to stay ahead of the row
        /// loops.
        /// </summary>
        private static void RunRealModel2()
        {
            // Plain input lists. Later lookups match rates and setup times to orders and machines
            // by their Id fields, not by list position, while the solver arrays are indexed by
            // list position. Here each Id equals its list index.
            List<EOrder> orders = new List<EOrder>();
            List<EMachine> machines = new List<EMachine>();
            List<DailyProductionRate> rates = new List<DailyProductionRate>();
            List<ChangeOverSetupTime> setupTimes = new List<ChangeOverSetupTime>();

            // Divisor applied to setup hours before they are added to the slot end times in row
            // group 12. For example, a 4-hour changeover adds 4 / 20 = 0.2 to w. The goal row uses
            // the undivided hours.
            double M = 20;

            //set deliver times for each oder
            orders.Add(new EOrder
            {
                //J001
                Id = 0,
                Name = "J001",
                ReadyToStartDay = 0,
                DeliveryDay = 8,
                Quantity = 100
            });

            orders.Add(new EOrder
            {
                //J002
                Id = 1,
                Name = "J002",
                ReadyToStartDay = 0,
                DeliveryDay = 10,
                Quantity = 150
            });

            // Order 2 cannot start before day 3. Row group 14 therefore keeps it out of slot 0 on
            // any machine whose ready day is 0, because that row caps the sum of placed ready days
            // at the machine ready day.
            orders.Add(new EOrder
            {
                //J003
                Id = 2,
                Name = "J003",
                ReadyToStartDay = 3,
                DeliveryDay = 12,
                Quantity = 260
            });

            // Order 3 has the latest ready day (7) and the latest delivery day (15). Delivery day
            // 15 sets largeNumber to 30 in row group 13.
            orders.Add(new EOrder
            {
                //J004
                Id = 3,
                Name = "J004",
                ReadyToStartDay = 7,
                DeliveryDay = 15,
                Quantity = 300
            });

            //A,B,C,D
            machines.Add(new EMachine
            {
                Id = 0,
                ReadyToStartDay = 0
            });

            // All four machines are ready at day 0. This value becomes the lower bound of each
            // machine's w variables and the right-hand side of its slot-0 rows in groups 12 and
            // 14.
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

            //set production rate pp of jobJ on push machine M1+
            rates.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 0,
                Rate = 12.5
            });

            // The rate table must contain one entry for every order–machine pair. Row group 12
            // looks each pair up with FirstOrDefault and divides by the result, so a missing pair
            // gives 0, and -1/0 in double arithmetic is negative infinity. Here all four machines
            // share the same four rates.
            rates.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 1,
                Rate = 15
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 2,
                Rate = 16.2
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 0,
                OrderId = 3,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 0,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 1,
                Rate = 15
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 2,
                Rate = 16.2
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 1,
                OrderId = 3,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 0,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 1,
                Rate = 15
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 2,
                Rate = 16.2
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 2,
                OrderId = 3,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 0,
                Rate = 12.5
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 1,
                Rate = 15
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 2,
                Rate = 16.2
            });

            rates.Add(new DailyProductionRate
            {
                MachineId = 3,
                OrderId = 3,
                Rate = 12.5
            });

            //set a production constraint function (addi,q) to model the setup time of transitioning between different style
            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 1,
                SetupTimeInHours = 4
            });

            // Setup times cover the twelve ordered pairs of distinct orders and no self-pairs.
            // Each order must be the target of at least one entry, because Average() on an empty
            // sequence throws. Averages per target: order 0 = (4+3+2)/3 = 3, order 1 = 3, orders 2
            // and 3 = 10/3.
            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 2,
                SetupTimeInHours = 3
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 0,
                ToOrderId = 3,
                SetupTimeInHours = 2
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 0,
                SetupTimeInHours = 4
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 2,
                SetupTimeInHours = 2
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 1,
                ToOrderId = 3,
                SetupTimeInHours = 3
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 0,
                SetupTimeInHours = 3
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 1,
                SetupTimeInHours = 2
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 2,
                ToOrderId = 3,
                SetupTimeInHours = 5
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 0,
                SetupTimeInHours = 2
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 1,
                SetupTimeInHours = 3
            });

            setupTimes.Add(new ChangeOverSetupTime
            {
                FromOrderId = 3,
                ToOrderId = 2,
                SetupTimeInHours = 5
            });


            // Every AddVariable, AddRow, SetBounds and SetCoefficient call below builds up this
            // single model instance, which is solved once at the end.
            LpSolveSolver Model = new LpSolveSolver();

            int numberOfTasks = orders.Count;
            int numberOfSteps = machines.Count;
            // Number of ordered slots on each machine, not calendar days. Each slot's end time is
            // the solver variable w, so a slot can be as long as its assigned work requires.
            int numberOfPeriods = 4;

            // Large constant that caps x whenever y is 1 in row group 8 (x ≤ 1,000,000·y). It is
            // also reused as the threshold for printing w.
            int NotZero = 1000000;

            // Smallest quantity allowed in any placement. Row group 7 forces x ≥ 10 whenever y is
            // 1.
            double minLotSize = 10;

            // These arrays hold solver indices filled in by the out parameters of AddVariable, not
            // variable values. Values are read later through GetValue.
            int[,,] xMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods];
            int[,,] yMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods];
            int[,] endTimeOfPeriodMatrix = new int[numberOfSteps, numberOfPeriods];

            int[,,] Z1Matrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods];
            int[,,] Z2Matrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods];

            // Four-dimensional pair flags indexed [current order, previous order, machine, slot].
            // Their keys are registered as "r(...)". Rows 16 and 17 set a flag to 1 exactly when
            // the current order sits in slot t and the other order sat in slot t-1 on the same
            // machine.
            int[,,,] zMatrix = new int[numberOfTasks, numberOfTasks, numberOfSteps, numberOfPeriods];

            // Row index holders, one array per constraint group. The number in each trailing
            // comment matches the "Set constraint/function" label where that group is built.
            int[] taskWorkRowMatrix = new int[numberOfTasks]; // (1)
            int[,,] lotSizeRowMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods]; // (7)
            int[,,] xyBinding = new int[numberOfTasks, numberOfSteps, numberOfPeriods]; // (8)
            int[,,] changeStyleRowMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods]; // (9)
            int[,,] z1z2noOverlapRowMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods]; // (10)
            int[,] noOverlapRowMatrix = new int[numberOfSteps, numberOfPeriods]; // (11)
            int[,] machineTaskEndRowMatrix = new int[numberOfSteps, numberOfPeriods]; // (12)
            int[,] deliveryRowMatrix = new int[numberOfSteps, numberOfPeriods]; // (13)
            int[,] readyToProcessRowMatrix = new int[numberOfSteps, numberOfPeriods]; // (14)

            // Only slots 1 and up receive a row in group 15, because slot 0 has no previous slot.
            // The period-0 entries keep their default value.
            int[,,] noRepeatChangeOverRowMatrix = new int[numberOfTasks, numberOfSteps, numberOfPeriods]; // (15)

            int[,,,] oneZeroIsZeroRowMatrix = new int[numberOfTasks, numberOfTasks, numberOfSteps, numberOfPeriods]; // (16)
            int[,,,] twoOneIsOneRowMatrix = new int[numberOfTasks, numberOfTasks, numberOfSteps, numberOfPeriods]; // (17)


            //set variables x,y,z
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Quantity of an order produced on a machine in a slot. It is continuous,
                        // with no upper bound of its own; row 8 caps it at NotZero when y is 1.
                        Model.AddVariable("x(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out xMatrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(xMatrix[taskIndex, machineIndex, periodIndex],
                            0,
                            Rational.PositiveInfinity);
                    }
                }
            }

            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Binary placement flag: 1 means this order occupies this machine's slot.
                        // Rows 7 and 8 tie it to x, so y is 1 exactly when x is positive (for x up
                        // to NotZero).
                        Model.AddVariable("y(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out yMatrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(yMatrix[taskIndex, machineIndex, periodIndex],
                            0,
                            1);
                        Model.SetIntegrality(yMatrix[taskIndex, machineIndex, periodIndex], true);
                    }
                }
            }

            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Binary start flag. Rows 9 and 10 make it 1 only when y goes from 0 to 1
                        // between consecutive slots.
                        Model.AddVariable("z1(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out Z1Matrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(Z1Matrix[taskIndex, machineIndex, periodIndex],
                            0,
                            1);
                        Model.SetIntegrality(Z1Matrix[taskIndex, machineIndex, periodIndex], true);
                    }
                }
            }

            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Binary stop flag. Rows 9 and 10 make it 1 only when y goes from 1 to 0
                        // between consecutive slots.
                        Model.AddVariable("z2(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out Z2Matrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(Z2Matrix[taskIndex, machineIndex, periodIndex],
                            0,
                            1);
                        Model.SetIntegrality(Z2Matrix[taskIndex, machineIndex, periodIndex], true);
                    }
                }
            }

            //varible represent end time of period
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    // Cumulative end time of a machine's slot. Its lower bound is the machine
                    // ready day, and row 12 turns it into a running total of production days plus
                    // scaled setup time.
                    Model.AddVariable("w(" + machineIndex + "," + periodIndex + ")",
                        out endTimeOfPeriodMatrix[machineIndex, periodIndex]);
                    Model.SetBounds(endTimeOfPeriodMatrix[machineIndex, periodIndex],
                        machines[machineIndex].ReadyToStartDay,
                        Rational.PositiveInfinity);
                }
            }

            //set value for r
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int nextTaskIndex = 0; nextTaskIndex < numberOfTasks; nextTaskIndex++)
                {
                    for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                    {
                        for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                        {
                            // Created for every order pair, including equal indices. Every row and
                            // the goal only ever use pairs with different indices.
                            Model.AddVariable("r(" + taskIndex + "," + nextTaskIndex + "," + machineIndex + "," + periodIndex + ")",
                                out zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex]);
                            Model.SetBounds(zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                0,
                                1);
                            Model.SetIntegrality(zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex], true);
                        }
                    }
                }
            }


            // Set constraint 1
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                // Equality row: the sum of x over all machines and slots must equal the order
                // quantity exactly. An order may therefore be split. For example, order 0's 100
                // units could be 60 in one placement and 40 in another, each at least minLotSize.
                Model.AddRow("taskWorkRow(" + taskIndex + ")", out taskWorkRowMatrix[taskIndex]);
                Model.SetBounds(taskWorkRowMatrix[taskIndex],
                    //task QJ must be done
                    orders[taskIndex].Quantity,
                    orders[taskIndex].Quantity);

                // Sum of X product on each machine and period == total amount produced for each order
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        Model.SetCoefficient(taskWorkRowMatrix[taskIndex],
                            xMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                    }
                }
            }

            // Set constraint 7
            // comparing with model x is the lot size that needs to be constrained below from pulp model 
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Row x − 10·y ≥ 0. When y = 1, x must be at least 10; when y = 0, the row
                        // only requires x ≥ 0, and row 8 then forces x to 0.
                        Model.AddRow("lotSizeRow(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out lotSizeRowMatrix[taskIndex, machineIndex, periodIndex]);
                        // The !=0 lot size must be greater than eps which a very small number typically 1 by default
                        Model.SetBounds(lotSizeRowMatrix[taskIndex, machineIndex, periodIndex],
                            0, //  The !=0 lot size must be greater than eps which a very small number typically 1 by default
                            Rational.PositiveInfinity);

                        // the MO in lots size need to be greater than the value of the product on machine
                        Model.SetCoefficient(lotSizeRowMatrix[taskIndex, machineIndex, periodIndex],
                            xMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                        Model.SetCoefficient(lotSizeRowMatrix[taskIndex, machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            -minLotSize);
                    }
                }
            }

            // Set function 8 
            // The task must be assigned to the machine first if XIJ = 0 then YIJK must be 0
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Row y − x/1,000,000 ≥ 0. Any positive x makes the lower limit for y
                        // positive, and since y is binary that forces y = 1. For example, x = 100
                        // requires y ≥ 0.0001, so y = 1.
                        Model.AddRow("xyBindingRow(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out xyBinding[taskIndex, machineIndex, periodIndex]);

                        // The x/Mo must be greater than y
                        Model.SetBounds(xyBinding[taskIndex, machineIndex, periodIndex],
                            0,
                            Rational.PositiveInfinity);
                        Model.SetCoefficient(xyBinding[taskIndex, machineIndex, periodIndex],
                            xMatrix[taskIndex, machineIndex, periodIndex],
                            -1.0 / NotZero);
                        Model.SetCoefficient(xyBinding[taskIndex, machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                    }
                }
            }

            // Set function 9
            // Constrain the change over status(Z1, Z2), meaning that the order has been processed to certain level which requried a change over indicator to switch to next product
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // Equality y(t) − y(t−1) = z1 − z2. A rise from 0 to 1 needs z1 = 1, z2 =
                        // 0; a drop needs z1 = 0, z2 = 1. No change allows both to be 0 or both 1,
                        // and row 10 removes the both-1 case.
                        Model.AddRow(
                            "changeStyleRow(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out changeStyleRowMatrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(changeStyleRowMatrix[taskIndex, machineIndex, periodIndex],
                            0,
                            0);
                        Model.SetCoefficient(changeStyleRowMatrix[taskIndex, machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                        // Slot 0 has no previous y, so its row reads y(0) = z1 − z2. A placement
                        // in slot 0 therefore counts as a start.
                        if (periodIndex > 0)
                        {
                            Model.SetCoefficient(changeStyleRowMatrix[taskIndex, machineIndex, periodIndex],
                                yMatrix[taskIndex, machineIndex, periodIndex - 1],
                                -1);
                        }

                        Model.SetCoefficient(changeStyleRowMatrix[taskIndex, machineIndex, periodIndex],
                            Z1Matrix[taskIndex, machineIndex, periodIndex],
                            -1); // switch between product where process half percent of the order
                        Model.SetCoefficient(changeStyleRowMatrix[taskIndex, machineIndex, periodIndex],
                            Z2Matrix[taskIndex, machineIndex, periodIndex],
                            1); // require a change over indicator
                    }
                }
            }

            // Set function 10
            // Constrain that z1 == z2 can only appear at one period
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        // z1 + z2 ≤ 1, so start and stop cannot both be set for the same order,
                        // machine and slot.
                        Model.AddRow(
                            "z1z2NoOverlapRow(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out z1z2noOverlapRowMatrix[taskIndex, machineIndex, periodIndex]);
                        Model.SetBounds(z1z2noOverlapRowMatrix[taskIndex, machineIndex, periodIndex],
                            0,
                            1);
                        Model.SetCoefficient(z1z2noOverlapRowMatrix[taskIndex, machineIndex, periodIndex],
                            Z1Matrix[taskIndex, machineIndex, periodIndex],
                            1);
                        Model.SetCoefficient(z1z2noOverlapRowMatrix[taskIndex, machineIndex, periodIndex],
                            Z2Matrix[taskIndex, machineIndex, periodIndex],
                            1);
                    }
                }
            }


            // Set function 11
            // The task must be assign to the machine
            // do not double assign or not assgin
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    // Sum of y over all orders in one machine slot is between 0 and 1. At most one
                    // order per slot, and a slot may stay empty.
                    Model.AddRow("noOverlapRow(" + machineIndex + "," + periodIndex + ")",
                        out noOverlapRowMatrix[machineIndex, periodIndex]);

                    Model.SetBounds(noOverlapRowMatrix[machineIndex, periodIndex],
                        0,
                        1); // here the default task only let one job using the machine at one period
                    // even if the y == 0 we don't need free

                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        Model.SetCoefficient(noOverlapRowMatrix[machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                    }
                }
            }

            // Set function 12
            // Calculated each machine's earliest completion time of each period in order to reange upto 
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    // Equality row building w: w(t) = w(t−1) + Σ x/rate + scaled setup, with w(−1)
                    // taken as the machine ready day. For example, all 100 units of order 0 alone
                    // in slot 0 give w = 0 + 100/12.5 + 3/20 = 8.15.
                    Model.AddRow("machineTaskEndRow(" + machineIndex + "," + periodIndex + ")",
                        out machineTaskEndRowMatrix[machineIndex, periodIndex]);

                    // For slot 0, the right-hand side carries the machine ready day instead of a
                    // previous w.
                    if (periodIndex == 0)
                    {
                        Model.SetBounds(machineTaskEndRowMatrix[machineIndex, periodIndex],
                            //make sure the equal not been changed during the process
                            machines[machineIndex].ReadyToStartDay,
                            machines[machineIndex].ReadyToStartDay); // 0 is the FR in model
                    }
                    else
                    {
                        Model.SetBounds(machineTaskEndRowMatrix[machineIndex, periodIndex],
                            //make sure the equal not been changed during the process
                            0,
                            0); // 0 is the FR in model
                    }

                    // Set the w variable
                    Model.SetCoefficient(machineTaskEndRowMatrix[machineIndex, periodIndex],
                        endTimeOfPeriodMatrix[machineIndex, periodIndex],
                        1);

                    // if not the first period then make sure the w in this period always have the w in last period
                    if (periodIndex > 0)
                    {
                        // Subtracting the previous slot's w makes each slot add its time on top of
                        // the one before, so w never decreases along a machine's slots.
                        Model.SetCoefficient(machineTaskEndRowMatrix[machineIndex, periodIndex],
                            endTimeOfPeriodMatrix[machineIndex, periodIndex - 1],
                            -1);
                    }

                    // Set X variable - Section 1
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        // find the right daily production residing in the production rates list - productRates
                        var rateEntry = rates.Where(rate =>
                                rate.OrderId == orders[taskIndex].Id && rate.MachineId == machines[machineIndex].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();
                        // Coefficient −1/rate converts quantity into days on this machine: 100
                        // units at 12.5 per day is 8 days.
                        Model.SetCoefficient(machineTaskEndRowMatrix[machineIndex, periodIndex],
                            xMatrix[taskIndex, machineIndex, periodIndex],
                            -1 / rateEntry);

                        // find the right changeover setup time residing in the changeover setup time list - changeOverSetupTime
                        var changeEntry = setupTimes
                            .Where(setupTime => setupTime.ToOrderId == orders[taskIndex].Id)
                            .Select(setupTime => setupTime.SetupTimeInHours).Average();

                        // Slot 0 has no known predecessor, so a placement there is charged the
                        // average setup into that order, divided by M. For order 2 that is
                        // (10/3)/20 ≈ 0.167.
                        if (periodIndex == 0)
                        {
                            Model.SetCoefficient(machineTaskEndRowMatrix[machineIndex, periodIndex],
                                yMatrix[taskIndex, machineIndex, periodIndex], // make sure first process has a changeover time
                                - changeEntry / M);
                        }

                        // Set X variable - Section 2
                        for (int nextTaskIndex = 0; nextTaskIndex < numberOfTasks; nextTaskIndex++)
                        {
                            if (taskIndex != nextTaskIndex)
                            {
                                // The lookup matches To = current order and From = the other
                                // order, so the charge is the changeover from the order in slot
                                // t−1 to the order in slot t. A missing pair gives 0 through
                                // FirstOrDefault.
                                var changeEntry2 = setupTimes
                                    .Where(setupTime => setupTime.ToOrderId == orders[taskIndex].Id &&
                                                        setupTime.FromOrderId == orders[nextTaskIndex].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();

                                if (periodIndex > 0)
                                {
                                    // Only slots from 1 on use the pair flags. For example, order
                                    // 1 in slot t after order 0 in slot t−1 adds 4/20 = 0.2 to w.
                                    Model.SetCoefficient(machineTaskEndRowMatrix[machineIndex, periodIndex],
                                        zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        -changeEntry2 / M);
                                }
                            }
                        }
                    }
                }
            }


            // Set function 13
            // Due dates constraint
            double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
            // largeNumber is twice the latest delivery day, here 2 × 15 = 30. Each row reads w ≤
            // 30 + Σ (D − 30)·y, so one placed order caps w at its delivery day; order 0 in a slot
            // means w ≤ 8.
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    Model.AddRow("deliveryRow(" + machineIndex + "," + periodIndex + ")",
                        out deliveryRowMatrix[machineIndex, periodIndex]);

                    // f; an empty period is only capped at largeNumber
                    Model.SetBounds(deliveryRowMatrix[machineIndex, periodIndex],
                        -largeNumber,
                        Rational.PositiveInfinity);
                    // w
                    Model.SetCoefficient(deliveryRowMatrix[machineIndex, periodIndex],
                        endTimeOfPeriodMatrix[machineIndex, periodIndex],
                        -1);

                    // Because row 11 allows at most one y per slot, at most one of these terms is
                    // non-zero. The cap is then exactly that order's delivery day rather than a
                    // sum.
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        // Dt
                        Model.SetCoefficient(deliveryRowMatrix[machineIndex, periodIndex],
                            //  f = w-D
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            orders[taskIndex].DeliveryDay - largeNumber);
                    }
                }
            }

            // Set function 14
            // Dates constraint - processed 
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    // Ready-date row. Every order placed in slot t must have a ready day no later
                    // than the end of slot t−1 on that machine.
                    Model.AddRow("readyToProcessRow(" + machineIndex + "," + periodIndex + ")",
                        out readyToProcessRowMatrix[machineIndex, periodIndex]);

                    // Constrain upper bound to 0, previous w > Beginning of the task
                    if (periodIndex > 0)
                    {
                        // For slot t > 0 the row reads Σ R·y − w(t−1) ≤ 0. For example, order 3
                        // (ready day 7) in slot 2 needs w(slot 1) ≥ 7.
                        Model.SetCoefficient(readyToProcessRowMatrix[machineIndex, periodIndex],
                            endTimeOfPeriodMatrix[machineIndex, periodIndex - 1],
                            -1);
                        Model.SetBounds(readyToProcessRowMatrix[machineIndex, periodIndex],
                            Rational.NegativeInfinity,
                            0);
                    }
                    else
                    {
                        // otherwise, must not exceed the start time
                        Model.SetBounds(readyToProcessRowMatrix[machineIndex, periodIndex],
                            Rational.NegativeInfinity,
                            machines[machineIndex].ReadyToStartDay);
                    }

                    // For slot 0 the same sum is compared with the machine ready day. With
                    // machines ready at 0, orders 2 and 3 cannot be placed in slot 0.
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        // its y that relates to w
                        Model.SetCoefficient(readyToProcessRowMatrix[machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            orders[taskIndex].ReadyToStartDay);
                    }
                }
            }

            // Set function 15
            // No repeat
            for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
            {
                for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                {
                    // Starts at slot 1 and bounds y(t) + y(t−1) by 1. The same order cannot occupy
                    // two consecutive slots on one machine, so its work must go to another slot or
                    // machine.
                    for (int periodIndex = 1; periodIndex < numberOfPeriods; periodIndex++)
                    {
                        Model.AddRow(
                            "noRepeatChangeOverRow(" + taskIndex + "," + machineIndex + "," + periodIndex + ")",
                            out noRepeatChangeOverRowMatrix[taskIndex, machineIndex, periodIndex]);

                        Model.SetBounds(noRepeatChangeOverRowMatrix[taskIndex, machineIndex, periodIndex],
                            0,
                            1);
                        Model.SetCoefficient(noRepeatChangeOverRowMatrix[taskIndex, machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex],
                            1);
                        Model.SetCoefficient(noRepeatChangeOverRowMatrix[taskIndex, machineIndex, periodIndex],
                            yMatrix[taskIndex, machineIndex, periodIndex - 1],
                            1);
                    }
                }
            }

            // Set function 16
            // Constraint based on task and product, indicating if the previous(one) was processed but the latter(zero) wasn't, 
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        for (int nextTaskIndex = 0; nextTaskIndex < numberOfTasks; nextTaskIndex++)
                        {
                            if (taskIndex != nextTaskIndex)
                            {
                                // Upper link for the pair flag. For t > 0 the row y(i,t) +
                                // y(j,t−1) − 2r ≥ 0 lets r be 1 only when both placements hold. An
                                // empty current slot forces r to 0, so empty slots add no setup to
                                // w.
                                Model.AddRow("oneZeroIsZeroRow(" + taskIndex + "," + nextTaskIndex + "," + machineIndex + "," + periodIndex + ")",
                                    out oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex]);

                                Model.SetBounds(oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                    0,
                                    Rational.PositiveInfinity);
                                Model.SetCoefficient(oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                    yMatrix[taskIndex, machineIndex, periodIndex],
                                    1);

                                if (periodIndex > 0)
                                {
                                    Model.SetCoefficient(oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        yMatrix[nextTaskIndex, machineIndex, periodIndex - 1],
                                        1);
                                    Model.SetCoefficient(oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex], 
                                        -2);
                                }
                                else
                                {
                                    // In slot 0 there is no previous slot, so the row reduces to r
                                    // ≤ y(i,0).
                                    Model.SetCoefficient(oneZeroIsZeroRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        -1);
                                }
                            }
                        }
                    }
                }
            }

            // Set function 17
            // Constraint on two task p,q and two product i,j, + not 2 of i ==> 1 on p
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        for (int nextTaskIndex = 0; nextTaskIndex < numberOfTasks; nextTaskIndex++)
                        {
                            if (taskIndex != nextTaskIndex)
                            {
                                Model.AddRow(
                                    "twoOneIsOneRow(" + taskIndex + "," + nextTaskIndex + "," + machineIndex + "," +
                                    periodIndex + ")", out twoOneIsOneRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex]);
                                // z minus the two placed y plus the other y in period t and
                                // period t-1 must reach at least -1 (0 in period 0), which pushes
                                // z to 1 when both orders are placed and nothing else is; an
                                // empty period pushes nothing.
                                Model.SetBounds(twoOneIsOneRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                    periodIndex > 0 ? -1 : 0,
                                    Rational.PositiveInfinity);

                                // Lower link for the pair flag. Together with row 16 it makes r
                                // equal 1 when order i follows order j on the machine, which is
                                // how row 12 and the goal pick up the setup from j to i.
                                Model.SetCoefficient(twoOneIsOneRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex], 
                                    zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                    1);
                                for (int thirdTaskIndex = 0; thirdTaskIndex < numberOfTasks; thirdTaskIndex++)
                                {
                                    // Order i's own placement gets −1 and other orders' placements
                                    // get +1, so another order in slot t relaxes the row. Row 11
                                    // already keeps that term at 0 whenever order i is placed.
                                    Model.SetCoefficient(twoOneIsOneRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        yMatrix[thirdTaskIndex, machineIndex, periodIndex],
                                        thirdTaskIndex != taskIndex ? 1 : -1);

                                    if (periodIndex > 0)
                                    {
                                        // The previous slot uses the same pattern around order j.
                                        // In slot 0 the row still forces r to 1 for every other
                                        // order whenever y(i,0) is 1, but slot-0 pair flags carry
                                        // no weight in row 12 or in the goal.
                                        Model.SetCoefficient(twoOneIsOneRowMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                            yMatrix[thirdTaskIndex, machineIndex, periodIndex - 1], thirdTaskIndex != nextTaskIndex ? 1 : -1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // object goal
            Model.AddRow("goalRow", out int goalRow);
            // Registers goalRow as the objective with priority 0 and minimisation set to true. Its
            // coefficients are filled in below, and only y and the pair flags receive any.
            Model.AddGoal(goalRow, 0, true);
            for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
            {
                for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                {
                    for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                    {
                        // Same average setup as in row 12, but in undivided hours. Slot 0
                        // placements cost 3 for orders 0 and 1 and 10/3 for orders 2 and 3.
                        var changeEntry = setupTimes
                            .Where(setupTime => setupTime.ToOrderId == orders[taskIndex].Id)
                            .Select(setupTime => setupTime.SetupTimeInHours).Average();

                        if (periodIndex == 0)
                        {
                            Model.SetCoefficient(goalRow,
                                yMatrix[taskIndex, machineIndex, periodIndex],
                                changeEntry);
                        }

                        for (int nextTaskIndex = 0; nextTaskIndex < numberOfTasks; nextTaskIndex++)
                        {
                            if (taskIndex != nextTaskIndex)
                            {
                                var changeEntry2 = setupTimes
                                    .Where(setupTime => setupTime.ToOrderId == orders[taskIndex].Id &&
                                                        setupTime.FromOrderId == orders[nextTaskIndex].Id)
                                    .Select(setupTime => setupTime.SetupTimeInHours).FirstOrDefault();

                                // From slot 1 on, each active pair flag costs the exact setup from
                                // the previous order to the current one. For example, order 3
                                // after order 2 costs 5.
                                if (periodIndex > 0)
                                {
                                    Model.SetCoefficient(goalRow,
                                        zMatrix[taskIndex, nextTaskIndex, machineIndex, periodIndex],
                                        changeEntry2);
                                }
                            }
                        }
                    }
                }
            }
            

            Console.WriteLine("Start optimal solution searching...");
            // Parameters ask the solver to generate cuts during the mixed-integer search. No other
            // limits are set, so the search runs until the solver stops by itself.
            SimplexSolverParams parms = new SimplexSolverParams();
            parms.MixedIntegerGenerateCuts = true;

            var linearReport = Model.Solve(parms);

            // Values are printed only for a proven optimal mixed-integer result. Any other
            // outcome, including infeasible or interrupted searches, falls through to the message
            // at the end.
            if (linearReport.MipResult == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal solution found!");
                for (int taskIndex = 0; taskIndex < numberOfTasks; taskIndex++)
                {
                    Console.WriteLine("Order(" + taskIndex + ") Ready at " +
                                      orders[taskIndex].ReadyToStartDay + " Delivery at " + orders[taskIndex].DeliveryDay
                                      );
                    for (int machineIndex = 0; machineIndex < numberOfSteps; machineIndex++)
                    {

                        // Same rate lookup as in row 12, repeated for display. A missing pair
                        // would print 0 here.
                        var rateEntry = rates.Where(rate =>
                                rate.OrderId == orders[taskIndex].Id && rate.MachineId == machines[machineIndex].Id)
                            .Select(rate => rate.Rate)
                            .FirstOrDefault();

                        Console.WriteLine("The production rate of machine " + machineIndex + " on order " + taskIndex +
                                          " is " + rateEntry);
                        for (int periodIndex = 0; periodIndex < numberOfPeriods; periodIndex++)
                        {
                            // x is rounded for display only. y is printed as the solver's
                            // Rational, and the slot end time is repeated once for each order
                            // because w belongs to the machine slot, not to the order.
                            Rational xValue =
                                Model.GetValue(xMatrix[taskIndex, machineIndex, periodIndex]);
                            Rational yValue =
                                Model.GetValue(yMatrix[taskIndex, machineIndex, periodIndex]);
                            Rational WValue = Model.GetValue(endTimeOfPeriodMatrix[machineIndex, periodIndex]);
                            string endOfPeriod = "";
                            // w is printed only when its absolute value is below NotZero.
                            // Otherwise the end-time text stays empty.
                            if (Math.Abs(WValue.ToDouble()) < NotZero)
                            {
                                endOfPeriod = WValue.ToDouble() + "";
                            }

                            Console.WriteLine("x(" + taskIndex + "," + machineIndex + "," + periodIndex +
                                              ") = " + Math.Round(xValue.ToDouble()) + "; y(" + taskIndex + "," +
                                              machineIndex + "," + periodIndex + ") = " + yValue + "; Period " +
                                              periodIndex + " end at " + endOfPeriod);
                        }

                    }
                }

                // Waits for Enter after a successful solve before the method returns.
                Console.ReadLine();
            }
            else
            {
                // Printed for any MipResult other than Optimal, and no values are read back in
                // that case.
                Console.WriteLine("Not optimal solution found!");
            }
        }
    }
}
