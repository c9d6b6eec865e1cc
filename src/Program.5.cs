/*
 * Seeds the database with one large, randomly generated set of manufacturing data and saves it
 * with a single SaveChanges call at the end. Fixed reference data comes first: regions, one work
 * calendar, customers, delivery locations, style groups and equipment types. Random styles with
 * sewing-step graphs, customer orders, cutting centers with workshops, lines and equipment, and
 * per-line style group efficiencies are then built on top of it. Objects are linked through their
 * navigation properties and queued on the context's sets. Later sections index into lists built
 * earlier (regions, sgs, ets, customers, styles), so the sections must run in this order.
 */
namespace ralvoZa
{
    using LostNFoundServer;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal partial class Program
    {
        /// <summary>
        /// Everything is queued on one context and saved only once, at the end. One Random instance
        /// is shared by every generated section, so each section's values depend on how many draws
        /// came before it.
        /// </summary>
        private static void CreateManyMockData()
        {
            // The using block disposes the context when seeding finishes, including when an
            // exception is thrown before the save.
            using (ManufacturingContext db = new ManufacturingContext())
            {
                // add region data
                string[] regionNames = { "Henan", "East China", "Europe", "USA", "Japan" };
                // The regions list is kept because later sections pick regions by position.
                // Centers and workshops use regions[0], and delivery locations use regions[1]
                // through regions[4].
                List<Region> regions = new List<Region>();
                foreach (string regN in regionNames)
                {
                    Region r = new Region()
                    {
                        Name = regN,
                        Description = regN
                    };

                    regions.Add(r);
                }

                db.Regions.AddRange(regions);

                // add work calenadar
                WorkCalendar wc = new WorkCalendar();
                wc.Name = "China Work Calendar";

                // The shifts below use 1 to 5 for their working days, so 0 and 6 are the two day
                // numbers outside that range.
                wc.WeeklyNoneWorkingDays.Add(0);
                wc.WeeklyNoneWorkingDays.Add(6);

                // Each holiday is given as Month and Date plus ContinueDays, its length in days.
                // The last holiday below runs for 3 days and the others for 1.
                Holliday h1 = new Holliday();
                h1.Name = "NewYearDay";
                h1.Description = "New Year Day";
                h1.Month = 1;
                h1.Date = 1;
                h1.ContinueDays = 1;
                wc.Hollidays.Add(h1);

                Holliday h2 = new Holliday();
                h2.Name = "MemoryDay";
                h2.Description = "Memory Day";
                h2.Month = 4;
                h2.Date = 5;
                h2.ContinueDays = 1;
                wc.Hollidays.Add(h2);

                Holliday h3 = new Holliday();
                h3.Name = "MayDay";
                h3.Month = 5;
                h3.Date = 1;
                h3.ContinueDays = 1;
                wc.Hollidays.Add(h3);

                Holliday h4 = new Holliday();
                h4.Name = "NationalDay";
                h4.Description = "National Day";
                h4.Month = 10;
                h4.Date = 1;
                h4.ContinueDays = 3;
                wc.Hollidays.Add(h4);

                // Start and end times are decimal numbers, so 8.5 to 12.5 spans 4.0, the same
                // length as the afternoon shift from 14.5 to 18.5.
                WorkingShift morningShift = new WorkingShift();
                morningShift.Name = "MorningShift";
                morningShift.DayOfWeek.Add(1);
                morningShift.DayOfWeek.Add(2);
                morningShift.DayOfWeek.Add(3);
                morningShift.DayOfWeek.Add(4);
                morningShift.DayOfWeek.Add(5);
                morningShift.StartTime = 8.5;
                morningShift.EndTime = 12.5;
                wc.NormalWorkingPeriods.Add(morningShift);

                WorkingShift noonShift = new WorkingShift();
                noonShift.Name = "AfternoonShift";
                noonShift.DayOfWeek.Add(1);
                noonShift.DayOfWeek.Add(2);
                noonShift.DayOfWeek.Add(3);
                noonShift.DayOfWeek.Add(4);
                noonShift.DayOfWeek.Add(5);
                noonShift.StartTime = 14.5;
                noonShift.EndTime = 18.5;
                wc.NormalWorkingPeriods.Add(noonShift);

                // The overtime shift covers only days 1 and 3 and carries the Overtime flag, yet
                // it goes into the same NormalWorkingPeriods list as the two regular shifts.
                WorkingShift overtimeShift = new WorkingShift();
                overtimeShift.Name = "OvertimeShift";
                overtimeShift.Overtime = true;
                overtimeShift.DayOfWeek.Add(1);
                overtimeShift.DayOfWeek.Add(3);
                overtimeShift.StartTime = 19;
                overtimeShift.EndTime = 23;
                wc.NormalWorkingPeriods.Add(overtimeShift);

                // The holiday-period shifts have no DayOfWeek entries and apply only to their
                // listed SpecialDates. Each repeats the hours of a normal shift and goes into
                // SpecialNoneWorkingPeriods.
                WorkingShift cnyMorningShift = new WorkingShift();
                cnyMorningShift.Name = "Chinese New Year Morning Shift";
                cnyMorningShift.StartTime = 8.5;
                cnyMorningShift.EndTime = 12.5;

                cnyMorningShift.SpecialDates.Add(new DateTime(2019, 2, 4));
                cnyMorningShift.SpecialDates.Add(new DateTime(2019, 2, 5));
                cnyMorningShift.SpecialDates.Add(new DateTime(2019, 2, 6));
                cnyMorningShift.SpecialDates.Add(new DateTime(2019, 2, 7));

                wc.SpecialNoneWorkingPeriods.Add(cnyMorningShift);

                WorkingShift cnyAfternoonShift = new WorkingShift();
                cnyAfternoonShift.Name = "Chinese New Year Afternoon Shift";
                cnyAfternoonShift.StartTime = 14.5;
                cnyAfternoonShift.EndTime = 18.5;

                cnyAfternoonShift.SpecialDates.Add(new DateTime(2019, 2, 4));
                cnyAfternoonShift.SpecialDates.Add(new DateTime(2019, 2, 5));
                cnyAfternoonShift.SpecialDates.Add(new DateTime(2019, 2, 6));
                cnyAfternoonShift.SpecialDates.Add(new DateTime(2019, 2, 7));

                wc.SpecialNoneWorkingPeriods.Add(cnyAfternoonShift);

                db.WorkCalendars.Add(wc);

                // add customer data
                string[] customerNames = { "Tristate", "YGM", "Adidas", "Polo", "Neighbohood" };
                // Customers are later assigned to orders by i % 5, so each customer receives every
                // fifth order.
                List<Customer> customers = new List<Customer>();
                foreach (string cn in customerNames)
                {
                    Customer r = new Customer()
                    {
                        Name = cn
                    };

                    customers.Add(r);
                }

                db.Customers.AddRange(customers);

                // add locations
                string[] locationNames = { "Shanghai", "Paris", "NY", "Tokyo" };
                // These arrays run in parallel with locationNames, so entry i of each describes
                // the same location.
                double[] locationLatitues = { 31.2304, 48.8566, 40.7128, 35.6895 };
                double[] locationLongtides = { 121.4737, 2.3522, -74.0059, 139.6917 };
                List<DeliveryLocation> locations = new List<DeliveryLocation>();

                for (int i = 0; i < locationNames.Length; i++)
                {
                    string locationName = locationNames[i];
                    // Locations are paired with regions by position after the inland region Henan,
                    // so only the last four regions are used. The three location arrays must be the
                    // same length and shorter than the region list.
                    DeliveryLocation r = new DeliveryLocation()
                    { Name = locationName, Region = regions[i + 1], Latitude = locationLatitues[i], Longitude = locationLongtides[i] };

                    locations.Add(r);
                }

                db.DeliveryLocations.AddRange(locations);

                // add style groups
                string[] sgNames = { "Shirt", "Short Pant", "Long Pant", "Trouser" };
                // The style groups are used twice: styles take sgs[i % 4] as their Group, and one
                // efficiency record is made for each line and group pair.
                List<StyleGroup> sgs = new List<StyleGroup>();
                foreach (string sgN in sgNames)
                {
                    StyleGroup r = new StyleGroup()
                    {
                        Name = sgN,
                        Description = sgN
                    };

                    sgs.Add(r);
                }

                db.StyleGroups.AddRange(sgs);



                // add equipment types
                string[] etNames = { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine", "Tiny Sewing Machine" };
                // Sewing steps pick from these types at random, while each workshop takes a single
                // type by its position.
                List<EquipmentType> ets = new List<EquipmentType>();
                foreach (string eN in etNames)
                {
                    EquipmentType et = new EquipmentType()
                    {
                        Name = eN,
                        Description = eN
                    };

                    ets.Add(et);
                }

                db.EquipmentTypes.AddRange(ets);

                // The generator is created without a seed, so every run produces different data.
                Random random = new Random();
                // The first 580 of the 600 orders each get a new style, and the last 20 orders
                // reuse styles 0 to 19.
                int numberOfStyles = 600;
                int numberOfModelStyle = 580;
                double averageStandardTime = 30;
                int averageQuantity = 22000;
                int averageNumberOfSewingSpeess = 7;
                int averageProcessesOnStyle = 5;
                int topGroups = 1;

                //generate styles
                List<Style> styles = new List<Style>();
                List<CustomerOrder> orders = new List<CustomerOrder>();
                List<EquipmentProcessTime> procTimes = new List<EquipmentProcessTime>();

                // today is overwritten inside the loop for orders from 100 on. The first 100
                // request dates are based on first directly.
                DateTime today = DateTime.Now;
                DateTime first = today.AddDays(10);
                int ppD = 0;

                for (int i = 0; i < numberOfStyles; i++)
                {
                    DateTime rd;
                    // The 600 orders fall into six blocks of 100. Block b (0 to 5) uses a base of
                    // first plus b months, and the request date is 10 to 40 days after that base.
                    // For example, i = 250 is in block 2, so rd lands 10 to 40 days after first
                    // plus two months.
                    if (i < 100)
                    {
                        rd = first.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 100 && i < 200)
                    {
                        today = first.AddMonths(1);
                        rd = today.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 200 && i < 300)
                    {
                        today = first.AddMonths(2);
                        rd = today.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 300 && i < 400)
                    {
                        today = first.AddMonths(3);
                        rd = today.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 400 && i < 500)
                    {
                        today = first.AddMonths(4);
                        rd = today.AddDays(10 + 30 * random.NextDouble());
                    }
                    else
                    {
                        today = first.AddMonths(5);
                        rd = today.AddDays(10 + 30 * random.NextDouble());
                    }

                    // The ready-to-process date falls 5 to 10 days before the requested delivery
                    // date.
                    DateTime mtd = rd.AddDays(-5 - random.NextDouble() * 5);

                    Style style;
                    if (i < numberOfModelStyle)
                    {
                        // The style's standard time is drawn from [25, 35). It also serves as the
                        // budget (stt) that its sewing steps share.
                        double st = averageStandardTime - 5 + 10 * random.NextDouble();
                        style = new Style()
                        {
                            Name = "Style " + i,
                            Description = "Style " + i,
                            StandardTime = st,
                            Group = sgs[i % sgs.Count]
                        };
                        styles.Add(style);

                        double stt = st;
                        // nos is truncated from [5, 9), so it is 5, 6, 7 or 8. ast is the average
                        // time per step, st / nos.
                        int nos = (int)(averageNumberOfSewingSpeess - 2 + 4 * random.NextDouble());
                        double ast = st / nos;
                        // The step count sets the number of groups: 5 gives 1 group, 6 or 7 give
                        // 2, and 8 gives 3.
                        if (nos == averageProcessesOnStyle)
                        {
                            topGroups = 1;
                        }
                        else if (nos > averageProcessesOnStyle && nos <= averageProcessesOnStyle + 2)
                        {
                            topGroups = 2;
                        }
                        else
                        {
                            topGroups = 3;
                        }

                        List<StyleProcessDetail> sewings = new List<StyleProcessDetail>();
                        StyleProcessDetail secondLevelSewing = null;
                        StyleProcessDetail thirdLevelSewing = null;

                        for (int j = 0; j < topGroups; j++)
                        {
                            // The first group always has 5 steps. With two groups, the second has
                            // nos - 5 (1 or 2). With three groups, the second has 2 and the third
                            // has nos - 7 = 1. The counts therefore add up to nos.
                            int noSewings = averageProcessesOnStyle;
                            if (j == 1 && topGroups == 2)
                            {
                                noSewings = nos - averageProcessesOnStyle;
                            }
                            else if (j == 1 && topGroups == 3)
                            {
                                noSewings = 2;
                            }
                            else if (j == 2 && topGroups == 3)
                            {
                                noSewings = nos - averageProcessesOnStyle - 2;
                            }

                            for (int k = 0; k < noSewings; k++)
                            {
                                // stt is the standard time still unassigned. Once it runs out, the
                                // remaining steps of this group are skipped, and each later group
                                // stops at its first check.
                                if (stt <= 0)
                                {
                                    break;
                                }

                                // ppD counts steps across all styles, so every sewing name is
                                // unique in the whole data set.
                                StyleProcessDetail curSewing = new StyleProcessDetail()
                                {
                                    Name = "Sewing" + ppD,
                                    Description = "Sewing " + ppD,
                                    Style = style
                                };

                                // The level markers end up holding the last step created in groups
                                // 1 and 2 respectively, or stay null if the budget ran out first.
                                if (j == 1)
                                {
                                    secondLevelSewing = curSewing;
                                }
                                else if (j == 2)
                                {
                                    thirdLevelSewing = curSewing;
                                }

                                style.SewingDetails.Add(curSewing);
                                sewings.Add(curSewing);

                                if (k > 0)
                                {
                                    // The current step was just appended, so Count - 2 is the step
                                    // created just before it. Each step after the first in a group
                                    // therefore depends on its predecessor in the flat list,
                                    // forming a chain.
                                    curSewing.PreProcessDetails.Add(sewings[sewings.Count - 2]);
                                }

                                // ast is at least about 25 / 8, so curTime, which ranges from ast
                                // - 2 to ast + 2, stays positive.
                                double curTime = ast - 2 + 4 * random.NextDouble();
                                // Scaling to 0..999 and taking the remainder by 4 picks an
                                // equipment type index from 0 to 3.
                                int pp = (int)(random.NextDouble() * 1000) % ets.Count();
                                EquipmentType eqType = ets[pp];
                                // The time is clamped to the remaining budget, so a style's step
                                // times never add up to more than its standard time.
                                if (stt < curTime)
                                {
                                    curTime = stt;
                                }

                                EquipmentProcessTime procTime = new EquipmentProcessTime()
                                {
                                    EquipmentType = eqType,
                                    ProcessDetail = curSewing,
                                    StandardTime = curTime
                                };

                                procTimes.Add(procTime);
                                stt -= curTime;

                                ppD++;
                            }
                        }

                        // Both indexes are truncated from [1, 4), giving 1, 2 or 3.
                        int index1 = (int)(1 + random.NextDouble() * 3);
                        int index2 = (int)(1 + random.NextDouble() * 3);

                        // Each extra group's last step becomes a predecessor of an early entry in
                        // the flat list, joining that branch into the main chain. The null check
                        // covers a budget that ran out before the group produced any step.
                        if (secondLevelSewing != null && topGroups > 1)
                        {
                            sewings[index1].PreProcessDetails.Add(secondLevelSewing);
                        }

                        if (thirdLevelSewing != null && topGroups > 2)
                        {
                            sewings[index2].PreProcessDetails.Add(thirdLevelSewing);
                        }
                    }
                    else
                    {
                        // For i = 580 this reuses styles[0], and for i = 599 it reuses styles[19].
                        // The styles list holds only new styles, so reused ones are not added
                        // twice.
                        style = styles[i - numberOfModelStyle];
                    }

                    int custInd = i % customers.Count;
                    Customer cust = customers[custInd];

                    // The quantity is truncated from [4000, 40000), giving 4000 to 39999.
                    int qty = (int)(averageQuantity - 18000 + 36000 * random.NextDouble());

                    // About 20% of orders are created with Firm set to false. Every order starts
                    // as Received and NotProcessedYet.
                    CustomerOrder order = new CustomerOrder()
                    {
                        Comments = "Order " + i,
                        Customer = cust,
                        Style = style,
                        Quantity = qty,
                        RequestDeliveryDate = rd,
                        AssignmentStatus = OrderAssignmentStatus.Received,
                        ProcessStatus = OrderProcessStatus.NotProcessedYet,
                        Firm = random.NextDouble() < 0.2? false:true,
                        ReadyToProcessDate = mtd
                    };

                    orders.Add(order);
                }

                // Styles are queued after their sewing steps and process times are attached, and
                // orders and process times are queued alongside them.
                db.Styles.AddRange(styles);
                db.Orders.AddRange(orders);
                db.EquipmentProcessTimes.AddRange(procTimes);

                // generate cuttting centers
                double south_latitude = 35;
                double north_latitude = 35.2;
                double west_Longitude = 113.6;
                double east_Longitude = 113.8;
                int numOfCenters = 10;

                List<CuttingCenter> centers = new List<CuttingCenter>();
                for (int i = 0; i < numOfCenters; i++)
                {
                    double latitude = south_latitude + random.NextDouble() * (north_latitude - south_latitude);
                    double longitude = west_Longitude + random.NextDouble() * (east_Longitude - west_Longitude);
                    CuttingCenter center = new CuttingCenter()
                    {
                        Name = "Center " + i,
                        Description = "Center " + i,
                        Latitude = latitude,
                        Longitude = longitude,
                        Region = regions[0],
                        WorkCalendar = wc
                    };

                    centers.Add(center);
                }

                // add workshops
                int noOfWorkshopPerCenter = 7;
                int noOfLinesPerWorkshop = 4;
                int noOfWorkerPerLine = 20;
                int noOfThreadPerWorker = 20;

                int wkSpan = 2;
                double latSpan = 0.03;
                double longSpan = 0.03;

                int wkIndex = 0;
                int eIndex = 0;
                for (int i = 0; i < centers.Count; i++)
                {
                    CuttingCenter c = centers[i];
                    for (int j = 0; j < noOfWorkshopPerCenter; j++)
                    {
                        // Each workshop is placed within ±0.03 degrees of its center in both
                        // latitude and longitude.
                        double lat = c.Latitude - latSpan + random.NextDouble() * 2 * latSpan;
                        double lon = c.Longitude - longSpan + random.NextDouble() * 2 * longSpan;

                        random.Next(noOfWorkerPerLine * 4);
                        EquipmentType et;

                        // Workshop j of every center gets type j % 4, so workshops 0 and 4 share
                        // type 0. All equipment in a workshop has that one type.
                        et = ets[j % ets.Count];

                        Workshop wk = new Workshop()
                        {
                            Name = "Workshop " + wkIndex,
                            Description = "Workshop " + wkIndex,
                            Latitude = lat,
                            Longitude = lon,
                            Region = regions[0]
                        };

                        wkIndex++;
                        for (int k = 0; k < noOfLinesPerWorkshop; k++)
                        {
                            double r1 = random.NextDouble();
                            // Rounding 19 + 2 × r1 gives 19, 20 or 21 workers per line.
                            int noOfWokers = (int)Math.Round(noOfWorkerPerLine - wkSpan / 2.0 + wkSpan * r1, 0);

                            ProductionLine line = new ProductionLine()
                            {
                                NumberOfWorkers = noOfWokers,
                                ReadyTime = DateTime.Now.AddDays(1).Date
                            };

                            wk.Lines.Add(line);

                            // noOfThreadPerWorker sets the number of equipment items created per
                            // line, 20 here, and each item is recorded as located at the workshop.
                            for (int m = 0; m < noOfThreadPerWorker; m++)
                            {
                                Equipment equipment = new Equipment()
                                {
                                    CurrentLocation = wk,
                                    Name = "E" + eIndex,
                                    Description = "Equipment " + eIndex,
                                    IsAvailable = true,
                                    EquipmentType = et
                                };

                                line.CurrentEquipments.Add(equipment);
                                eIndex++;
                            }
                        }

                        // The workshop is attached to its center only after its lines and
                        // equipment are built. It is queued through the center, since no separate
                        // AddRange is made for workshops.
                        c.Workshops.Add(wk);
                    }
                }

                db.CuttingCenters.AddRange(centers);

                // generate style group efficiencies
                List<LineEfficiency> les = new List<LineEfficiency>();

                foreach (var cen in centers)
                {
                    foreach (var workshop in cen.Workshops.ToList())
                    {
                        foreach (var line in workshop.Lines)
                        {
                            foreach (var sg in sgs)
                            {
                                // The efficiency is drawn from [0.7, 1.2), and the record counts
                                // as starting 12 months before now. This gives one record for each
                                // of the 280 lines and 4 style groups, 1120 in total.
                                double prob = random.NextDouble();

                                LineEfficiency le = new LineEfficiency()
                                {
                                    Line = line,
                                    StyleGroup = sg,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                    Efficiency = 0.7 + prob * 0.5
                                };

                                les.Add(le);
                            }
                        }
                    }
                }

                db.LineEfficiency.AddRange(les);

                // This single call writes everything queued above. Before it runs, nothing from
                // this method has been saved.
                db.SaveChanges();
            }
        }
    }
}
