/*
 * Builds and solves a mixed-integer scheduling model with an lp_solve-backed solver, splitting
 * five orders across five machines that each have four periods in sequence, then prints the plan.
 * Hard-coded orders, machine ready days and per-pair daily rates feed nested loops that create
 * three kinds of variables: x (quantity), y (0/1, the order holds the period) and w (when the
 * period ends). Rows then tie these variables together. The solver hands back each variable and
 * row as an integer id through an out parameter, and the code keeps these ids in arrays indexed by
 * list position, so every variable must exist before a row sets a coefficient on it. The goal
 * minimizes how many y are set, and values are printed only when the integer result is optimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LostNFoundServer;
using Microsoft.SolverFoundation.Solvers;
using SolverFoundation.Plugin.LpSolve;

namespace ralvoZa
{
    partial class Program
    {

		/// <summary>
		/// Solves a single fixed instance; nothing is returned, and the console report is the only
		/// output.
		/// </summary>
		private static void RunMachineOptimization4()
        {
			var orders = new List<EOrder>();
			var machines = new List<EMachine>();

			// Rates are matched later by OrderId and MachineId rather than by list position; each
			// of the 25 machine–order pairs appears once.
			var rates = new List<DailyProductionRate>();

			orders.Add(new EOrder{Id = 0, ReadyToStartDay = 0, DeliveryDay = 4, Quantity = 100});
			orders.Add(new EOrder{Id = 1, ReadyToStartDay = 0.5, DeliveryDay = 3, Quantity = 40});
			orders.Add(new EOrder{Id = 2, ReadyToStartDay = 1.5, DeliveryDay = 7.5, Quantity = 200});
			orders.Add(new EOrder{Id = 3, ReadyToStartDay = 3, DeliveryDay = 8, Quantity = 150});
			orders.Add(new EOrder{Id = 4, ReadyToStartDay = 1, DeliveryDay = 6, Quantity = 90});

			machines.Add(new EMachine{Id = 0, ReadyToStartDay = 2});
			machines.Add(new EMachine{Id = 1, ReadyToStartDay = 2.5});
			machines.Add(new EMachine{Id = 2, ReadyToStartDay = 0.5});
			machines.Add(new EMachine{Id = 3, ReadyToStartDay = 3});
			machines.Add(new EMachine{Id = 4, ReadyToStartDay = 1.2});

			rates.Add(new DailyProductionRate{MachineId = 0, OrderId = 0, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 0, OrderId = 1, Rate = 25});
			rates.Add(new DailyProductionRate{MachineId = 0, OrderId = 2, Rate = 18});
			rates.Add(new DailyProductionRate{MachineId = 0, OrderId = 3, Rate = 19});
			rates.Add(new DailyProductionRate{MachineId = 0, OrderId = 4, Rate = 23});

			rates.Add(new DailyProductionRate{MachineId = 1, OrderId = 0, Rate = 24});
			rates.Add(new DailyProductionRate{MachineId = 1, OrderId = 1, Rate = 19});
			rates.Add(new DailyProductionRate{MachineId = 1, OrderId = 2, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 1, OrderId = 3, Rate = 21});
			rates.Add(new DailyProductionRate{MachineId = 1, OrderId = 4, Rate = 23});

			rates.Add(new DailyProductionRate{MachineId = 2, OrderId = 0, Rate = 18});
			rates.Add(new DailyProductionRate{MachineId = 2, OrderId = 1, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 2, OrderId = 2, Rate = 26});
			rates.Add(new DailyProductionRate{MachineId = 2, OrderId = 3, Rate = 22});
			rates.Add(new DailyProductionRate{MachineId = 2, OrderId = 4, Rate = 20});

			rates.Add(new DailyProductionRate{MachineId = 3, OrderId = 0, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 3, OrderId = 1, Rate = 18});
			rates.Add(new DailyProductionRate{MachineId = 3, OrderId = 2, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 3, OrderId = 3, Rate = 23});
			rates.Add(new DailyProductionRate{MachineId = 3, OrderId = 4, Rate = 24});

			rates.Add(new DailyProductionRate{MachineId = 4, OrderId = 0, Rate = 24});
			rates.Add(new DailyProductionRate{MachineId = 4, OrderId = 1, Rate = 20});
			rates.Add(new DailyProductionRate{MachineId = 4, OrderId = 2, Rate = 22});
			rates.Add(new DailyProductionRate{MachineId = 4, OrderId = 3, Rate = 22});
			rates.Add(new DailyProductionRate{MachineId = 4, OrderId = 4, Rate = 20});

			
        	var solver = new LpSolveSolver();

        	var noOfOrders = orders.Count;
        	var noOfMachines = machines.Count;
        	// Each machine gets four ordered periods, and period k starts where period k-1 ends,
        	// so a machine can hold at most four order slots in sequence.
        	var noOfPeriods = 4;

        	// big caps x when y is 1 in the binding rows, and it also marks w values too large to
        	// print.
        	var big = 1000000.0;
        	var minLotSize = 10.0;

        	// These arrays keep the integer ids the solver returns through out parameters; rows
        	// set coefficients by these ids.
        	var xVar = new int[noOfOrders, noOfMachines, noOfPeriods];
        	var yVar = new int[noOfOrders, noOfMachines, noOfPeriods];
        	var wVar = new int[noOfMachines, noOfPeriods];
        	var taskWorkRow = new int[noOfOrders];
        	var lotSizeRow = new int[noOfOrders, noOfMachines, noOfPeriods];
        	var xyBindingRow = new int[noOfOrders, noOfMachines, noOfPeriods];
        	var noOverlapRow = new int[noOfMachines, noOfPeriods];
        	var machineTaskEndRow = new int[noOfMachines, noOfPeriods];
        	var deliveryRow = new int[noOfMachines, noOfPeriods];
			var readyToProcessRow = new int [noOfMachines, noOfPeriods];

        	for (var i = 0; i < noOfOrders; i++)
        	{
        		for (var j = 0; j < noOfMachines; j++)
        		{
        			for (var k = 0; k < noOfPeriods; k++)
        			{
        				// x(i,j,k) is the quantity of order i made on machine j in period k; it is
        				// continuous and non-negative.
        				solver.AddVariable("x(" + i + "," + j + "," + k + ")", out xVar[i, j, k]);
        				solver.SetBounds(xVar[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
        			}
        		}
        	}

        	for (var i = 0; i < noOfOrders; i++)
        	{
        		for (var j = 0; j < noOfMachines; j++)
        		{
        			for (var k = 0; k < noOfPeriods; k++)
        			{
        				// y(i,j,k) is a 0/1 flag that says order i occupies that machine period.
        				solver.AddVariable("y(" + i + "," + j + "," + k + ")", out yVar[i, j, k]);
        				solver.SetBounds(yVar[i, j, k], 0, 1);
        				solver.SetIntegrality(yVar[i, j, k], true);
        			}
        		}
        	}

        	for (var j = 0; j < noOfMachines; j++)
        	{
        		for (var k = 0; k < noOfPeriods; k++)
        		{
        			solver.AddVariable("w(" + j + "," + k + ")", out wVar[j, k]);
        			// w(j,k) is when period k ends on machine j; its lower bound is the machine's
        			// ready day.
        			solver.SetBounds(wVar[j, k], machines[j].ReadyToStartDay, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
				}
        	}
        		

        	for (var i = 0; i < noOfOrders; i++)
        	{
		        solver.AddRow("taskWorkRow(" + i + ")", out taskWorkRow[i]);
		        // Equal lower and upper bounds make this row an equality. All x for order i must
		        // sum to its quantity exactly, for example 100 units for order 0 spread over any
		        // machines and periods.
		        solver.SetBounds(taskWorkRow[i], orders[i].Quantity, orders[i].Quantity);
		        for (var j = 0; j < noOfMachines; j++)
		        {
			        for (var k = 0; k < noOfPeriods; k++)
			        {
				        solver.SetCoefficient(taskWorkRow[i], xVar[i, j, k], 1);
			        }
				    
		        }
			}
        		

			// Lot size binding constraint
			for (var i = 0; i < noOfOrders; i++)
			{
				for (var j = 0; j < noOfMachines; j++)
				{
					for (var k = 0; k < noOfPeriods; k++)
					{
						solver.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out lotSizeRow[i, j, k]);
						solver.SetBounds(lotSizeRow[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
        		
						solver.SetCoefficient(lotSizeRow[i, j, k], xVar[i, j, k], 1);
						// The row reads x - 10y >= 0. A held period must make at least 10 units,
						// and with y = 0 the row only repeats x >= 0.
						solver.SetCoefficient(lotSizeRow[i, j, k], yVar[i, j, k], -minLotSize);
					}
				}
			}
			
			// X and Y variable binding
			for (var i = 0; i < noOfOrders; i++)
			{
				for (var j = 0; j < noOfMachines; j++)
				{
					for (var k = 0; k < noOfPeriods; k++)
					{
						solver.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out xyBindingRow[i, j, k]);
						solver.SetBounds(xyBindingRow[i, j, k], 0, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);
						// The row reads y - x/1000000 >= 0. With y = 0, x is forced to 0; with y =
						// 1, x may go up to 1,000,000 units.
						solver.SetCoefficient(xyBindingRow[i, j, k], xVar[i, j, k], -1 / big);
						solver.SetCoefficient(xyBindingRow[i, j, k], yVar[i, j, k], 1);
					}
				}
			}
        		

			// Only one order at the time on each machine
			for (var j = 0; j < noOfMachines; j++)
			{
				for (var k = 0; k < noOfPeriods; k++)
				{
					solver.AddRow("noOverlapRow(" + j + "," + k + ")", out noOverlapRow[j, k]);
					// At most one y per machine period may be 1; a sum of zero leaves the period
					// idle.
					solver.SetBounds(noOverlapRow[j, k], 0, 1);

					for (var i = 0; i < noOfOrders; i++)
					{
						solver.SetCoefficient(noOverlapRow[j, k], yVar[i, j, k], 1);
					}
				}
			}
        		

			// Complete after starting plus processing time.
			for (var j = 0; j < noOfMachines; j++)
			{
				for (var k = 0; k < noOfPeriods; k++)
				{
					solver.AddRow("machineTaskEndRow(" + j + "," + k + ")", out machineTaskEndRow[j, k]);
					// In period 0 the row is w - sum(x/rate) = the machine's ready day. Later
					// periods chain w(j,k) = w(j,k-1) + sum(x/rate), so each period ends after the
					// previous one plus the processing it holds.
					if (k == 0)
						solver.SetBounds(machineTaskEndRow[j, k], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
					else
						solver.SetBounds(machineTaskEndRow[j, k], 0, 0);
					solver.SetCoefficient(machineTaskEndRow[j, k], wVar[j, k], 1);
					if (k > 0)
						solver.SetCoefficient(machineTaskEndRow[j, k], wVar[j, k - 1], -1);
					for (var i = 0; i < noOfOrders; i++)
					{
						var rate = rates.Where(rate1 => rate1.OrderId == orders[i].Id && rate1.MachineId == machines[j].Id).Select(rate1 => rate1.Rate).FirstOrDefault();
						// The coefficient is minus one over the pair's daily rate, so the
						// processing term is quantity divided by rate.
						solver.SetCoefficient(machineTaskEndRow[j, k], xVar[i, j, k], -1 / rate);
					}

				}
			}
        		
				
			// Finish time must before orders delivery time
			var largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
			// With the latest delivery day at 8, largeNumber is 16.
			for (var j = 0; j < noOfMachines; j++)
			{
				for (var k = 0; k < noOfPeriods; k++)
				{
					solver.AddRow("deliveryRow(" + j + "," + k + ")", out deliveryRow[j, k]);
					solver.SetBounds(deliveryRow[j, k], -largeNumber, Microsoft.SolverFoundation.Common.Rational.PositiveInfinity);

					// This row reads sum((DeliveryDay - largeNumber) * y) - w >= -largeNumber.
					// When one order holds the period, the period must end by that order's
					// delivery day. If no order holds it, w <= largeNumber must hold, twice the
					// latest delivery day, so a machine period may stay empty.
					solver.SetCoefficient(deliveryRow[j, k], wVar[j, k], -1);
					for (var i = 0; i < noOfOrders; i++)
					{
						// For example, if order 1 (delivery 3) holds the period, the row becomes
						// -13 - w >= -16, so w <= 3.
						solver.SetCoefficient(deliveryRow[j, k], yVar[i, j, k], orders[i].DeliveryDay - largeNumber);
					}

				}
			}
        	
			// Work may not start before order may be worked on.
			for (var j = 0; j < noOfMachines; j++)
			{
				for (var k = 0; k < noOfPeriods; k++)
				{
					// For k > 0 the row reads sum(ready day * y) - w(j,k-1) <= 0, so the held
					// order must be ready when the previous period ends. In period 0 it must
					// instead be ready by the machine's ready day. For example, order 3 (ready at
					// 3) cannot take period 0 on machine 2, which is ready at 0.5.
					solver.AddRow("readyToProcessRow(" + j + "," + k + ")", out readyToProcessRow[j, k]);
					if (k > 0)
					{
						solver.SetCoefficient(readyToProcessRow[j, k], wVar[j, k - 1], -1);
						solver.SetBounds(readyToProcessRow[j, k], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, 0);
					}
					else
						solver.SetBounds(readyToProcessRow[j, k], Microsoft.SolverFoundation.Common.Rational.NegativeInfinity, machines[j].ReadyToStartDay);

					for (var i = 0; i < noOfOrders; i++)
					{
						solver.SetCoefficient(readyToProcessRow[j, k], yVar[i, j, k], orders[i].ReadyToStartDay);
					}
				}
			}
        		
			var goalRow = 0;
			// The goal row's value is the sum of all y, and AddGoal with true minimizes it. This
			// favours plans that use as few order–machine–period slots as possible.
			solver.AddRow("goalRow", out goalRow);
			solver.AddGoal(goalRow, 0, true);

			for (var i = 0; i < noOfOrders; i++)
				for (var j = 0; j < noOfMachines; j++)
					for (var k = 0; k < noOfPeriods; k++)
						solver.SetCoefficient(goalRow, yVar[i, j, k], 1);

			        	
		

			Console.WriteLine("Start optimal solution searching...");
        
			var parm = new SimplexSolverParams();
			// Asks the mixed-integer search to generate cutting planes.
			parm.MixedIntegerGenerateCuts = true;
			var solveResult = solver.Solve(parm);
        	// Only the integer result is checked; any other status prints one line and no values.
        	if (solveResult.MipResult == Microsoft.SolverFoundation.Services.LinearResult.Optimal)
        	{
        		Console.WriteLine("Optimal solution found!");

        		for (var i = 0; i < noOfOrders; i++)
        		{
        			Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
        			for (var j = 0; j < noOfMachines; j++)
        			{
        				var rate = rates.Where(rate1 => rate1.OrderId == orders[i].Id && rate1.MachineId == machines[j].Id).Select(rate1 => rate1.Rate).FirstOrDefault();
						Console.WriteLine("The production rate of machine " + j +" on order "+i+" is " + rate);

						for (var k = 0; k < noOfPeriods; k++)
						{
							var valuex = solver.GetValue(xVar[i, j, k]);
							var valuey = solver.GetValue(yVar[i, j, k]);
							var valueOne = solver.GetValue(wVar[j, k]);
							var toPrint = "";
							// w values of big or more are left blank in the report.
							if (Math.Abs(valueOne.ToDouble()) <big)
							{
							  toPrint = "" + valueOne.ToDouble();
							}

        					// x is rounded for display, while y is printed as the solver's exact
        					// Rational text.
        					Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(valuex.ToDouble()) + "; y(" + i + "," + j + "," + k + ") = " + valuey.ToString() + "; Period " + k + " end at " +toPrint);
        				}
        			}
        		}
        	}
        	else
        	{
        		Console.WriteLine("Not optimal solution found!");
        	}

        }

	}
}
