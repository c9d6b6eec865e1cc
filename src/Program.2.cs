/*
 * Fills a manufacturing database with one set of linked sample data inside a single context. The
 * steps run in order: regions, a work calendar with holidays and shifts, customers, delivery
 * locations, style groups and equipment types, then forty styles with their orders and per-type
 * process times, then cutting centers with workshops, lines and equipment, and last a line
 * efficiency per line and style group. Later steps pick earlier objects from in-memory lists by
 * index, so the lists must be built and kept in this order. Nothing is handed to the database
 * until the one SaveChanges call at the end, and dates and random values differ on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using LostNFoundServer;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Every entity is created new and added to the context; nothing here looks for rows
        /// already stored, so each call queues a full new set of regions, calendars, customers,
        /// orders and equipment.
        /// </summary>
        private static void CreateAccurateData2()
        {
            // The using block disposes the context once the block ends, after the final
            // SaveChanges has run.
            using (ManufacturingContext db = new ManufacturingContext())
            {
                // init regions
                var regionNames = new string[] { "Henan", "East China", "Europe", "USA", "Japan" };
                // The list is kept after AddRange because later steps index into it: regions[0]
                // for every center and workshop, and regions[cityIndex + 1] for delivery
                // locations.
                var regions = new List<Region>();
                foreach (var name in regionNames)
                {
                    var city = new Region() { Name = name, Description = name };
                    regions.Add(city);
                }
                db.Regions.AddRange(regions);

                // init calendar:
                // 1. Working from 8:30 to 12:30 in a morning and 14:30 - 18:30 in every afternoon, from Monday to Friday.
                // also, every Monday and Wednesday night there is extra working from 19:00 to 23:00
                // 2. New Year day, May day, Memory Day and National day are off days
                var calendar = new WorkCalendar();
                calendar.Name = "China Work Calendar";
                // Weekdays are stored as the integer value of DayOfWeek, so Sunday goes in as 0
                // and Saturday as 6.
                calendar.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Sunday);
                calendar.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Saturday);
                Holliday holliday = new Holliday();
                holliday.Name = "NewYearDay";
                holliday.Description = "New Year Day";
                // Each holiday is given by a Month number, a Date number and a ContinueDays count;
                // the national day entry below uses 3 for ContinueDays, while the other three use
                // 1.
                holliday.Month = 1;
                holliday.Date = 1;
                holliday.ContinueDays = 1;
                calendar.Hollidays.Add(holliday);
                Holliday holliday2 = new Holliday();
                holliday2.Name = "MemoryDay";
                holliday2.Description = "Memory Day";
                holliday2.Month = 4;
                holliday2.Date = 5;
                holliday2.ContinueDays = 1;
                calendar.Hollidays.Add(holliday2);
                Holliday holliday3 = new Holliday();
                holliday3.Name = "MayDay";
                holliday3.Month = 5;
                holliday3.Date = 1;
                holliday3.ContinueDays = 1;
                calendar.Hollidays.Add(holliday3);
                Holliday holliday4 = new Holliday();
                holliday4.Name = "NationalDay";
                holliday4.Description = "National Day";
                holliday4.Month = 10;
                holliday4.Date = 1;
                holliday4.ContinueDays = 3;
                calendar.Hollidays.Add(holliday4);
                WorkingShift morningShift = new WorkingShift();
                morningShift.Name = "MorningShift";
                // A shift lists the weekdays it applies to as DayOfWeek integers; Monday to Friday
                // gives the values 1 to 5.
                morningShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                // Times are hours written as decimals, so 8.5 is 8:30 and 12.5 is 12:30, a
                // four-hour block; the afternoon shift below uses 14.5 to 18.5 the same way.
                morningShift.StartTime = 8.5;
                morningShift.EndTime = 12.5;
                calendar.NormalWorkingPeriods.Add(morningShift);
                WorkingShift afternoonShift = new WorkingShift();
                afternoonShift.Name = "AfternoonShift";
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                afternoonShift.StartTime = 14.5;
                afternoonShift.EndTime = 18.5;
                calendar.NormalWorkingPeriods.Add(afternoonShift);
                WorkingShift overtimeShift = new WorkingShift();
                overtimeShift.Name = "OvertimeShift";
                // The Overtime flag is the only thing that sets this shift apart from the two
                // regular ones, since it goes into the same NormalWorkingPeriods collection; it
                // lists only Monday and Wednesday.
                overtimeShift.Overtime = true;
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                overtimeShift.StartTime = 19;
                overtimeShift.EndTime = 23;
                calendar.NormalWorkingPeriods.Add(overtimeShift);

                // special working periods:
                WorkingShift morningShift2 = new WorkingShift();
                morningShift2.Name = "Chinese New Year Morning Shift";
                morningShift2.StartTime = 8.5;
                morningShift2.EndTime = 12.5;
                morningShift2.SpecialDates.Add(new DateTime(2018, 2, 15));
                morningShift2.SpecialDates.Add(new DateTime(2018, 2, 16));
                morningShift2.SpecialDates.Add(new DateTime(2018, 2, 19));
                morningShift2.SpecialDates.Add(new DateTime(2018, 2, 20));
                calendar.SpecialNoneWorkingPeriods.Add(morningShift2);
                WorkingShift afternoonShift2 = new WorkingShift();
                afternoonShift2.Name = "Chinese New Year Afternoon Shift";
                afternoonShift2.StartTime = 14.5;
                afternoonShift2.EndTime = 18.5;
                afternoonShift2.SpecialDates.Add(new DateTime(2018, 2, 15));
                afternoonShift2.SpecialDates.Add(new DateTime(2018, 2, 16));
                afternoonShift2.SpecialDates.Add(new DateTime(2018, 2, 19));
                afternoonShift2.SpecialDates.Add(new DateTime(2018, 2, 20));
                calendar.SpecialNoneWorkingPeriods.Add(afternoonShift2);

                // The calendar reaches the context with its holidays and shifts held in its own
                // collections; the same calendar object is shared later by every cutting center.
                db.WorkCalendars.Add(calendar);

                // init customers
                var customerNames = new string[] { "Northwind Apparel", "Bluecrest Garments" };
                // Orders later choose a customer with i % customers.Count, so with these two names
                // even-numbered orders get the first customer and odd-numbered orders get the
                // second.
                var customers = new List<Customer>();
                foreach (var name in customerNames)
                {
                    var _obj = new Customer() { Name = name };
                    customers.Add(_obj);
                }
                db.Customers.AddRange(customers);

                // init destination
                var destinations = new string[] { "Shanghai", "Paris" };
                // Latitudes and longitudes are parallel arrays read with the same cityIndex as the
                // names, so all three arrays must stay the same length.
                var latitudes = new double[] { 31.2304, 48.8566 };
                var longitudes = new double[] { 121.4737, 2.3522 };
                var destinationList = new List<DeliveryLocation>();
                int cityIndex = 0;
                foreach (var dname in destinations)
                {
                    // The + 1 skips regions[0], so the first destination gets regions[1] and the
                    // second gets regions[2]; with five regions, more than four destinations would
                    // index past the end of the list.
                    var _obj = new DeliveryLocation()
                    {
                        Name = dname,
                        Region = regions[cityIndex + 1],
                        Latitude = latitudes[cityIndex],
                        Longitude = longitudes[cityIndex]
                    };
                    destinationList.Add(_obj);
                    cityIndex++;
                }
                db.DeliveryLocations.AddRange(destinationList);

                // init style groups
                string[] groupNames = new string[] { "Shirt", "Trouser" };
                // Styles take their group as groups[i % groups.Count], so with two groups the
                // styles alternate: style 0 gets the first group, style 1 the second, style 2 the
                // first again.
                var groups = new List<StyleGroup>();
                foreach (var name in groupNames)
                {
                    var _obj = new StyleGroup() { Name = name, Description = name };
                    groups.Add(_obj);
                }
                db.StyleGroups.AddRange(groups);

                // init equipment types
                string[] eTypeNames = new string[] { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine" };
                // The position of each type in this list matters: column j of styleTimes and
                // machine index k both mean types[j] or types[k], so reordering these names
                // changes which times and machines belong to which type.
                var types = new List<EquipmentType>();
                foreach (var name in eTypeNames)
                {
                    var _obj = new EquipmentType() { Name = name, Description = name };
                    types.Add(_obj);
                }
                db.EquipmentTypes.AddRange(types);

                // init orders, styles and equipment process times
                var ran = new Random();
                // styleTimes has exactly 40 rows and is read as styleTimes[i], so orderCount
                // cannot go above 40 without an index error; the center split further down also
                // assumes 40 orders.
                int orderCount = 40;
                var styles = new List<Style>();
                var orders = new List<CustomerOrder>();
                var processTimes = new List<EquipmentProcessTime>();
                // firstDate is the first day of the month after the current one; AddMonths handles
                // the year change, so a run in December gives January 1 of the next year.
                DateTime date = DateTime.Now.AddMonths(1);
                int month = date.Month;
                int year = date.Year;
                DateTime firstDate = new DateTime(year,month,1);
                // Jagged table of 40 rows by 3 columns: row i belongs to style i and column j to
                // types[j], and each cell becomes the StandardTime of that style's process on that
                // type.
                double[][] styleTimes = new double[][] { new double[3], new double[3], new double[3], new double[3], new double[3],
                           new double[3], new double[3], new double[3], new double[3], new double[3],
                             new double[3], new double[3], new double[3], new double[3], new double[3],
                            new double[3], new double[3], new double[3], new double[3], new double[3],
                            new double[3], new double[3], new double[3], new double[3], new double[3],
                             new double[3], new double[3], new double[3], new double[3], new double[3],
                            new double[3], new double[3], new double[3], new double[3], new double[3],
                            new double[3], new double[3], new double[3], new double[3], new double[3]};

                // Column 0 is filled first for all 40 rows, then column 1, then column 2; a few
                // cells are 0 and are stored as given.
                styleTimes[0][0] = 7; styleTimes[1][0] = 3; styleTimes[2][0] = 1; styleTimes[3][0] = 1; styleTimes[4][0] = 13;
                    styleTimes[5][0] = 10; styleTimes[6][0] = 3; styleTimes[7][0] = 1; styleTimes[8][0] = 6; styleTimes[9][0] = 5;
                    styleTimes[10][0] = 0; styleTimes[11][0] = 1; styleTimes[12][0] = 17; styleTimes[13][0] = 11; styleTimes[14][0] = 8;
                    styleTimes[15][0] = 3; styleTimes[16][0] = 7; styleTimes[17][0] = 9; styleTimes[18][0] = 12; styleTimes[19][0] = 15;
                    styleTimes[20][0] = 8; styleTimes[21][0] = 12; styleTimes[22][0] = 3; styleTimes[23][0] = 11; styleTimes[24][0] = 9;
                    styleTimes[25][0] = 11; styleTimes[26][0] = 3; styleTimes[27][0] = 2; styleTimes[28][0] = 8; styleTimes[29][0] = 7;
                    styleTimes[30][0] = 4; styleTimes[31][0] = 11; styleTimes[32][0] = 8; styleTimes[33][0] = 5; styleTimes[34][0] = 12;
                    styleTimes[35][0] = 3; styleTimes[36][0] = 7; styleTimes[37][0] = 5; styleTimes[38][0] = 11; styleTimes[39][0] = 10;

                    styleTimes[0][1] = 8; styleTimes[1][1] = 6; styleTimes[2][1] = 7; styleTimes[3][1] = 1; styleTimes[4][1] = 1;
                    styleTimes[5][1] = 8; styleTimes[6][1] = 6; styleTimes[7][1] = 5; styleTimes[8][1] = 8; styleTimes[9][1] = 5;
                    styleTimes[10][1] = 11; styleTimes[11][1] = 6; styleTimes[12][1] = 3; styleTimes[13][1] = 4; styleTimes[14][1] = 12;
                    styleTimes[15][1] = 17; styleTimes[16][1] = 12; styleTimes[17][1] = 4; styleTimes[18][1] = 4; styleTimes[19][1] = 5;
                    styleTimes[20][1] = 6; styleTimes[21][1] = 5; styleTimes[22][1] = 8; styleTimes[23][1] = 11; styleTimes[24][1] = 7;
                    styleTimes[25][1] = 5; styleTimes[26][1] = 12; styleTimes[27][1] = 10; styleTimes[28][1] = 8; styleTimes[29][1] = 3;
                    styleTimes[30][1] = 9; styleTimes[31][1] = 4; styleTimes[32][1] = 6; styleTimes[33][1] = 7; styleTimes[34][1] = 6;
                    styleTimes[35][1] = 9; styleTimes[36][1] = 11; styleTimes[37][1] = 8; styleTimes[38][1] = 12; styleTimes[39][1] = 5;

                    styleTimes[0][2] = 5; styleTimes[1][2] = 11; styleTimes[2][2] = 12; styleTimes[3][2] = 18; styleTimes[4][2] = 6;
                    styleTimes[5][2] = 2; styleTimes[6][2] = 11; styleTimes[7][2] = 14; styleTimes[8][2] = 6; styleTimes[9][2] = 10;
                    styleTimes[10][2] = 9; styleTimes[11][2] = 13; styleTimes[12][2] = 0; styleTimes[13][2] = 5; styleTimes[14][2] = 0;
                    styleTimes[15][2] = 0; styleTimes[16][2] = 1; styleTimes[17][2] = 7; styleTimes[18][2] = 4; styleTimes[19][2] = 0;
                    styleTimes[20][2] = 5; styleTimes[21][2] = 11; styleTimes[22][2] = 7; styleTimes[23][2] = 3; styleTimes[24][2] = 15;
                    styleTimes[25][2] = 10; styleTimes[26][2] = 6; styleTimes[27][2] = 3; styleTimes[28][2] = 11; styleTimes[29][2] = 2;
                    styleTimes[30][2] = 5; styleTimes[31][2] = 7; styleTimes[32][2] = 9; styleTimes[33][2] = 4; styleTimes[34][2] = 12;
                    styleTimes[35][2] = 6; styleTimes[36][2] = 4; styleTimes[37][2] = 7; styleTimes[38][2] = 6; styleTimes[39][2] = 13;

                // total number of sewing processes
                int sewingCount = 0;

                for (int i = 0; i < orderCount; i++)
                {
                    // order request delivery date is assigned randomly from 30 days after
                    DateTime reqDate = firstDate.AddDays(30 * ran.NextDouble());
                    // The request date falls somewhere in the 30 days from firstDate, and the
                    // ready date lies 20 to 27 days before it; with both draws at 0.5 the request
                    // is firstDate plus 15 days and the ready date is 23.5 days earlier, about 8.5
                    // days before firstDate.
                    DateTime readyDate = reqDate.AddDays(-20 - ran.NextDouble() * 7);
                    // Each order gets its own style, and every style has the same StandardTime of
                    // 20.
                    var style = new Style()
                    {
                        Name = "Style " + i,
                        Description = "Style " + i,
                        StandardTime = 20,
                        Group = groups[i % groups.Count]
                    };

                    // The loop bound of 3 matches the three equipment types and the three
                    // styleTimes columns, so each style gets one process detail per type.
                    for(int j = 0; j < 3; j++)
                    {
                        // The detail points to its style and is also added to style.SewingDetails
                        // just below, so the link is set from both sides.
                        var sew = new StyleProcessDetail()
                        {
                            Name = "Sewing" + sewingCount,
                            Description = "Sewing " + sewingCount,
                            Style = style
                        };
                        style.SewingDetails.Add(sew);

                        // Each time record joins one process detail to one equipment type; the
                        // per-type time exists only in these records, and StandardTime on the
                        // style is not used for it.
                        var time = new EquipmentProcessTime()
                        {
                            EquipmentType = types[j],
                            ProcessDetail = sew,
                            StandardTime = styleTimes[i][j]
                        };
                        processTimes.Add(time);
                        sewingCount++;
                    }


                    styles.Add(style);

                    // Despite its name, the chosen object is a customer; the modulo cycles through
                    // the customers list in order.
                    int destinationIndex = i % customers.Count;
                    var destination = customers[destinationIndex];
                    // Every order has quantity 500 and starts as Assigned and NotStarted; Firm is
                    // false when the draw is below 0.2, so about one order in five is not firm.
                    var order = new CustomerOrder
                    {
                        Comments = "Order " + i,
                        Customer = destination,
                        Style = style,
                        FinalDeliveryLocation = null,
                        Quantity = 500,
                        RequestDeliveryDate = reqDate,
                        AssignmentStatus = OrderAssignmentStatus.Assigned,
                        ProcessStatus = OrderProcessStatus.NotStarted,
                        Firm = ran.NextDouble()<0.2?false:true,
                        ReadyToProcessDate = readyDate
                    };
                    orders.Add(order);



                }

                // Styles, orders and process times are collected during the loop and added as
                // three whole lists once it finishes.
                db.Styles.AddRange(styles);
                db.Orders.AddRange(orders);
                db.EquipmentProcessTimes.AddRange(processTimes);

                // init equipments, i.e, centers, workshops and machines
                // four factories
                double lowerLat = 35.0;
                // Centers are placed at random inside a 0.2 by 0.2 degree box; a draw of 0.25
                // gives latitude 35.0 + 0.25 × 0.2 = 35.05.
                double upperLat = 35.2;
                double lowerLon = 113.6;
                double upperLon = 113.8;

                int factoryNum = 4;
                var centers = new List<CuttingCenter>();
                // All four centers use regions[0] and share the single calendar created above.
                for (int i = 0; i < factoryNum; i++)
                {
                    var lat = lowerLat + ran.NextDouble() * (upperLat - lowerLat);
                    var lon = lowerLon + ran.NextDouble() * (upperLon - lowerLon);

                    var f = new CuttingCenter()
                    {
                       Name = "Center " + i,
                       Description = "Center " + i,
                       Latitude = lat,
                       Longitude = lon,
                       Region = regions[0],
                       WorkCalendar = calendar
                    };
                    centers.Add(f);
                }

                // assign in process orders to factories
                for (int i = 0; i < orders.Count; i++)
                {
                    // Orders are split by index into fixed ranges: 0 to 11 go to center 0 (12
                    // orders), 12 to 19 to center 1 (8), 20 to 29 to center 2 (10), and 30 onward
                    // to center 3.
                    if (i < 12)
                    {
                        orders[i].AssignedToCenter = centers[0];
                    }
                    else if (i >= 12 && i < 20)
                    {
                        orders[i].AssignedToCenter = centers[1];
                    }
                    else if(i >= 20 && i < 30)
                    {
                        orders[i].AssignedToCenter = centers[2];
                    }
                    else
                    {
                        orders[i].AssignedToCenter = centers[3];
                    }
                }

                // subfactories
                int subFactoryNum = 3;
                int lineNum = 2;
                int machineNum = 3;
                // Workshops are scattered up to 0.03 degrees either side of their center; a draw
                // of 0.5 puts a workshop on the center's own latitude or longitude.
                double latArea = 0.03;
                double lonArea = 0.03;
                // Both counters run across all centers, so names are unique overall: 4 centers × 3
                // workshops gives Workshop 0 to Workshop 11, and × 2 lines × 3 machines gives E0
                // to E71.
                int eNumber = 0;
                int equipmentNumber = 0;

                foreach (var f in centers)
                {
                    for (int i = 0; i < subFactoryNum; i++)
                    {
                        var lat = f.Latitude - latArea + ran.NextDouble() * 2 * latArea;
                        var lon = f.Longitude - lonArea + ran.NextDouble() * 2 * lonArea;

                        var sub = new Workshop()
                        {
                            Name = "Workshop " + eNumber,
                            Description = "Workshop " + eNumber,
                            Latitude = lat,
                            Longitude = lon,
                            Region = regions[0]
                        };
                        eNumber++;

                        for (int j = 0; j < lineNum; j++)
                        {
                            double indexRan = ran.NextDouble();
                            // Every line has three workers, and its ReadyTime is midnight at the
                            // start of tomorrow, because .Date drops the time of day.
                            int workerNumber = 3;
                            var line = new ProductionLine()
                            {
                                NumberOfWorkers = workerNumber,
                            };
                            DateTime dtTemp = DateTime.Now;
                            dtTemp = dtTemp.AddDays(1);
                            line.ReadyTime = dtTemp.Date;
                            sub.Lines.Add(line);
                            // Machine k gets types[k], so each line holds one machine of each of
                            // the three types; machineNum must not exceed the number of types.
                            for (int k = 0; k < machineNum; k++)
                            {
                                // Equipment records its workshop as CurrentLocation and is reached
                                // from the line through CurrentEquipments, so both links are set
                                // here.
                                var eq = new Equipment()
                                {
                                    CurrentLocation = sub,
                                    Name = "E" + equipmentNumber,
                                    Description = "Equipment " + equipmentNumber,
                                    IsAvailable = true,
                                    EquipmentType = types[k],
                                };

                                line.CurrentEquipments.Add(eq);
                                equipmentNumber++;
                            }


                        }

                        // The workshop joins the center only after all its lines and machines are
                        // built, so the whole center, workshop, line and machine tree is in place
                        // before the centers are added to the context below.
                        f.Workshops.Add(sub);


                    }
                }
                db.CuttingCenters.AddRange(centers);

                // init efficiency
                var efficiencies = new List<LineEfficiency>();
                foreach(var c in centers)
                {
                    // The nested loops walk the tree built above and make one record per line per
                    // style group: 4 centers × 3 workshops × 2 lines = 24 lines, times 2 groups,
                    // gives 48 records.
                    var shops = c.Workshops.ToList();
                    foreach (var s in shops)
                    {
                        var lines = s.Lines;
                        foreach(var l in lines)
                        {
                            foreach(var g in groups)
                            {
                                var prev = ran.NextDouble();
                                var _obj = new LineEfficiency()
                                {
                                    Line = l,
                                    StyleGroup = g,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                };
                                // Efficiency falls between 0.7 and just under 1.2; a draw of 0.4
                                // gives 0.7 + 0.4 × 0.5 = 0.9.
                                _obj.Efficiency = 0.7 + prev * 0.5;
                                efficiencies.Add(_obj);
                            }
                        }
                    }
                }
                db.LineEfficiency.AddRange(efficiencies);

               
                // This single call writes everything queued above; until it runs, none of the data
                // reaches the database.
                db.SaveChanges();
            }
        }
    }
}
