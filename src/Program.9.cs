/*
 * Builds and solves two small mixed-integer scheduling models with the lp_solve plugin for Solver
 * Foundation. Each model splits order quantities across machine time slots and prints the
 * resulting schedule to the console. Both methods follow the same path: build in-memory orders,
 * machines and per-pair daily rates; add x (quantity), binary y (slot use) and w (slot end time)
 * variables to one LpSolveSolver; link them with rows; set a minimized goal row; solve with cut
 * generation; and read values back through the integer indices stored at creation. The first
 * method draws random rates, limits slots to each order's time window and minimizes changeovers,
 * while the second uses fixed rates and minimizes used slots.
 */
using LostNFoundServer;
using Microsoft.SolverFoundation.Common;
using Microsoft.SolverFoundation.Services;
using Microsoft.SolverFoundation.Solvers;
using SolverFoundation.Plugin.LpSolve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ralvoZa
{
  partial class Program
  {
    /// <summary>
    /// Schedules three orders on three machines over five slots with random rates, minimizing how
    /// often an order switches on or off a machine. It then prints quantities, assignments and slot
    /// end times and waits for a key.
    /// </summary>
    static void RunMachineOptimization2()
    {
      double mu = 22;
      double sigma = 6;

      List<TOrder> orders = new List<TOrder>();
      List<TMachine> machines = new List<TMachine>();
      List<TProcessRate> rates = new List<TProcessRate>();
      orders.Add(new TOrder { Id = 0, DeliveryDay = 3, ReadyToProcess = 0, Quantity = 60 });
      orders.Add(new TOrder { Id = 1, DeliveryDay = 6, ReadyToProcess = 1, Quantity = 150 });
      orders.Add(new TOrder { Id = 2, DeliveryDay = 9, ReadyToProcess = 2, Quantity = 280 });
      machines.Add(new TMachine { Id = 0, ReadyToProcess = 1 });
      machines.Add(new TMachine { Id = 1, ReadyToProcess = 1 });
      machines.Add(new TMachine { Id = 2, ReadyToProcess = 1 });
      Random random = new Random();
      for (int o = 0; o < orders.Count; o++)
      {
        for (int m = 0; m < machines.Count; m++)
        {
          // Draws each order-machine rate uniformly from mu - sigma/2 to mu + sigma/2, so with 22
          // and 6 every rate falls in [19, 25). New rates are drawn on every run.
          double machineRate = mu - sigma / 2 + sigma * random.NextDouble();
          rates.Add(new TProcessRate { DailyRate = machineRate, OrderId = orders[o].Id, MachineId = machines[m].Id });
        }
      }

      // T counts slots per machine, and slot index j is treated as the interval j to j+1 in the
      // window test below. M3 is the minimum lot size for a used slot, and M1 is the big-M cap on
      // a slot's quantity.
      int T = 5;
      int N = orders.Count;
      int M = machines.Count;
      double M3 = 10;
      double M1 = 99999;
      // Here largeNumber is 2 * 9 = 18, the slack that lets an unused slot escape the
      // delivery-time row.
      int largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;

      // These arrays hold solver variable and row indices, filled through the out parameters, not
      // solution values. Values are fetched later with GetValue using the same indices.
      int[,,] x = new int[N, M, T];
      int[,,] y = new int[N, M, T];
      int[,] w = new int[M, T];
      int[] rowOrderAmount = new int[N];
      int[,] rowMachineReadyTime = new int[M, T];
      int[,] rowDeliveryTime = new int[M, T];
      int[,] rowStartTime = new int[M, T];
      int[,,] rowGreaterThanLS = new int[N, M, T];
      int[,,] rowGreaterOrEQZero = new int[N, M, T];
      int[,] rowNoOverlapRow = new int[M, T];
      int[,,] rowChangeOver = new int[N, M, T];
      int[,,] z1 = new int[N, M, T];
      int[,,] z2 = new int[N, M, T];
      int[,,] rowZ1Z2SumLessThanOne = new int[N, M, T];
      int[,,] rowY1Y2SumLessThanOne = new int[N, M, T];

      LpSolveSolver solver = new LpSolveSolver();
      for (int i = 0; i < N; i++)
      {
        // Equality row: the sum of x over every machine and slot must equal the order's quantity
        // exactly, e.g. 60 for order 0.
        solver.AddRow("orderAmount(" + i + ")", out rowOrderAmount[i]);
        solver.SetBounds(rowOrderAmount[i], orders[i].Quantity, orders[i].Quantity);
        double orderStartTime = orders[i].ReadyToProcess;
        double orderDeliveryTime = orders[i].DeliveryDay;
        for (int j = 0; j < T; j++)
        {
          int periodStart = j;
          // The last slot gets an effectively unbounded end so it overlaps any ready date still
          // ahead.
          int periodEnd = 10000000;
          if (j < T - 1)
          {
            periodEnd = periodStart + 1;
          }
          for (int k = 0; k < machines.Count; k++)
          {
            solver.AddVariable("x(" + i + "," + k + "," + j + ")", out x[i, k, j]);
            solver.AddVariable("y(" + i + "," + k + "," + j + ")", out y[i, k, j]);
            solver.AddVariable("z1(" + i + "," + k + "," + j + ")", out z1[i, k, j]);
            solver.AddVariable("z2(" + i + "," + k + "," + j + ")", out z2[i, k, j]);
            // An order may use a period only if the period overlaps the order's window
            // [ReadyToProcess, DeliveryDay]. Outside the window, and in period 0, which ends at the
            // machine's ready time, x and y are fixed to zero, which also removes them from the
            // changeover rows.
            if (j > 0 && (periodEnd >= orderStartTime) && (periodStart <= orderDeliveryTime))
            {
              solver.SetBounds(x[i, k, j], 0, Rational.PositiveInfinity);
              solver.SetBounds(y[i, k, j], 0, 1);
            }
            else
            {
              solver.SetBounds(x[i, k, j], 0, 0);
              solver.SetBounds(y[i, k, j], 0, 0);
            }
            // Integrality is set even on slots fixed to zero, so y, z1 and z2 are all binary
            // variables.
            solver.SetIntegrality(y[i, k, j], true);
            solver.SetBounds(z1[i, k, j], 0, 1);
            solver.SetIntegrality(z1[i, k, j], true);
            solver.SetBounds(z2[i, k, j], 0, 1);
            solver.SetIntegrality(z2[i, k, j], true);

            solver.SetCoefficient(rowOrderAmount[i], x[i, k, j], 1);

            // Encodes x - 10*y >= 0, so a slot marked as used must carry at least 10 units.
            solver.AddRow("greaterThanLS(" + i + "," + k + "," + j + ")", out rowGreaterThanLS[i, k, j]);
            solver.SetBounds(rowGreaterThanLS[i, k, j], 0, Rational.PositiveInfinity);
            solver.SetCoefficient(rowGreaterThanLS[i, k, j], x[i, k, j], 1);
            solver.SetCoefficient(rowGreaterThanLS[i, k, j], y[i, k, j], -M3);

            // Encodes y - x/99999 >= 0, so any positive quantity forces y to 1. M1 is a double, so
            // -1 / M1 is a floating-point division and not integer zero.
            solver.AddRow("greaterOrEQZero(" + i + "," + k + "," + j + ")", out rowGreaterOrEQZero[i, k, j]);
            solver.SetBounds(rowGreaterOrEQZero[i, k, j], 0, Rational.PositiveInfinity);
            solver.SetCoefficient(rowGreaterOrEQZero[i, k, j], x[i, k, j], -1 / M1);
            solver.SetCoefficient(rowGreaterOrEQZero[i, k, j], y[i, k, j], 1);
          }
        }
      }

      // The goal row is minimized at priority 0. Its coefficients are added later, one for each z1
      // and z2 variable.
      solver.AddRow("goalChangeOver", out int goalChangeOverRow);
      solver.AddGoal(goalChangeOverRow, 0, true);

      for (int j = 0; j < T; j++)
      {
        for (int k = 0; k < M; k++)
        {
          solver.AddVariable("re(" + k + "," + j + ")", out w[k, j]);
          // Slot 0's end time is fixed to the machine's ready time, so it only anchors the chain
          // of end times. No order can use slot 0, because x and y are fixed to zero there.
          if (j == 0)
          {
            solver.SetBounds(w[k, j], machines[k].ReadyToProcess, machines[k].ReadyToProcess);
          }
          else
          {
            solver.SetBounds(w[k, j], 0, Rational.PositiveInfinity);
          }

          //machineReadyTime
          if (j > 0)
          {
            // Equality row giving w(j) = w(j-1) + sum of x/rate, so each slot ends after its
            // processing days. For example, 60 units at 20 per day pushes the end 3 days later.
            solver.AddRow("machineReadyRow(" + k + "," + j + ")", out rowMachineReadyTime[k, j]);
            solver.SetBounds(rowMachineReadyTime[k, j], 0, 0);
            solver.SetCoefficient(rowMachineReadyTime[k, j], w[k, j - 1], 1);
            solver.SetCoefficient(rowMachineReadyTime[k, j], w[k, j], -1);
            for (int i = 0; i < N; i++)
            {
              // Every order-machine pair received a rate above, so the lookup finds one. Its
              // reciprocal converts units into days.
              double r = rates.Where(rate => rate.MachineId == machines[k].Id && rate.OrderId == orders[i].Id).FirstOrDefault().DailyRate;
              solver.SetCoefficient(rowMachineReadyTime[k, j], x[i, k, j], 1 / r);
            }
          }

          //deliveryTime
          solver.AddRow("deliveryTimeRow(" + k + "," + j + ")", out rowDeliveryTime[k, j]);
          solver.SetBounds(rowDeliveryTime[k, j], -largeNumber, Rational.PositiveInfinity);
          for (int i = 0; i < N; i++)
          {
            // End-of-period time must not exceed the delivery day of the order assigned there: sum
            // y*(DeliveryDay - largeNumber) - w >= -largeNumber. An idle period (all y = 0) only
            // caps w at largeNumber, twice the latest delivery day.
            solver.SetCoefficient(rowDeliveryTime[k, j], y[i, k, j], orders[i].DeliveryDay - largeNumber);
          }
          solver.SetCoefficient(rowDeliveryTime[k, j], w[k, j], -1);

          //startTime
          if (j > 0)
          {
            solver.AddRow("startTimeRow(" + k + "," + j + ")", out rowStartTime[k, j]);
            // Start-time row: the ready date of a scheduled order is compared against the previous
            // period's end. This adds sum y*ReadyToProcess - w(j-1) <= 0, so a used slot needs the
            // previous period to end on or after the order's ready day.
            solver.SetBounds(rowStartTime[k, j], Rational.NegativeInfinity, 0);
            for (int i = 0; i < N; i++)
            {
              solver.SetCoefficient(rowStartTime[k, j], y[i, k, j], orders[i].ReadyToProcess);
            }
            solver.SetCoefficient(rowStartTime[k, j], w[k, j - 1], -1);
          }

          //noOverlapRow
          solver.AddRow("noOverlapRow(" + k + "," + j + ")", out rowNoOverlapRow[k, j]);
          // At most one order may occupy a given slot on a given machine.
          solver.SetBounds(rowNoOverlapRow[k, j], 0, 1);
          for (int i = 0; i < N; i++)
          {
            solver.SetCoefficient(rowNoOverlapRow[k, j], y[i, k, j], 1);
          }
        }
      }

      for (int i = 0; i < N; i++)
      {
        for (int k = 0; k < M; k++)
        {
          // Starts at slot 1 because each row compares a slot with the one before it.
          for (int j = 1; j < T; j++)
          {
            // Encodes z1 - z2 = y(j) - y(j-1). Together with z1 + z2 <= 1 and binary values, this
            // forces z1 = 1 when the order starts on the machine, z2 = 1 when it stops, and both
            // to 0 when nothing changes.
            solver.AddRow("changeOver(" + i + "," + k + "," + j + ")", out rowChangeOver[i, k, j]);
            solver.SetBounds(rowChangeOver[i, k, j], 0, 0);
            solver.SetCoefficient(rowChangeOver[i, k, j], z1[i, k, j], 1);
            solver.SetCoefficient(rowChangeOver[i, k, j], z2[i, k, j], -1);
            solver.SetCoefficient(rowChangeOver[i, k, j], y[i, k, j], -1);
            solver.SetCoefficient(rowChangeOver[i, k, j], y[i, k, j - 1], 1);

            solver.AddRow("z1z2SumLessThanOne(" + i + "," + k + "," + j + ")", out rowZ1Z2SumLessThanOne[i, k, j]);
            solver.SetBounds(rowZ1Z2SumLessThanOne[i, k, j], 0, 1);
            solver.SetCoefficient(rowZ1Z2SumLessThanOne[i, k, j], z1[i, k, j], 1);
            solver.SetCoefficient(rowZ1Z2SumLessThanOne[i, k, j], z2[i, k, j], 1);

            // y(j) + y(j-1) <= 1 stops the same order from occupying two consecutive slots on one
            // machine.
            solver.AddRow("y1y2SumLessThanOne(" + i + "," + k + "," + j + ")", out rowY1Y2SumLessThanOne[i, k, j]);
            solver.SetBounds(rowY1Y2SumLessThanOne[i, k, j], 0, 1);
            solver.SetCoefficient(rowY1Y2SumLessThanOne[i, k, j], y[i, k, j], 1);
            solver.SetCoefficient(rowY1Y2SumLessThanOne[i, k, j], y[i, k, j - 1], 1);

            // Each start or stop adds one to the objective, so the solver minimizes the number of
            // switches.
            solver.SetCoefficient(goalChangeOverRow, z1[i, k, j], 1);
            solver.SetCoefficient(goalChangeOverRow, z2[i, k, j], 1);
          }
        }
      }

      Console.WriteLine("Start Calculation");
      // Asks the mixed-integer search to generate cutting planes while solving.
      SimplexSolverParams parameters = new SimplexSolverParams
      {
        MixedIntegerGenerateCuts = true
      };
      solver.Solve(parameters);
      // The MIP status is read from the solver after Solve, and values are printed even when the
      // status is not optimal.
      LinearResult result = solver.MipResult;
      if (result == LinearResult.Optimal)
      {
        Console.WriteLine("Optimal Solution");
      }
      else
      {
        Console.WriteLine(result.ToString());
      }

      // In these output loops j is the machine and k is the slot, which is the reverse of the
      // build loops. The total s sums the unrounded x values, while each line shows x rounded.
      for (int i = 0; i < N; i++)
      {
        double s = 0;
        for (int j = 0; j < M; j++)
        {
          double r = rates.Where(rate => rate.MachineId == machines[j].Id && rate.OrderId == orders[i].Id).FirstOrDefault().DailyRate;
          Console.WriteLine("machineRate(" + j + "," + i + ") = " + r);
          for (int k = 0; k < T; k++)
          {
            Rational p = solver.GetValue(x[i, j, k]);
            s = s + p.ToDouble();
            Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(p.ToDouble()));
          }
        }
        Console.WriteLine("Order " + i + " total = " + s);
      }
      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            Rational p = solver.GetValue(y[i, j, k]);
            Console.WriteLine("y(" + i + "," + j + "," + k + ") = " + Math.Round(p.ToDouble()));
          }
        }
      }

      // Prints each machine's slot end times, starting with the fixed ready time in slot 0.
      for (int k = 0; k < M; k++)
      {
        for (int j = 0; j < T; j++)
        {
          Rational p = solver.GetValue(w[k, j]);
          Console.WriteLine("re(" + k + "," + j + ") = " + p.ToDouble());
        }
      }
      // Blocks until a key is pressed so the console output stays visible.
      Console.ReadKey();
    }

    /// <summary>
    /// Schedules four orders on four machines over four slots using a fixed rate table, minimizing
    /// the number of slots used. It prints the schedule only when the MIP status is optimal.
    /// </summary>
    static void RunMachineOptimization3()
    {
      List<EOrder> orders = new List<EOrder>();
      List<EMachine> machines = new List<EMachine>();
      List<DailyProductionRate> dailyProductionRates = new List<DailyProductionRate>();
      // Ready and delivery days are fractional days, so a slot may start or end mid-day.
      orders.Add(new EOrder { Id = 0, ReadyToStartDay = 0, DeliveryDay = 4, Quantity = 100 });
      orders.Add(new EOrder { Id = 1, ReadyToStartDay = 0.5f, DeliveryDay = 3, Quantity = 40 });
      orders.Add(new EOrder { Id = 2, ReadyToStartDay = 1.5f, DeliveryDay = 7.5f, Quantity = 200 });
      orders.Add(new EOrder { Id = 3, ReadyToStartDay = 3, DeliveryDay = 8, Quantity = 150 });
      machines.Add(new EMachine { Id = 0, ReadyToStartDay = 2 });
      machines.Add(new EMachine { Id = 1, ReadyToStartDay = 2.5f });
      machines.Add(new EMachine { Id = 2, ReadyToStartDay = 0.5f });
      machines.Add(new EMachine { Id = 3, ReadyToStartDay = 3 });
      // All 16 order-machine pairs are listed, so each rate lookup below finds a value.
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 0, Rate = 20 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 1, Rate = 25 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 2, Rate = 18 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 0, OrderId = 3, Rate = 19 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 0, Rate = 24 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 1, Rate = 19 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 2, Rate = 20 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 1, OrderId = 3, Rate = 21 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 0, Rate = 18 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 1, Rate = 20 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 2, Rate = 26 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 2, OrderId = 3, Rate = 22 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 0, Rate = 20 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 1, Rate = 18 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 2, Rate = 20 });
      dailyProductionRates.Add(new DailyProductionRate { MachineId = 3, OrderId = 3, Rate = 23 });
      LpSolveSolver solver = new LpSolveSolver();
      int N = orders.Count;
      int M = machines.Count;
      // T is slots per machine. M1 caps a slot's quantity and also serves as the display cut-off
      // for end times, and M3 is the minimum lot size.
      int T = 4;
      double M1 = 1000000;
      double M3 = 10;
      int[,,] x = new int[N, M, T];
      int[,,] y = new int[N, M, T];
      int[,] w = new int[M, T];
      int[] rowTaskWork = new int[N];
      int[,,] rowLotSize = new int[N, M, T];
      int[,,] rowXYBinding = new int[N, M, T];
      int[,] rowNoOverlap = new int[M, T];
      int[,] rowMachineTaskEnd = new int[M, T];
      int[,] rowDelivery = new int[M, T];
      int[,] rowReadyToProcess = new int[M, T];
      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            solver.AddVariable("x(" + i + "," + j + "," + k + ")", out x[i, j, k]);
            solver.SetBounds(x[i, j, k], 0, Rational.PositiveInfinity);
          }
        }
      }

      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            solver.AddVariable("y(" + i + "," + j + "," + k + ")", out y[i, j, k]);
            solver.SetBounds(y[i, j, k], 0, 1);
            solver.SetIntegrality(y[i, j, k], true);
          }
        }
      }

      for (int j = 0; j < M; j++)
      {
        for (int k = 0; k < T; k++)
        {
          solver.AddVariable("w(" + j + "," + k + ")", out w[j, k]);
          // No slot end time may fall before its machine becomes ready.
          solver.SetBounds(w[j, k], machines[j].ReadyToStartDay, Rational.PositiveInfinity);
        }
      }

      for (int i = 0; i < N; i++)
      {
        // The sum of x over all machines and slots must equal the order's quantity exactly.
        solver.AddRow("taskWorkRow(" + i + ")", out rowTaskWork[i]);
        solver.SetBounds(rowTaskWork[i], orders[i].Quantity, orders[i].Quantity);
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            solver.SetCoefficient(rowTaskWork[i], x[i, j, k], 1);
          }
        }
      }
      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            // x - 10*y >= 0: a used slot must carry at least 10 units.
            solver.AddRow("lotSizeRow(" + i + "," + j + "," + k + ")", out rowLotSize[i, j, k]);
            solver.SetBounds(rowLotSize[i, j, k], 0, Rational.PositiveInfinity);
            solver.SetCoefficient(rowLotSize[i, j, k], x[i, j, k], 1);
            solver.SetCoefficient(rowLotSize[i, j, k], y[i, j, k], -M3);
          }
        }
      }
      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            // y - x/1000000 >= 0: any positive quantity forces the slot's y to 1.
            solver.AddRow("xyBindingRow(" + i + "," + j + "," + k + ")", out rowXYBinding[i, j, k]);
            solver.SetBounds(rowXYBinding[i, j, k], 0, Rational.PositiveInfinity);
            solver.SetCoefficient(rowXYBinding[i, j, k], x[i, j, k], -1 / M1);
            solver.SetCoefficient(rowXYBinding[i, j, k], y[i, j, k], 1);
          }
        }
      }
      for (int j = 0; j < M; j++)
      {
        for (int k = 0; k < T; k++)
        {
          // At most one order is assigned to each machine slot.
          solver.AddRow("noOverlapRow(" + j + "," + k + ")", out rowNoOverlap[j, k]);
          solver.SetBounds(rowNoOverlap[j, k], 0, 1);
          for (int i = 0; i < N; i++)
          {
            solver.SetCoefficient(rowNoOverlap[j, k], y[i, j, k], 1);
          }
        }
      }
      for (int j = 0; j < M; j++)
      {
        for (int k = 0; k < T; k++)
        {
          solver.AddRow("machineTaskEndRow(" + j + "," + k + ")", out rowMachineTaskEnd[j, k]);
          // For slot 0 the row reads w = ReadyToStartDay + sum of x/rate. For example, machine 2
          // (ready at 0.5) making all 40 units of order 1 at 20 per day ends at 0.5 + 2 = 2.5,
          // within delivery day 3.
          if (k == 0)
          {
            solver.SetBounds(rowMachineTaskEnd[j, k], machines[j].ReadyToStartDay, machines[j].ReadyToStartDay);
          }
          else
          {
            solver.SetBounds(rowMachineTaskEnd[j, k], 0, 0);
          }
          solver.SetCoefficient(rowMachineTaskEnd[j, k], w[j, k], 1);
          // Later slots chain the same way: w(k) = w(k-1) + sum of x/rate.
          if (k > 0)
          {
            solver.SetCoefficient(rowMachineTaskEnd[j, k], w[j, k - 1], -1);
          }
          for (int i = 0; i < N; i++)
          {
            double r = dailyProductionRates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
            solver.SetCoefficient(rowMachineTaskEnd[j, k], x[i, j, k], -1 / r);
          }
        }
      }

      // largeNumber is 2 * 8 = 16 here, the slack that frees an empty slot from the delivery cap.
      double largeNumber = orders.Select(order => order.DeliveryDay).Max() * 2;
      for (int j = 0; j < M; j++)
      {
        for (int k = 0; k < T; k++)
        {
          solver.AddRow("deliveryRow(" + j + "," + k + ")", out rowDelivery[j, k]);
          solver.SetBounds(rowDelivery[j, k], -largeNumber, Rational.PositiveInfinity);
          // With an order present the row reduces to w <= DeliveryDay. For example, order 1 on
          // machine 0 in slot 0 would end at 2 + 40/25 = 3.6, past day 3, so that placement is
          // excluded.
          solver.SetCoefficient(rowDelivery[j, k], w[j, k], -1);
          for (int i = 0; i < N; i++)
          {
            // A period's end must not exceed the delivery day of the order placed there. With no
            // order, w is only capped at largeNumber, twice the latest delivery day, so a machine
            // period may stay empty.
            solver.SetCoefficient(rowDelivery[j, k], y[i, j, k], orders[i].DeliveryDay - largeNumber);
          }
        }
      }
      for (int j = 0; j < M; j++)
      {
        for (int k = 0; k < T; k++)
        {
          solver.AddRow("readyToProcessRow(" + j + "," + k + ")", out rowReadyToProcess[j, k]);
          // For later slots the order's ready day must not exceed the previous slot's end, i.e.
          // sum of y*ReadyToStartDay - w(k-1) <= 0.
          if (k > 0)
          {
            solver.SetCoefficient(rowReadyToProcess[j, k], w[j, k - 1], -1);
            solver.SetBounds(rowReadyToProcess[j, k], Rational.NegativeInfinity, 0);
          }
          else
          {
            // For slot 0 the order's ready day must not exceed the machine's ready day. For
            // example, order 3 (ready at 3) cannot take slot 0 on machine 2 (ready at 0.5), but it
            // can on machine 3 (ready at 3).
            solver.SetBounds(rowReadyToProcess[j, k], Rational.NegativeInfinity, machines[j].ReadyToStartDay);
          }
          for (int i = 0; i < N; i++)
          {
            solver.SetCoefficient(rowReadyToProcess[j, k], y[i, j, k], orders[i].ReadyToStartDay);
          }
        }
      }
      // The goal minimizes the total count of used slots, which favors fewer, larger lots.
      solver.AddRow("goalRow", out int goalRow);
      solver.AddGoal(goalRow, 0, true);
      for (int i = 0; i < N; i++)
      {
        for (int j = 0; j < M; j++)
        {
          for (int k = 0; k < T; k++)
          {
            solver.SetCoefficient(goalRow, y[i, j, k], 1);
          }
        }
      }
      Console.WriteLine("Start optimal solution searching...");
      SimplexSolverParams parameters = new SimplexSolverParams
      {
        MixedIntegerGenerateCuts = true,
      };
      // Here the status is read from the returned solution object, and it decides whether anything
      // is printed.
      ILinearSolution solution = solver.Solve(parameters);
      LinearResult result = solution.MipResult;
      if (result == LinearResult.Optimal)
      {
        Console.WriteLine("Optimal solution found!");
        for (int i = 0; i < N; i++)
        {
          Console.WriteLine("Order(" + i + ") Ready at " + orders[i].ReadyToStartDay + " Delivery at " + orders[i].DeliveryDay);
          for (int j = 0; j < M; j++)
          {
            double productionRate = dailyProductionRates.Where(rate => rate.OrderId == orders[i].Id && rate.MachineId == machines[j].Id).Select(rate => rate.Rate).FirstOrDefault();
            Console.WriteLine("The production rate of machine " + j + " on order " + i + " is " + productionRate);
            for (int k = 0; k < T; k++)
            {
              Rational xx = solver.GetValue(x[i, j, k]);
              Rational yy = solver.GetValue(y[i, j, k]);
              Rational ww = solver.GetValue(w[j, k]);
              string wString = "";
              // An end time is shown only when its magnitude is below M1; otherwise the field is
              // left blank.
              if (Math.Abs(ww.ToDouble()) < M1)
              {
                wString = ww.ToDouble() + "";
              }
              Console.WriteLine("x(" + i + "," + j + "," + k + ") = " + Math.Round(xx.ToDouble()) + "; y(" + i + "," + j + "," + k + ") = " + yy.ToString() + "; Period " + k + " end at " + wString);
            }
          }
        }
      }
      else
      {
        // Returns without printing any values and without waiting for a key.
        Console.WriteLine("Not optimal solution found!");
        return;
      }
    }
  }
}
