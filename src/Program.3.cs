/*
 * Seeds a ManufacturingContext with one full, partly random sample data set and writes it with a
 * single save. Reference data comes first: regions, one shared work calendar with holidays and
 * shifts, customers, delivery locations, style groups and equipment types. Next come 50 styles,
 * each with three sewing steps timed on one equipment type apiece, and one customer order per
 * style. Then five cutting centers are built with workshops, production lines and equipment, the
 * orders are split among the centers, and every line gets an efficiency for every style group.
 * Later blocks index into lists built earlier, so the blocks must stay in this order.
 */
using LostNFoundServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Data.Entity;

namespace ralvoZa
{
    partial class Program
    {
        #region prototype for old version
        /// <summary>
        /// Builds every entity in memory and registers it with the context, and nothing reaches the
        /// database until SaveChanges at the end. Random is unseeded, so coordinates, dates, firm
        /// flags and efficiencies differ on each run. Names, counts and the process-time table stay
        /// the same. Nothing here checks for existing rows, so each run adds a new set of entities.
        /// </summary>
        static void CreateAccurateData3()
        {
            // The using block disposes the context when the method leaves, whether SaveChanges
            // succeeds or throws.
            using (ManufacturingContext context = new ManufacturingContext())
            {
                // Order matters here. Index 0 becomes the region of every cutting center and
                // workshop, and indexes 1 and 2 become the regions of the two delivery locations.
                string[] regionNames = new string[] { "Henan", "East China", "Europe", "USA", "Japan" };
                List<Region> regions = new List<Region>();
                foreach (string name in regionNames)
                {
                    Region r = new Region
                    {
                        Name = name,
                        Description = name
                    };
                    regions.Add(r);
                }
                // Later entities point at these same Region objects, so they are linked by object
                // reference rather than by key values.
                context.Regions.AddRange(regions);

                // This single calendar is shared by every cutting center created further down.
                WorkCalendar wcaMain = new WorkCalendar();
                wcaMain.Name = "China Work Calendar";
                // The DayOfWeek cast stores Sunday as 0 and Saturday as 6 in the weekly
                // non-working list.
                wcaMain.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Sunday);
                wcaMain.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Saturday);
                // Each holiday is given as a month, a day and a duration in days, and no year is
                // set on it here.
                Holliday h = new Holliday
                {
                    Name = "NewYearDay",
                    Description = "New Year Day",
                    Month = 1,
                    Date = 1,
                    ContinueDays = 1,
                };

                wcaMain.Hollidays.Add(h);

                h = new Holliday
                {
                    Name = "MemoryDay",
                    Description = "Memory Day",
                    Month = 4,
                    Date = 5,
                    ContinueDays = 1,
                };

                wcaMain.Hollidays.Add(h);

                h = new Holliday
                {
                    Name = "MayDay",
                    Month = 5,
                    Date = 1,
                    ContinueDays = 1,
                };


                wcaMain.Hollidays.Add(h);

                // ContinueDays of 3 makes this the only multi-day holiday in this calendar, and
                // every other holiday lasts one day.
                h = new Holliday
                {
                    Name = "NationalDay",
                    Description = "National Day",
                    Month = 10,
                    Date = 1,
                    ContinueDays = 3,
                };

                wcaMain.Hollidays.Add(h);


                // The morning and afternoon shifts cover Monday to Friday, which are the five days
                // not listed as weekly non-working days.
                WorkingShift s = new WorkingShift();
                s.Name = "MorningShift";
                s.DayOfWeek.Add((int)DayOfWeek.Monday);
                s.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                s.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                s.DayOfWeek.Add((int)DayOfWeek.Thursday);
                s.DayOfWeek.Add((int)DayOfWeek.Friday);

                // Times are doubles. Morning runs 8.5 to 12.5 and afternoon 14.5 to 18.5, so each
                // spans 4.0.
                s.StartTime = 8.5;
                s.EndTime = 12.5;

                wcaMain.NormalWorkingPeriods.Add(s);


