/*
 * Seeds a database with a small linked set of manufacturing records, and runs three separate
 * linear-programming exercises that print their results to the console. CreateMockData builds
 * customers, a region, calendars, a delivery location, styles, orders, cutting centers with
 * equipment, workshops with production lines and line efficiencies in one context, and writes them
 * with a single SaveChanges. TestLPSolver uses the Solver Foundation modelling API to solve a
 * two-variable cost minimisation. TestMIPSolver uses the low-level simplex solver to solve a
 * five-project 0-1 knapsack. RunMachineOptimization builds a mixed-integer order-to-machine-to-day
 * allocation row by row on the lp_solve plugin, solves it and dumps the x, y and v values. The
 * methods share no state: each creates and owns its own context or solver.
 */
using LostNFoundServer;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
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
        /// Builds the whole object graph in memory before anything is written: 2 customers, 1
        /// region, 2 calendars, 1 delivery location, 3 styles, 4 orders, 3 cutting centers, 4
        /// equipment items, 9 workshops, 27 production lines and 81 efficiency records. Equipment,
        /// workshops and lines are never added to a DbSet directly; they are reached only through
        /// navigation properties of entities that were added.
        /// </summary>
        private static void CreateMockData()
        {
            // The context is disposed when the block ends, and nothing reaches the database until
            // the single SaveChanges call at the end of the block.
            using (ManufacturingContext lnfContext = new ManufacturingContext())
            {
                Customer c = new Customer
                {
                    Name = "Customer1",
                    Address = "100 Sample Road",
                    ContactPerson = "Contact One",
                    Email = "contact.one@customer-one.example",
                    PhoneNumber = "555-0101"
                };
                // Each entity is added to its set as soon as it is built, and its relationships
                // are wired up afterwards, partly after the Add call.
                lnfContext.Customers.Add(c);

                Customer c2 = new Customer
                {
                    Name = "Customer2",
                    Address = "200 Sample Road",
                    ContactPerson = "Contact Two",
                    Email = "contact.two@customer-two.example",
                    PhoneNumber = "555-0102"
                };
                lnfContext.Customers.Add(c2);

                Region r = new Region
                {
                    Name = "Southwest",
                    Description = "Southwest Region"
                };
                lnfContext.Regions.Add(r);

                // Two empty calendars are shared. w1 goes to the delivery location, cutting center
                // 0 and workshops 0-2. w2 goes to centers 1-2 and workshops 3-8.
                WorkCalendar w1 = new WorkCalendar();
                lnfContext.WorkCalendars.Add(w1);

                WorkCalendar w2 = new WorkCalendar();
                lnfContext.WorkCalendars.Add(w2);

                DeliveryLocation dl = new DeliveryLocation
                {
                    Description = "Portland Storage 2",
                    Latitude = 189.23,
                    Longitude = 119.23,
                    Name = "Portland",
                    Region = r,
                    WorkCalendar = w1
                };
                lnfContext.DeliveryLocations.Add(dl);
                // Both customers are linked to the same delivery location, and all four orders
                // below also name it as their final delivery location.
                dl.Customers.Add(c);
                dl.Customers.Add(c2);

                Style s1 = new Style
                {
                    Description = "Style1",
                    Name = "MyStyle1",
                    StandardTime = 45.44
                };
                lnfContext.Styles.Add(s1);

                Style s2 = new Style
                {
                    Description = "Style2",
                    Name = "MyStyle2",
                    StandardTime = 35.44
                };
                lnfContext.Styles.Add(s2);

                Style s3 = new Style
                {
                    Description = "Style3",
                    Name = "MyStyle3",
                    StandardTime = 30.44
                };
                lnfContext.Styles.Add(s3);

                // Delivery dates are taken relative to DateTime.Now, so each run seeds different
                // dates: 60, 70, 60 and 40 days ahead for orders 1 to 4.
                CustomerOrder customerOrder1 = new CustomerOrder
                {
                    Comments = "Customer 1 order 1",
                    Customer = c,
                    RequestDeliveryDate = DateTime.Now.AddDays(60),
                    Quantity = 20,
                    FinalDeliveryLocation = dl,
                    Style = s1
                };
                lnfContext.Orders.Add(customerOrder1);

                CustomerOrder customerOrder2 = new CustomerOrder
                {
                    Comments = "Customer 1 order 2",
                    Customer = c,
                    RequestDeliveryDate = DateTime.Now.AddDays(70),
                    Quantity = 30,
                    FinalDeliveryLocation = dl,
                    Style = s2
                };
                lnfContext.Orders.Add(customerOrder2);

                CustomerOrder customerOrder3 = new CustomerOrder
                {
                    Comments = "Customer 2 order 1",
                    Customer = c2,
                    RequestDeliveryDate = DateTime.Now.AddDays(60),
                    Quantity = 20,
                    FinalDeliveryLocation = dl,
                    Style = s2
                };
                lnfContext.Orders.Add(customerOrder3);

                CustomerOrder customerOrder4 = new CustomerOrder
                {
                    Comments = "Customer 2 order 2",
                    Customer = c2,
                    RequestDeliveryDate = DateTime.Now.AddDays(40),
                    Quantity = 30,
                    FinalDeliveryLocation = dl,
                    Style = s3
                };
                lnfContext.Orders.Add(customerOrder4);

                // Equipment
                Equipment e1 = new Equipment
                {
                    Name = "Cutter1",
                    Description = "Cutter 1",
                    IsAvailable = true
                };
                Equipment q2 = new Equipment
                {
                    Name = "Cutter2",
                    Description = "Cutter 2",
                    IsAvailable = true
                };
                Equipment e3 = new Equipment
                {
                    Name = "Cutter3",
                    Description = "Cutter 3",
                    IsAvailable = true
                };
                Equipment e4 = new Equipment
                {
                    Name = "Cutter4",
                    Description = "Cutter 4",
                    IsAvailable = true
                };


                // Cutting Centers
                List<CuttingCenter> ccList = new List<CuttingCenter>();
                // Creates three centers, Center0 to Center2, all with the same coordinates and
                // region. Only center 0 gets w1, which matches workshops 0-2 (also w1) being
                // attached to it further down.
                for (int i = 0; i < 3; i++)
                {
                    CuttingCenter cc1 = new CuttingCenter
                    {
                        Name = "Center" + i,
                        Description = "Cutting Center " + i,
                        Latitude = 144.345,
                        Longitude = 45.24,
                        Region = r
                    };
                    if (i == 0)
                    {
                        cc1.WorkCalendar = w1;
                    }
                    else
                    {
                        cc1.WorkCalendar = w2;
                    }
                    ccList.Add(cc1);
                    lnfContext.CuttingCenters.Add(cc1);
                }
                // Equipment is spread unevenly: center 0 gets e1, center 1 gets q2 and e3, center
                // 2 gets e4. Both ends of each link are set, the collection and CurrentLocation.
                ccList[0].Equipments.Add(e1);
                e1.CurrentLocation = ccList[0];
                ccList[1].Equipments.Add(q2);
                q2.CurrentLocation = ccList[1];
                ccList[1].Equipments.Add(e3);
                e3.CurrentLocation = ccList[1];
                ccList[2].Equipments.Add(e4);
                e4.CurrentLocation = ccList[2];

                // Assembly 
                List<ProductionLine> listAssemblyLines = new List<ProductionLine>();
                // Creates 9 * 3 = 27 lines, three per workshop, with worker counts rising from 20
                // (i = 0) to 46 (i = 26).
                for (int i = 0; i < 9 * 3; i++)
                {
                    ProductionLine p1 = new ProductionLine
                    {
                        NumberOfWorkers = 20 + i
                    };
                    listAssemblyLines.Add(p1);
                }

                List<Workshop> laWS = new List<Workshop>();
                for (int i = 0; i < 9; i++) // Workshop 0 - 8
                {
                    Workshop w = new Workshop
                    {
                        Name = "Workshop" + i,
                        Description = "Workshop " + i,
                        Latitude = 122.34,
                        Longitude = 23.45,
                        Region = r
                    };
                    w.Lines.Add(listAssemblyLines[i * 3]);
                    w.Lines.Add(listAssemblyLines[i * 3 + 1]);
                    w.Lines.Add(listAssemblyLines[i * 3 + 2]);

                    laWS.Add(w);

                    // Workshops 0-2 use calendar w1 and 3-8 use w2. The index split matches the
                    // center assignment below, so each workshop shares its center's calendar.
                    if (i < 3)
                    {
                        w.WorkCalendar = w1;
                    }
                    else
                    {
                        w.WorkCalendar = w2;
                    }
                }

                // Center i takes workshops 3i to 3i+2; for example, center 1 gets workshops 3, 4
                // and 5. This depends on laWS holding exactly nine workshops in index order.
                for (int i = 0; i < 3; i++)  // CC 0-2
                {
                    ccList[i].Workshops.Add(laWS[i * 3]);
                    ccList[i].Workshops.Add(laWS[i * 3 + 1]);
                    ccList[i].Workshops.Add(laWS[i * 3 + 2]);
                }

                // Cutting detail
                StyleProcessDetail spd1 = new StyleProcessDetail();
                // One cutting detail per style, tied to it only through its Style property.
                spd1.Name = "Style1Cutting";
                spd1.Description = "Style 1 Cutting";
                spd1.Style = s1;

                StyleProcessDetail spd2 = new StyleProcessDetail();
                spd2.Name = "Style2Cutting";
                spd2.Description = "Style 2 Cutting";
                spd2.Style = s2;

                StyleProcessDetail spd3 = new StyleProcessDetail();
                spd3.Name = "Style3Cutting";
                spd3.Description = "Style 3 Cutting";
                spd3.Style = s3;

                // Line Efficiency
                Random rand = new Random();
                // Each of the 27 lines gets three efficiency records, 81 in total. Random is
                // unseeded, so the values change from run to run.
                for (int i = 0; i < 27; i++)
                {
                    // NextDouble returns d in [0, 1), so 0.7 + d * 0.3 lies in [0.7, 1.0). For
                    // example, d = 0.5 gives 0.85.
                    double d = rand.NextDouble();
                    LineEfficiency le = new LineEfficiency
                    {
                        Line = listAssemblyLines[i],
                        Efficiency = 0.7 + d * 0.3
                    };
                    lnfContext.LineEfficiency.Add(le);

                    d = rand.NextDouble();
                    LineEfficiency le1 = new LineEfficiency
                    {
                        Line = listAssemblyLines[i],
                        Efficiency = 0.7 + d * 0.3
                    };
                    lnfContext.LineEfficiency.Add(le1);

                    d = rand.NextDouble();
                    LineEfficiency le2 = new LineEfficiency
                    {
                        Line = listAssemblyLines[i],
                        Efficiency = 0.7 + d * 0.3
                    };
                    lnfContext.LineEfficiency.Add(le2);
                }

                // Writes the whole graph built above in one call.
                lnfContext.SaveChanges();
            }
        }

        /// <summary>
        /// Solves a two-variable blend: choose nonnegative amounts vz and sa within their supply
        /// limits so that three weighted output minimums hold at the lowest 20*sa + 15*vz. Tracing
        /// the constraints by hand, the octane and sulfur rows bind at sa = 2000 and vz = 3500, for
        /// a cost of 92500.
        /// </summary>
        static void TestLPSolver()
        {
            // The context comes from the static accessor; the model is created on it and solved
            // through it.
            SolverContext lpcontext = SolverContext.GetContext();
            Model model = lpcontext.CreateModel();

            var vz = new Decision(Domain.RealNonnegative, "barrels_venezuela");
            var sa = new Decision(Domain.RealNonnegative, "barrels_saudiarabia");

            // Registers both decisions with the model so that the constraints and the goal below
            // can refer to them and the solver can assign them values.
            model.AddDecisions(vz, sa);

            // limit constraints
            model.AddConstraints("limits",
                0 <= vz <= 9000,       // production limit per day
                0 <= sa <= 6000);

            // minimum production constraints
            model.AddConstraints("production",
                0.3 * sa + 0.4 * vz >= 2000,  // octane rating
                0.4 * sa + 0.2 * vz >= 1500,  // sulfur output
                0.2 * sa + 0.3 * vz >= 500);  // carbon byproduct

            // cost goal
            model.AddGoal("cost", GoalKind.Minimize, 20 * sa + 15 * vz);

            // The SimplexDirective makes the context use its simplex solver. Solve must come after
            // the goal and all constraints have been added.
            Solution solution = lpcontext.Solve(new SimplexDirective());
            Report report = solution.GetReport();

            // Prints both decisions and then the full solution report.
            Console.WriteLine("vz: {0}, sa: {1}", vz, sa);
            Console.Write("{0}", report);
        }

        /// <summary>
        /// Solves a 0-1 knapsack on the low-level SimplexSolver. Rows and variables are identified
        /// by integer ids returned through out parameters, and each row's value is the weighted sum
        /// of the variables' coefficients in it. By hand, the best choice within 20 is projects 0,
        /// 2 and 3: cost 6 + 10 + 4 = 20, profit 1.0 + 1.6 + 0.8 = 3.4.
        /// </summary>
        static void TestMIPSolver()
        {
            // 0-1 Knapsack Capital Budgeting Example

            SimplexSolver simplexSolver = new SimplexSolver();

            // These array contains the data associated with the potential projects
            // We have 5 Projects each with projected profits and expenses (both in millions)
            double[] profits = { 1.0, 1.8, 1.6, 0.8, 1.4 };      // profits for projects id = 0 to 4
            double[] projectCosts = { 6.0, 12.0, 10.0, 4.0, 8.0 }; // expended capital for projects id = 0 to 4
            double capacity = 20.0;                                // capacity of knapsack ( $20 Million USD)

            /*
             * This solver does not do 0-1 binary optimization. We will have to constrain our variables by adding
             * boundaries.
             *
             * In this example we create a variable for each project.  This variable should be assigned 1 if
             * the project is accepted, and 0 if it is rejected. This can be done by constraining the Upper
             * and Lower bounds.
             *
             * A decision variable used to model a project must have a Microsoft.SolverFoundation.Common.Rational
             * number value (a fraction) between 0 and 1. We can constrain a variable from being fractional
             * by setting its IsIntegral property to auto using the solver.SetIntegrality property.
             *
             *
             * Variable boundaries, or bounds, specify the range of values that a
             * column (variable) is allowed to assume. If variable A has a lower
             * bound of 1 and an upper bound of Infinity, any possible solution where
             * A is less than one is considered unacceptable and is thrown out.
             */

            int indexOfProfit;
            // The profit row has no bounds; it only collects profit coefficients so it can serve
            // as the goal.
            simplexSolver.AddRow("profit", out indexOfProfit);
            // The last argument false means maximise. Priority 0 makes this the first goal.
            simplexSolver.AddGoal(indexOfProfit, 0, false);

            int indexOfExpenses;
            // The expenditure row sums the costs of the chosen projects.
            simplexSolver.AddRow("expenditure", out indexOfExpenses);
            // The bounds [0, capacity] turn the expenditure row into the budget constraint: total
            // cost must stay at or below 20.
            simplexSolver.SetBounds(indexOfExpenses, 0, capacity);

            // Holds the solver's variable ids, not their values. The loop at the end reads the
            // results back through these ids.
            int[] xIndices = new int[profits.Length];
            /* Create the decision varables */
            for (int i = 0; i < profits.Length; i++)
            {
                /* create decision variables */
                simplexSolver.AddVariable(string.Format("project{0}", i), out xIndices[i]);

                /* set the lower and upper bounds of the variable to 0 and 1, respectively.
                 * Since the variables will not be used together in an expression, an automatic
                 * simplex row will not be created. The SetBounds method will instead change the
                 * variables internal bounds so that no extra row is created. */
                simplexSolver.SetBounds(xIndices[i], 0, 1);

                /* flag the variable as an integer for use in the MIP solver. This is optional. */
                simplexSolver.SetIntegrality(xIndices[i], true);

                /* add the term 'xIndices[i] * profits[i]' to simplex row 'indexOfProfit'. 'xIndices[i]'
                 * is the ID of the decision variable, 'profits[i]' is the coefficient to the variable,
                 * and indexOfProfit is the ID of the row.  */
                simplexSolver.SetCoefficient(indexOfProfit, xIndices[i], profits[i]);

                // Puts each project's cost into the expenditure row, so the row's value is the
                // total cost of the selected projects.
                simplexSolver.SetCoefficient(indexOfExpenses, xIndices[i], projectCosts[i]);
            }

            SimplexSolverParams parameters = new SimplexSolverParams();
            parameters.MixedIntegerGenerateCuts = true; //we expect cuts to contribute significantly to reducing the size of the search tree

            // Solves with branch and bound, because variables are flagged integral.
            simplexSolver.Solve(parameters);

            // Prints the integer-search outcome, for example Optimal.
            Console.WriteLine(simplexSolver.MipResult);

            for (int i = 0; i < profits.Length; i++)
            {
                // The Rational value is compared exactly with 1. Any value other than exactly 1
                // prints as "not selected".
                Console.WriteLine("Project {0} is {1} selected.", i, simplexSolver.GetValue(xIndices[i]) == 1 ? "" : "not ");
            }

            // A row id passed to GetValue returns the row's value, here the total profit of the
            // selection. The explicit cast converts the Rational to double.
            Console.WriteLine("The estimated total profit is: ${0} million.", ((double)simplexSolver.GetValue(indexOfProfit)));
            Console.WriteLine("The total expenditure is: ${0} million.", simplexSolver.GetValue(indexOfExpenses).ToDouble());
        }

        /// <summary>
        /// Builds and solves a mixed-integer plan that spreads four orders over five machines and
        /// five day slots. Each order's total must equal its quantity, and daily load must stay
        /// within capacity. Lots are tied to on/off flags, and z1/z2 count flag switches between
        /// consecutive days. The changeover goal is minimised. Processing rates are random, so
        /// results differ per run.
        /// </summary>
        private static void RunMachineOptimization()
        {
            // Each machine has 1 day of capacity per slot, so the capacity rows below measure load
            // in days.
            int numMachine = 5;
            double dailyCapacity = 1;
            // Rates are drawn uniformly from [mean - range/2, mean + range/2), which is [19, 25).
            // For example, NextDouble = 0.5 gives 22 units per day.
            double meanDailyRate = 22;
            double rangDailyRate = 6;
            List<TOrder> orders = new List<TOrder>();
            List<TMachine> machines = new List<TMachine>();
            List<TProcessRate> rates = new List<TProcessRate>();

            // Each order's window runs from ReadyToProcess to DeliveryDay in slot numbers.
            // Together the four orders need 510 units.
            orders.Add(new TOrder
            {
                Id = 0,
                DeliveryDay = 3,
                ReadyToProcess = 0,
                Quantity = 60
            });
            orders.Add(new TOrder
            {
                Id = 1,
                DeliveryDay = 4,
                ReadyToProcess = 1,
                Quantity = 150
            });
            orders.Add(new TOrder
            {
                Id = 2,
                DeliveryDay = 3,
                ReadyToProcess = 0,
                Quantity = 130
            });
            orders.Add(new TOrder
            {
                Id = 3,
                DeliveryDay = 4,
                ReadyToProcess = 0,
                Quantity = 170
            });
            // Machines get ids 0 to 4, matching their list positions. Machines 0 and 1 get
            // ReadyToProcess 2, the others 0.
            for (int i = 0; i < numMachine; i++)
            {
                machines.Add(new TMachine
                {
                    Id = i,
                    ReadyToProcess = i < 2 ? 2 : 0,
                    DailyCapacity = dailyCapacity
                });
            }
            Random rand = new Random();
            // Creates exactly one rate for every order/machine pair (4 x 5 = 20), so the
            // FirstOrDefault lookup further down finds a match for each pair.
            for (int i = 0; i < orders.Count; i++)
            {
                for (int j = 0; j < machines.Count; j++)
                {
                    double d = meanDailyRate - rangDailyRate / 2 + rangDailyRate * rand.NextDouble();
                    rates.Add(new TProcessRate
                    {
                        DailyRate = d,
                        OrderId = orders[i].Id,
                        MachineId = machines[j].Id
                    });
                }
            }

            #region build model
            // Slots 0 to 3 cover one unit each; the last slot, 4, is treated as open-ended.
            int numTimeUnits = 5;
            int numOrders = orders.Count;
            int numMachines = machines.Count;
            /* decision variables */
            int[,,] x = new int[numOrders, numMachines, numTimeUnits];
            // These arrays hold solver ids, not values. Note that v is indexed [time, machine],
            // while the capacity row arrays are indexed [machine, time].
            int[,,] y = new int[numOrders, numMachines, numTimeUnits];
            int[,,] z1 = new int[numOrders, numMachines, numTimeUnits];
            int[,,] z2 = new int[numOrders, numMachines, numTimeUnits];
            int[] goalAmount = new int[numOrders];
            int goalChangeOver;
            int[,,] rowGELeftShift = new int[numOrders, numMachines, numTimeUnits];
            int[,,] rowGEZeroForY = new int[numOrders, numMachines, numTimeUnits];
            int[,] v = new int[numTimeUnits, numMachines];
            int[,] rowCapVsLoading = new int[numMachines, numTimeUnits];
            int[,] rowUnderCaps = new int[numMachines, numTimeUnits];
            int[,,] changeOver = new int[numOrders, numMachines, numTimeUnits];
            int[,,] z1z2SumLessThanOne = new int[numOrders, numMachines, numTimeUnits];
            // M1 is the minimum lot forced when a flag y is 1. M2 scales the upper link between x
            // and y.
            double M1 = 10,
                M2 = 99999;
            // decision variables x(p,m,t) y(p,m,t) z1(p,m,t) z2(p,m,t)
            // x(p,m,t) = amount order p processed for m at t
            // y(p,m,t) = 1 if p is processed by machine m at t
            // z1(p,m,t) = 0 or 1 if changeover change from previous order
            // z2(p,m,t) = 0 or 1 if changeover change to the next order

            //create model
            LpSolveSolver solver = new LpSolveSolver();

            // For each order, variables and rows are created in order, then slot, then machine
            // order. This is also the order in which the solver assigns ids.
            for (int orderIndex = 0; orderIndex < numOrders; orderIndex++)
            {
                //create amount row
                solver.AddRow("orderAmount(" + orderIndex + ")", out goalAmount[orderIndex]);
                //x(p,*,*) has to be equal to amount
                solver.SetBounds(goalAmount[orderIndex], orders[orderIndex].Quantity, orders[orderIndex].Quantity);
                // The order may only be processed in slots that overlap the window
                // [ReadyToProcess, DeliveryDay].
                int minTime = orders[orderIndex].ReadyToProcess,
                    maxTime = orders[orderIndex].DeliveryDay;

                for (int timeIndex = 0; timeIndex < numTimeUnits; timeIndex++)
                {
                    int startTime = timeIndex;
                    // For the last slot, endTime is pushed far out, so slot 4 counts as lasting
                    // until any window could end.
                    int endTime = 10000000; // just some huge number
                    if (timeIndex < numTimeUnits - 1)
                    {
                        endTime = startTime + 1;
                    }
                    for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
                    {
                        //create x(p,m,t), x(p,m,t) >= 0, y(p,m,t) = {0,1}
                        solver.AddVariable(
                            "x(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out x[orderIndex, machineIndex, timeIndex]);
                        solver.AddVariable(
                            "y(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out y[orderIndex, machineIndex, timeIndex]);
                        solver.AddVariable(
                            "z1(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out z1[orderIndex, machineIndex, timeIndex]);
                        solver.AddVariable(
                            "z2(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out z2[orderIndex, machineIndex, timeIndex]);

                        // A slot is open when its interval [startTime, endTime] overlaps the
                        // order's window. For order 1 (ready 1, delivery 4), slot 0 spans [0, 1]
                        // and touches 1, so it is open. For orders 0 and 2 (delivery 3), slot 4
                        // starts after 3, so it is closed.
                        if (!(endTime < minTime || startTime > maxTime))
                        {
                            // In an open slot, x is a nonnegative continuous amount and y may be 0
                            // or 1.
                            solver.SetBounds(
                                x[orderIndex, machineIndex, timeIndex],
                                0,
                                Rational.PositiveInfinity);
                            solver.SetBounds(
                                y[orderIndex, machineIndex, timeIndex],
                                0,
                                1);
                        }
                        else
                        {
                            // In a closed slot, both x and y are fixed at 0, so nothing of this
                            // order can be placed there.
                            solver.SetBounds(
                                x[orderIndex, machineIndex, timeIndex],
                                0,
                                0);
                            solver.SetBounds(
                                y[orderIndex, machineIndex, timeIndex],
                                0,
                                0);
                        }
                        // y, z1 and z2 become binary through their [0, 1] bounds plus integrality.
                        // x stays continuous.
                        solver.SetIntegrality(
                            y[orderIndex, machineIndex, timeIndex],
                            true);
                        solver.SetBounds(
                            z1[orderIndex, machineIndex, timeIndex],
                            0,
                            1);
                        solver.SetIntegrality(
                            z1[orderIndex, machineIndex, timeIndex],
                            true);
                        solver.SetBounds(
                            z2[orderIndex, machineIndex, timeIndex],
                            0,
                            1);
                        solver.SetIntegrality(
                            z2[orderIndex, machineIndex, timeIndex],
                            true);
                        //sum_{p}x(p,*,*) = amount(p)
                        solver.SetCoefficient(
                            goalAmount[orderIndex],
                            x[orderIndex, machineIndex, timeIndex],
                            1);
                        //M1*y(p,m,t) <= x(p,m,t)
                        solver.AddRow(
                            "greaterThanLS(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out rowGELeftShift[orderIndex, machineIndex, timeIndex]);
                        // Together with the two coefficients below, this row reads x - M1*y >= 0.
                        // If y = 1, the slot must take at least 10 units; for example, x = 5 with
                        // y = 1 is rejected.
                        solver.SetBounds(
                            rowGELeftShift[orderIndex, machineIndex, timeIndex],
                            0,
                            Rational.PositiveInfinity);
                        solver.SetCoefficient(
                            rowGELeftShift[orderIndex, machineIndex, timeIndex],
                            x[orderIndex, machineIndex, timeIndex],
                            1);
                        solver.SetCoefficient(
                            rowGELeftShift[orderIndex, machineIndex, timeIndex],
                            y[orderIndex, machineIndex, timeIndex],
                            -M1);
                        //M1*(1-y(p,m,t)) >= x(p,m,t)
                        solver.AddRow(
                            "greaterOrEQZero(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out rowGEZeroForY[orderIndex, machineIndex, timeIndex]);
                        // The row built here is y - x/M2 >= 0, that is x <= 99999*y. So y = 0
                        // forces x = 0, and y = 1 allows any practical amount.
                        solver.SetBounds(
                            rowGEZeroForY[orderIndex, machineIndex, timeIndex],
                            0,
                            Rational.PositiveInfinity);
                        solver.SetCoefficient(
                            rowGEZeroForY[orderIndex, machineIndex, timeIndex],
                            x[orderIndex, machineIndex, timeIndex],
                            -1.0 / M2);
                        solver.SetCoefficient(
                            rowGEZeroForY[orderIndex, machineIndex, timeIndex],
                            y[orderIndex, machineIndex, timeIndex],
                            1);
                    }
                }
            }
            //minimize the number of changeovers
            solver.AddRow("goalChangeOver", out goalChangeOver);
            // The last argument true means minimise. Priority 0 makes this the first goal. The row
            // collects z1, z2 and y coefficients in the loop further down.
            solver.AddGoal(goalChangeOver, 0, true);
            //the multiple goal, time and changeover-time
            for (int timeIndex = 0; timeIndex < numTimeUnits; timeIndex++)
            {
                // For every machine and slot, adds a slack variable v and two rows that relate the
                // load in days, sum of x/rate, to capacity.
                for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
                {
                    //v(t,m) amount loading on machine
                    solver.AddVariable(
                        "v(" + timeIndex + "," + machineIndex + ")",
                        out v[timeIndex, machineIndex]);
                    // v is the idle capacity, so it must be nonnegative.
                    solver.SetBounds(
                        v[timeIndex, machineIndex],
                        0,
                        Rational.PositiveInfinity);
                    var dailyCapacity1 = machines[machineIndex].DailyCapacity;
                    //v(m,t) <= Cap(m)
                    solver.AddRow(
                        "capVsLoading(" + machineIndex + "," + timeIndex + ")",
                        out rowCapVsLoading[machineIndex, timeIndex]);
                    // The load row, sum of x/rate, is bounded to [0, capacity], so a machine never
                    // works more than 1 day per slot.
                    solver.SetBounds(
                        rowCapVsLoading[machineIndex, timeIndex],
                        0,
                        dailyCapacity1);
                    solver.AddRow(
                        "underCaps(" + machineIndex + "," + timeIndex + ")",
                        out rowUnderCaps[machineIndex, timeIndex]);
                    // The second row is fixed at exactly capacity and includes v with coefficient
                    // 1, so v + load = 1. For example, a load of 0.4 days forces v = 0.6.
                    solver.SetBounds(
                        rowUnderCaps[machineIndex, timeIndex],
                        dailyCapacity1,
                        dailyCapacity1);
                    solver.SetCoefficient(
                        rowUnderCaps[machineIndex, timeIndex],
                        v[timeIndex, machineIndex],
                        1);
                    for (int orderIndex = 0; orderIndex < numOrders; orderIndex++)
                    {
                        // Looks up the rate for this pair. 1/rate is the days needed per unit; at
                        // 20 units per day each unit uses 0.05 of a day, so 20 units fill the
                        // slot.
                        double procRate = rates.FirstOrDefault(r =>
                            r.MachineId == machines[machineIndex].Id &&
                            r.OrderId == orders[orderIndex].Id).DailyRate;
                        //v(m,t) = sum_p(x(p,m,t) * days)
                        solver.SetCoefficient(
                            rowCapVsLoading[machineIndex, timeIndex],
                            x[orderIndex, machineIndex, timeIndex],
                            1 / procRate);
                        //underOnCaps
                        solver.SetCoefficient(
                            rowUnderCaps[machineIndex, timeIndex],
                            x[orderIndex, machineIndex, timeIndex],
                            1 / procRate);
                    }
                }
            }
            for (int orderIndex = 0; orderIndex < numOrders; orderIndex++)
            {
                for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
                {
                    // Starts at slot 1, because each row compares a slot with the one before it.
                    for (int timeIndex = 1; timeIndex < numTimeUnits; timeIndex++)
                    {
                        //change over
                        solver.AddRow(
                            "changeOver(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out changeOver[orderIndex, machineIndex, timeIndex]);
                        // With the four coefficients below, this row enforces z1 - z2 = y(t) -
                        // y(t-1). Switching on (0 to 1) forces z1 = 1; switching off (1 to 0)
                        // forces z2 = 1; no change gives z1 = z2.
                        solver.SetBounds(
                            changeOver[orderIndex, machineIndex, timeIndex],
                            0,
                            0);
                        solver.SetCoefficient(
                            changeOver[orderIndex, machineIndex, timeIndex],
                            z1[orderIndex, machineIndex, timeIndex],
                            1);
                        solver.SetCoefficient(
                            changeOver[orderIndex, machineIndex, timeIndex],
                            z2[orderIndex, machineIndex, timeIndex],
                            -1);
                        solver.SetCoefficient(
                            changeOver[orderIndex, machineIndex, timeIndex],
                            y[orderIndex, machineIndex, timeIndex],
                            -1);
                        solver.SetCoefficient(
                            changeOver[orderIndex, machineIndex, timeIndex],
                            y[orderIndex, machineIndex, timeIndex - 1],
                            1);
                        solver.AddRow(
                            "z1z2SumLessThanOne(" + orderIndex + "," + machineIndex + "," + timeIndex + ")",
                            out z1z2SumLessThanOne[orderIndex, machineIndex, timeIndex]);
                        // The bound z1 + z2 <= 1 stops both from being 1 together. So when y does
                        // not change, z1 = z2 leaves both at 0.
                        solver.SetBounds(
                            z1z2SumLessThanOne[orderIndex, machineIndex, timeIndex],
                            0,
                            1);
                        solver.SetCoefficient(
                            z1z2SumLessThanOne[orderIndex, machineIndex, timeIndex],
                            z1[orderIndex, machineIndex, timeIndex],
                            1);
                        solver.SetCoefficient(
                            z1z2SumLessThanOne[orderIndex, machineIndex, timeIndex],
                            z2[orderIndex, machineIndex, timeIndex],
                            1);
                        // The goal sums z1, z2 and y for slots 1 to 4 only. Switches and active
                        // slots are therefore penalised, while y at slot 0 costs nothing.
                        solver.SetCoefficient(
                            goalChangeOver,
                            z1[orderIndex, machineIndex, timeIndex],
                            1);
                        solver.SetCoefficient(
                            goalChangeOver,
                            z2[orderIndex, machineIndex, timeIndex],
                            1);
                        solver.SetCoefficient(
                            goalChangeOver,
                            y[orderIndex, machineIndex, timeIndex],
                            1);
                    }
                }
            }
            #endregion
            Console.WriteLine("Start Calculation");
            // Branch and bound is run with cut generation enabled.
            SimplexSolverParams parameters = new SimplexSolverParams();
            parameters.MixedIntegerGenerateCuts = true; //we expect cuts to contribute significantly to reducing the size of the search tree

            solver.Solve(parameters);
            // MipResult describes the integer search. Any value other than Optimal is printed by
            // name, and the values below are still read and printed.
            LinearResult lr = solver.MipResult;
            if (lr == LinearResult.Optimal)
            {
                Console.WriteLine("Optimal Solution");
            }
            else
            {
                Console.WriteLine(lr.ToString());
            }
            // Prints each x rounded to a whole unit, plus the unrounded total per order. When a
            // solution was found, the total should equal the order's quantity.
            for (int orderIndex = 0; orderIndex < numOrders; orderIndex++)
            {
                double total = 0;
                for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
                {
                    for (int timeIndex = 0; timeIndex < numTimeUnits; timeIndex++)
                    {
                        Rational r = solver.GetValue(x[orderIndex, machineIndex, timeIndex]);
                        total += r.ToDouble();
                        Console.WriteLine("x(" + orderIndex + "," + machineIndex + "," + timeIndex + ") = " + Math.Round((r.ToDouble())));
                    }
                }
                Console.WriteLine("Order " + orderIndex + " total = " + total);
            }
            for (int orderIndex = 0; orderIndex < numOrders; orderIndex++)
            {
                for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
                {
                    for (int timeIndex = 0; timeIndex < numTimeUnits; timeIndex++)
                    {
                        // Prints each y flag rounded, which shows the slots where each order runs
                        // on each machine.
                        Rational r = solver.GetValue(y[orderIndex, machineIndex, timeIndex]);
                        Console.WriteLine("y(" + orderIndex + "," + machineIndex + "," + timeIndex + ") = " + Math.Round((r.ToDouble())));
                    }
                }
            }
            for (int machineIndex = 0; machineIndex < numMachines; machineIndex++)
            {
                for (int timeIndex = 0; timeIndex < numTimeUnits; timeIndex++)
                {
                    // v is read as [time, machine], which is how it was declared and filled.
                    Rational r = solver.GetValue(v[timeIndex, machineIndex]);
                    Console.WriteLine("v(" + timeIndex + "," + machineIndex + ") = " + r.ToDouble());
                }
            }
            // Waits for a key so the console output stays visible.
            Console.ReadKey();
        }
    }
}