                s = new WorkingShift();
                s.Name = "AfternoonShift";
                s.DayOfWeek.Add((int)DayOfWeek.Monday);
                s.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                s.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                s.DayOfWeek.Add((int)DayOfWeek.Thursday);
                s.DayOfWeek.Add((int)DayOfWeek.Friday);
                s.StartTime = 14.5;
                s.EndTime = 18.5;

                wcaMain.NormalWorkingPeriods.Add(s);

                // The overtime shift carries the Overtime flag but goes into the same
                // NormalWorkingPeriods list as the regular shifts. It applies only on Monday and
                // Wednesday, from 19 to 23.
                s = new WorkingShift();
                s.Name = "OvertimeShift";
                s.Overtime = true;
                s.DayOfWeek.Add((int)DayOfWeek.Monday);
                s.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                s.StartTime = 19;
                s.EndTime = 23;

                wcaMain.NormalWorkingPeriods.Add(s);

                // Special shifts list no weekdays, only explicit dates, and are added to
                // SpecialNoneWorkingPeriods. Their start and end match the morning shift.
                s = new WorkingShift();
                s.Name = "Chinese New Year Morning Shift";
                s.StartTime = 8.5;
                s.EndTime = 12.5;
                s.SpecialDates.Add(new DateTime(2018, 2, 15));
                s.SpecialDates.Add(new DateTime(2018, 2, 16));
                s.SpecialDates.Add(new DateTime(2018, 2, 19));
                s.SpecialDates.Add(new DateTime(2018, 2, 20));

                wcaMain.SpecialNoneWorkingPeriods.Add(s);

                // This uses the same four dates as the previous shift but the afternoon window.
                // Together the two special shifts cover both regular windows on those dates.
                s = new WorkingShift();
                s.Name = "Chinese New Year Afternoon Shift";

                s.StartTime = 14.5;
                s.EndTime = 18.5;
                s.SpecialDates.Add(new DateTime(2018, 2, 15));
                s.SpecialDates.Add(new DateTime(2018, 2, 16));
                s.SpecialDates.Add(new DateTime(2018, 2, 19));
                s.SpecialDates.Add(new DateTime(2018, 2, 20));

                wcaMain.SpecialNoneWorkingPeriods.Add(s);

                // Adding the calendar also brings its holidays and shifts into the context through
                // its collections.
                context.WorkCalendars.Add(wcaMain);

                // Orders below alternate between these two customers through i % 2.
                string[] customers = new string[] { "Harborline", "Kestrel Garments" };
                List<Customer> cc = new List<Customer>();
                foreach (string c in customers)
                {
                    Customer cus = new Customer
                    {
                        Name = c
                    };
                    cc.Add(cus);
                }
                context.Customers.AddRange(cc);

                // These three arrays run in parallel: entry k of each describes the same location,
                // so they must keep equal lengths.
                string[] locations = new string[] { "Shanghai", "Paris" };
                double[] latitudes = new double[] { 31.2304, 48.8566 };
                double[] longitudes = new double[] { 121.4737, 2.3522 };
                List<DeliveryLocation> loc = new List<DeliveryLocation>();
                int counter = 0;
                foreach (string l in locations)
                {
                    // Region uses counter + 1, so the first location gets regions[1] and the
                    // second gets regions[2]. With five regions, more than four locations would
                    // index past the end.
                    DeliveryLocation del = new DeliveryLocation
                    {
                        Name = l,
                        Region = regions[counter + 1],
                        Latitude = latitudes[counter],
                        Longitude = longitudes[counter]
                    };
                    loc.Add(del);
                    counter++;
                }
                context.DeliveryLocations.AddRange(loc);

                // Styles take these groups round-robin, and each production line later gets one
                // efficiency per group.
                string[] styleGroups = new string[] { "Shirt", "Trouser" };
                List<StyleGroup> sg = new List<StyleGroup>();
                foreach (string s1 in styleGroups)
                {
                    StyleGroup sst = new StyleGroup
                    {
                        Name = s1,
                        Description = s1
                    };
                    sg.Add(sst);
                }
                context.StyleGroups.AddRange(sg);

                // The position in eq (0, 1 or 2) matches column j of mtimes for process times. It
                // also sets the type of each line's equipment slots.
                string[] equipTypes = new string[] { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine" };

                List<EquipmentType> eq = new List<EquipmentType>();
                foreach (string t in equipTypes)
                {
                    EquipmentType et = new EquipmentType
                    {
                        Name = t,
                        Description = t
                    };
                    eq.Add(et);
                }
                context.EquipmentTypes.AddRange(eq);


                // A single unseeded Random instance drives every random value below.
                Random random = new Random();
                int numStyles = 50;
                List<Style> cStyles = new List<Style>();

                List<CustomerOrder> cOrders = new List<CustomerOrder>();
                List<EquipmentProcessTime> pTimes = new List<EquipmentProcessTime>();

                // The base date is day 1 of next month. Year and month both come from nextMonth,
                // so a December run rolls over to January of the next year.
                DateTime now = DateTime.Now;
                var nextMonth = now.AddMonths(1);
                int month = nextMonth.Month;
                int year = nextMonth.Year;
                DateTime firstDayOfThisMonth = new DateTime(year, month, 1);

                // The table has 50 rows, one per style index i, with five columns. The style loop
                // reads mtimes[i][j] for j from 0 to 2 as the time of sewing step j on eq[j]. If
                // numStyles exceeded 50, mtimes[i] would throw IndexOutOfRangeException.
                double[][] mtimes = new double[50][];
                for (int i = 0; i < 50; i++)
                {
                    mtimes[i] = new double[5];
                }
                // Column 0 gives the time of each style's first sewing step, on equipment type
                // eq[0].
                mtimes[0][0] = 7;
                mtimes[1][0] = 3;
                mtimes[2][0] = 1;
                mtimes[3][0] = 1;
                mtimes[4][0] = 13;
                mtimes[5][0] = 10;
                mtimes[6][0] = 3;
                mtimes[7][0] = 1;
                mtimes[8][0] = 6;
                mtimes[9][0] = 5;
                mtimes[10][0] = 0;
                mtimes[11][0] = 1;
                mtimes[12][0] = 17;
                mtimes[13][0] = 11;
                mtimes[14][0] = 8;
                mtimes[15][0] = 3;
                mtimes[16][0] = 7;
                mtimes[17][0] = 9;
                mtimes[18][0] = 12;
                mtimes[19][0] = 15;
                mtimes[20][0] = 8;
                mtimes[21][0] = 12;
                mtimes[22][0] = 3;
                mtimes[23][0] = 11;
                mtimes[24][0] = 9;
                mtimes[25][0] = 11;
                mtimes[26][0] = 3;
                mtimes[27][0] = 2;
                mtimes[28][0] = 8;
                mtimes[29][0] = 7;
                mtimes[30][0] = 4;
                mtimes[31][0] = 11;
                mtimes[32][0] = 8;
                mtimes[33][0] = 5;
                mtimes[34][0] = 12;
                mtimes[35][0] = 3;
                mtimes[36][0] = 7;
                mtimes[37][0] = 5;
                mtimes[38][0] = 11;
                mtimes[39][0] = 10;
                mtimes[40][0] = 6;
                mtimes[41][0] = 7;
                mtimes[42][0] = 9;
                mtimes[43][0] = 11;
                mtimes[44][0] = 4;
                mtimes[45][0] = 2;
                mtimes[46][0] = 18;
                mtimes[47][0] = 12;
                mtimes[48][0] = 11;
                mtimes[49][0] = 8;

                // Column 1 gives the time of each style's second sewing step, on eq[1].
                mtimes[0][1] = 8;
                mtimes[1][1] = 6;
                mtimes[2][1] = 7;
                mtimes[3][1] = 1;
                mtimes[4][1] = 1;
                mtimes[5][1] = 8;
                mtimes[6][1] = 6;
                mtimes[7][1] = 5;
                mtimes[8][1] = 8;
                mtimes[9][1] = 5;
                mtimes[10][1] = 11;
                mtimes[11][1] = 6;
                mtimes[12][1] = 3;
                mtimes[13][1] = 4;
                mtimes[14][1] = 12;
                mtimes[15][1] = 17;
                mtimes[16][1] = 12;
                mtimes[17][1] = 4;
                mtimes[18][1] = 4;
                mtimes[19][1] = 5;
                mtimes[20][1] = 6;
                mtimes[21][1] = 5;
                mtimes[22][1] = 8;
                mtimes[23][1] = 11;
                mtimes[24][1] = 7;
                mtimes[25][1] = 5;
                mtimes[26][1] = 12;
                mtimes[27][1] = 10;
                mtimes[28][1] = 8;
                mtimes[29][1] = 3;
                mtimes[30][1] = 9;
                mtimes[31][1] = 4;
                mtimes[32][1] = 6;
                mtimes[33][1] = 7;
                mtimes[34][1] = 6;
                mtimes[35][1] = 9;
                mtimes[36][1] = 11;
                mtimes[37][1] = 8;
                mtimes[38][1] = 12;
                mtimes[39][1] = 5;
                mtimes[40][1] = 9;
                mtimes[41][1] = 6;
                mtimes[42][1] = 8;
                mtimes[43][1] = 10;
                mtimes[44][1] = 3;
                mtimes[45][1] = 14;
                mtimes[46][1] = 5;
                mtimes[47][1] = 8;
                mtimes[48][1] = 4;
                mtimes[49][1] = 9;

                // Column 2 gives the time of each style's third sewing step, on eq[2].
                mtimes[0][2] = 5;
                mtimes[1][2] = 11;
                mtimes[2][2] = 12;
                mtimes[3][2] = 18;
                mtimes[4][2] = 6;
                mtimes[5][2] = 2;
                mtimes[6][2] = 11;
                mtimes[7][2] = 14;
                mtimes[8][2] = 6;
                mtimes[9][2] = 10;
                mtimes[10][2] = 9;
                mtimes[11][2] = 13;
                mtimes[12][2] = 1;
                mtimes[13][2] = 5;
                mtimes[14][2] = 3;
                mtimes[15][2] = 2;
                mtimes[16][2] = 1;
                mtimes[17][2] = 7;
                mtimes[18][2] = 4;
                mtimes[19][2] = 6;
                mtimes[20][2] = 5;
                mtimes[21][2] = 11;
                mtimes[22][2] = 7;
                mtimes[23][2] = 3;
                mtimes[24][2] = 15;
                mtimes[25][2] = 10;
                mtimes[26][2] = 6;
                mtimes[27][2] = 3;
                mtimes[28][2] = 11;
                mtimes[29][2] = 2;
                mtimes[30][2] = 5;
                mtimes[31][2] = 7;
                mtimes[32][2] = 9;
                mtimes[33][2] = 4;
                mtimes[34][2] = 12;
                mtimes[35][2] = 6;
                mtimes[36][2] = 4;
                mtimes[37][2] = 7;
                mtimes[38][2] = 6;
                mtimes[39][2] = 13;
                mtimes[40][2] = 8;
                mtimes[41][2] = 4;
                mtimes[42][2] = 8;
                mtimes[43][2] = 12;
                mtimes[44][2] = 10;
                mtimes[45][2] = 8;
                mtimes[46][2] = 3;
                mtimes[47][2] = 8;
                mtimes[48][2] = 6;
                mtimes[49][2] = 11;

                mtimes[0][3] = 9;
                mtimes[1][3] = 3;
                mtimes[2][3] = 8;
                mtimes[3][3] = 7;
                mtimes[4][3] = 4;
                mtimes[5][3] = 5;
                mtimes[6][3] = 13;
                mtimes[7][3] = 8;
                mtimes[8][3] = 6;
                mtimes[9][3] = 9;
                mtimes[10][3] = 3;
                mtimes[11][3] = 8;
                mtimes[12][3] = 4;
                mtimes[13][3] = 9;
                mtimes[14][3] = 6;
                mtimes[15][3] = 4;
                mtimes[16][3] = 12;
                mtimes[17][3] = 7;
                mtimes[18][3] = 11;
                mtimes[19][3] = 13;
                mtimes[20][3] = 9;
                mtimes[21][3] = 4;
                mtimes[22][3] = 7;
                mtimes[23][3] = 10;
                mtimes[24][3] = 10;
                mtimes[25][3] = 4;
                mtimes[26][3] = 7;
                mtimes[27][3] = 5;
                mtimes[28][3] = 6;
                mtimes[29][3] = 15;
                mtimes[30][3] = 4;
                mtimes[31][3] = 7;
                mtimes[32][3] = 8;
                mtimes[33][3] = 11;
                mtimes[34][3] = 9;
                mtimes[35][3] = 6;
                mtimes[36][3] = 7;
                mtimes[37][3] = 9;
                mtimes[38][3] = 17;
                mtimes[39][3] = 5;
                mtimes[40][3] = 9;
                mtimes[41][3] = 9;
                mtimes[42][3] = 4;
                mtimes[43][3] = 7;
                mtimes[44][3] = 4;
                mtimes[45][3] = 11;
                mtimes[46][3] = 11;
                mtimes[47][3] = 7;
                mtimes[48][3] = 9;
                mtimes[49][3] = 5;


                mtimes[0][4] = 8;
                mtimes[1][4] = 6;
                mtimes[2][4] = 5;
                mtimes[3][4] = 3;
                mtimes[4][4] = 11;
                mtimes[5][4] = 14;
                mtimes[6][4] = 8;
                mtimes[7][4] = 7;
                mtimes[8][4] = 9;
                mtimes[9][4] = 5;
                mtimes[10][4] = 10;
                mtimes[11][4] = 11;
                mtimes[12][4] = 7;
                mtimes[13][4] = 8;
                mtimes[14][4] = 6;
                mtimes[15][4] = 7;
                mtimes[16][4] = 11;
                mtimes[17][4] = 8;
                mtimes[18][4] = 7;
                mtimes[19][4] = 5;
                mtimes[20][4] = 8;
                mtimes[21][4] = 5;
                mtimes[22][4] = 11;
                mtimes[23][4] = 15;
                mtimes[24][4] = 5;
                mtimes[25][4] = 4;
                mtimes[26][4] = 8;
                mtimes[27][4] = 12;
                mtimes[28][4] = 7;
                mtimes[29][4] = 4;
                mtimes[30][4] = 8;
                mtimes[31][4] = 8;
                mtimes[32][4] = 4;
                mtimes[33][4] = 4;
                mtimes[34][4] = 6;
                mtimes[35][4] = 12;
                mtimes[36][4] = 14;
                mtimes[37][4] = 6;
                mtimes[38][4] = 6;
                mtimes[39][4] = 5;
                mtimes[40][4] = 11;
                mtimes[41][4] = 14;
                mtimes[42][4] = 4;
                mtimes[43][4] = 3;
                mtimes[44][4] = 6;
                mtimes[45][4] = 7;
                mtimes[46][4] = 12;
                mtimes[47][4] = 6;
                mtimes[48][4] = 9;
                mtimes[49][4] = 7;

                // sid counts sewing steps across all styles, so step names never repeat. Style i
                // gets steps 3i, 3i+1 and 3i+2; for example, style 2 gets Sewing6 to Sewing8.
                int sid = 0;
                for (int i = 0; i < numStyles; i++)
                {
                    // The request date lies in [base, base + 30 days). Fractional days mean it
                    // also carries a time of day.
                    DateTime requestDate= firstDayOfThisMonth.AddDays(30 * random.NextDouble());
                    // The ready date falls between 20 and just under 27 days before the request.
                    // For example, NextDouble 0.5 gives 23.5 days earlier.
                    DateTime readyDate = requestDate.AddDays(-20 - (random.NextDouble() * 7));
                    // Every style gets StandardTime 20.0. Group alternates between sg[0] and sg[1]
                    // through i % 2.
                    Style style = new Style
                    {
                        Name = "Style " + i,
                        Description = "Style " + i,
                        StandardTime = 20.0,
                        Group = sg[i % sg.Count]
                    };

                    // j also selects eq[j], so the three steps are each timed on a different
                    // equipment type. The bound must not exceed eq.Count or the width of mtimes.
                    for (int j = 0; j < 3; j++)
                    {
                        StyleProcessDetail pd = new StyleProcessDetail
                        {
                            Name = "Sewing" + sid,
                            Description = "Sewing " + sid,
                            Style = style
                        };

                        // Each step is added to its style's collection and also points back to the
                        // style, so adding the style carries its steps into the context.
                        style.SewingDetails.Add(pd);

                        // This record links one step to one equipment type with its standard time
                        // from mtimes. The records are collected in pTimes and added at once
                        // further down.
                        EquipmentProcessTime et = new EquipmentProcessTime
                        {
                            EquipmentType = eq[j],
                            ProcessDetail = pd,
                            StandardTime = mtimes[i][j]
                        };

                        pTimes.Add(et);
                        sid++;
                    }
                    cStyles.Add(style);
                    // Even i goes to the first customer and odd i to the second.
                    int cid = i % cc.Count;
                    Customer ccc = cc[cid];
                    // This creates one order per style, quantity 1100, with no final delivery
                    // location. Firm is false when NextDouble is below 0.2, so roughly one order
                    // in five is not firm.
                    CustomerOrder co = new CustomerOrder
                    {
                        Comments = "Order " + i,
                        Customer = ccc,
                        Style = style,
                        FinalDeliveryLocation = null,
                        Quantity = 1100,
                        RequestDeliveryDate = requestDate,
                        AssignmentStatus = OrderAssignmentStatus.NoneAssigned,
                        ProcessStatus = OrderProcessStatus.NotProcessed,
                        
                        Firm=random.NextDouble() < 0.2 ? false : true
                    };
                    co.ReadyToProcessDate = readyDate;
                    cOrders.Add(co);
                }

                // The styles, orders and process times all refer to the same objects, so EF links
                // them through those references when saving.
                context.Styles.AddRange(cStyles);
                context.Orders.AddRange(cOrders);
                context.EquipmentProcessTimes.AddRange(pTimes);


                //add manufacturing data


                double latitudeMin = 35.00;
                // Each center is placed uniformly in a box: latitude in [35.00, 35.20) and
                // longitude in [113.60, 113.80).
                double latitudeMax = 35.20;
                double longitudeMin = 113.60;
                double longitudeMax = 113.80;

                // The assignment loop below indexes ccmdm[0] through ccmdm[4], so this count must
                // stay at least 5.
                int numberOfCuttingCenters = 5;
                List<CuttingCenter> ccmdm = new List<CuttingCenter>();

                for (int i = 0; i < numberOfCuttingCenters; i++)
                {
                    // For example, NextDouble 0.25 gives 35.00 + 0.25 × 0.20 = 35.05.
                    double latitude = latitudeMin + random.NextDouble() * (latitudeMax - latitudeMin);
                    double longitude = longitudeMin + random.NextDouble() * (longitudeMax - longitudeMin);

                    // Every center is placed in regions[0] and shares the wcaMain calendar built
                    // above.
                    CuttingCenter center = new CuttingCenter
                    {
                        Name = "Center " + i,
                        Description = "Center " + i,
                        Latitude = latitude,
                        Longitude = longitude,
                        Region = regions[0],
                        WorkCalendar = wcaMain
                    };

                    ccmdm.Add(center);
                }

                // Orders are assigned by list position in blocks of eight: 0–7 to center 0, 8–15
                // to center 1, 16–23 to center 2, 24–31 to center 3. The remaining 32–49, eighteen
                // orders, go to center 4.
                for (int i = 0; i < cOrders.Count; i++)
                {
                    if (i < 8)
                    {
                        cOrders[i].AssignedToCenter = ccmdm[0];
                    }
                    else if (i < 16)
                    {
                        cOrders[i].AssignedToCenter = ccmdm[1];
                    }
                    else if (i < 24)
                    {
                        cOrders[i].AssignedToCenter = ccmdm[2];
                    }
                    else if (i < 32)
                    {
                        cOrders[i].AssignedToCenter = ccmdm[3];
                    }
                    else
                    {
                        cOrders[i].AssignedToCenter = ccmdm[4];
                    }
                }

                // These give 5 × 4 = 20 workshops, 20 × 2 = 40 lines and 40 × 3 = 120 pieces of
                // equipment.
                int numberOfWorkShopPerCenter = 4;
                int numberOfLinePerWorkshop = 2;
                int numberOfEquipmentTypePerLine = 3;

                // A workshop is placed within ±0.03 degrees of its center on each axis.
                double latitudeRandomRadius = 0.03;
                double longitudeRandomRadius = 0.03;
                // Both counters run across all centers, so workshop names 0–19 and equipment names
                // E0–E119 are unique in the whole set.
                int workshopCounter = 0;
                int resID = 0;

                foreach (CuttingCenter center in ccmdm)
                {
                    for (int w = 0; w < numberOfWorkShopPerCenter; w++)
                    {
                        // The latitude is center − 0.03 + U × 0.06, which falls in [center − 0.03,
                        // center + 0.03). For example, U = 0.5 leaves it equal to the center's
                        // latitude.
                        double workshoplatitude = center.Latitude - latitudeRandomRadius + (random.NextDouble() * 2 * latitudeRandomRadius);

                        double workshoplongitude = center.Longitude - longitudeRandomRadius + (random.NextDouble() * 2 * longitudeRandomRadius);

                        Workshop ws = new Workshop
                        {
                            Name = "Workshop " + workshopCounter,
                            Description = "Workshop " + workshopCounter,
                            Latitude = workshoplatitude,
                            Longitude = workshoplongitude,
                            Region = regions[0]
                        };

                        workshopCounter++;

                        for (int l = 0; l < numberOfLinePerWorkshop; l++)
                        {
                            random.NextDouble();
                            // Every line gets three workers.
                            int workers = 3;

                            // .Date drops the time of day, so ReadyTime is midnight at the start
                            // of tomorrow.
                            ProductionLine pl = new ProductionLine
                            {
                                NumberOfWorkers = workers,
                                ReadyTime = DateTime.Now.AddDays(1).Date
                            };

                            ws.Lines.Add(pl);

                            // eq1 walks eq in order, so each line holds exactly one machine of
                            // each equipment type.
                            for (int eq1 = 0; eq1 < numberOfEquipmentTypePerLine; eq1++)
                            {
                                // The machine refers to its workshop through CurrentLocation,
                                // while the line holds the same object in CurrentEquipments.
                                Equipment equipment = new Equipment
                                {
                                    CurrentLocation = ws,
                                    Name = "E" + resID,
                                    Description = "Equipment " + resID,
                                    IsAvailable = true,
                                    EquipmentType = eq[eq1]
                                };

                                pl.CurrentEquipments.Add(equipment);
                                resID++;
                            }
                        }

                        // A workshop is attached to its center only after its lines and equipment
                        // are complete.
                        center.Workshops.Add(ws);
                    }
                }

              
                // Registering the centers after the whole tree exists lets EF add workshops, lines
                // and equipment through the navigation collections. None of those three gets its
                // own AddRange here.
                context.CuttingCenters.AddRange(ccmdm);

                // This makes one efficiency per line per style group, 40 × 2 = 80 entries.
                List<LineEfficiency> les2 = new List<LineEfficiency>();
                foreach (CuttingCenter cc4 in ccmdm)
                {
                    // ToList iterates over a snapshot of the workshop collection.
                    foreach (Workshop ws in cc4.Workshops.ToList())
                    {
                        foreach (ProductionLine line in ws.Lines)
                        {
                            foreach (StyleGroup g in sg)
                            {
                                // Efficiency is 0.7 + 0.5 × U, which falls in [0.7, 1.2); for
                                // example, U = 0.6 gives 1.0. StartDate is set twelve months
                                // before the current time.
                                double ef = random.NextDouble();
                                LineEfficiency le = new LineEfficiency
                                {
                                    Line = line,
                                    StyleGroup = g,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                    Efficiency = 0.7 + (ef * 0.5)
                                };
                                les2.Add(le);
                            }
                        }
                    }
                }

                context.LineEfficiency.AddRange(les2);
                // This one call inserts everything registered above. EF runs it in a single
                // transaction by default, so a failure saves none of this data.
                context.SaveChanges();
            }
        }
        #endregion
    }
}
