/*
 * Fills a ManufacturingContext database with randomly generated test data for scheduling, all in
 * one pass. The build order is regions, a work calendar with holidays and shifts, customers,
 * delivery locations, style groups and equipment types, then orders with styles and sewing steps,
 * then cutting centers with workshops, lines, equipment and line efficiencies. Later sections read
 * lists built by earlier ones (regions, wc, customers, styleGroups, equipmentTypes), so the
 * sections must stay in this order. Entities are linked in memory by object references and handed
 * to DbSets, and nothing reaches the database until the single SaveChanges at the end.
 */
using LostNFoundServer;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace ralvoZa
{
    partial class Program
    {
        
        /// <summary>
        /// Builds the whole entity graph inside one context and writes it with a single
        /// SaveChanges, so none of the generated rows are stored before every section has run.
        /// </summary>
        private static void CreateManyMockData_Backup2()
        {
            // The context is disposed when the block ends, so every Add below must happen before
            // that point.
            using (ManufacturingContext db = new ManufacturingContext())
            {
                // Index order matters: regions[0] is the region for every cutting center and
                // workshop, and regions[1] to regions[4] go to the delivery locations.
                string[] regionNames = { "Henan", "East China", "Europe", "USA", "Japan" };
                List<Region> regions = new List<Region>();
                foreach (var reg in regionNames)
                {
                    Region region = new Region()
                    {
                        Name = reg,
                        Description = reg
                    };
                    regions.Add(region);
                }
                db.Regions.AddRange(regions);


                WorkCalendar wc = new WorkCalendar();
                wc.Name = "China Work Calendar";
                // Days 0 and 6 are outside the 1 to 5 used by the weekday shifts below, so the
                // numbering here has to match the one the shifts use.
                wc.WeeklyNoneWorkingDays.Add(0);
                wc.WeeklyNoneWorkingDays.Add(6);

                Holliday h1 = new Holliday();
                h1.Name = "NewYearDay";
                h1.Description = "New Year Day";
                // Month and Date give the month and day the holiday falls on, and ContinueDays
                // gives how many days it lasts.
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
                // A ContinueDays of 3 makes this the only holiday here that lasts longer than one
                // day.
                h4.ContinueDays = 3;
                wc.Hollidays.Add(h4);

                WorkingShift morningShift = new WorkingShift();
                morningShift.Name = "MorningShift";
                morningShift.DayOfWeek.Add(1);
                morningShift.DayOfWeek.Add(2);
                morningShift.DayOfWeek.Add(3);
                morningShift.DayOfWeek.Add(4);
                morningShift.DayOfWeek.Add(5);
                // EndTime minus StartTime is 4 for this shift and for the afternoon shift, which
                // leaves a gap from 12.5 to 14.5 between them.
                morningShift.StartTime = 8.5;
                morningShift.EndTime = 12.5;
                wc.NormalWorkingPeriods.Add(morningShift);

                WorkingShift afternoonShift = new WorkingShift();
                afternoonShift.Name = "AfternoonShift";
                afternoonShift.DayOfWeek.Add(1);
                afternoonShift.DayOfWeek.Add(2);
                afternoonShift.DayOfWeek.Add(3);
                afternoonShift.DayOfWeek.Add(4);
                afternoonShift.DayOfWeek.Add(5);
                afternoonShift.StartTime = 14.5;
                afternoonShift.EndTime = 18.5;
                wc.NormalWorkingPeriods.Add(afternoonShift);

                WorkingShift overtimeShift = new WorkingShift();
                overtimeShift.Name = "OvertimeShift";
                // Marked as overtime and limited to days 1 and 3, unlike the two regular shifts,
                // which run on days 1 to 5.
                overtimeShift.Overtime = true;
                overtimeShift.DayOfWeek.Add(1);
                overtimeShift.DayOfWeek.Add(3);
                overtimeShift.StartTime = 19;
                overtimeShift.EndTime = 23;
                wc.NormalWorkingPeriods.Add(overtimeShift);

                // This shift and the next one have no DayOfWeek entries. They apply only on their
                // SpecialDates, and they copy the morning and afternoon hours so those four dates
                // are blocked for both regular shifts.
                WorkingShift cnNewYearMorningShift = new WorkingShift();
                cnNewYearMorningShift.Name = "Chinese New Year Morning Shift";
                cnNewYearMorningShift.StartTime = 8.5;
                cnNewYearMorningShift.EndTime = 12.5;
                cnNewYearMorningShift.SpecialDates.Add(new DateTime(2019,2,4));
                cnNewYearMorningShift.SpecialDates.Add(new DateTime(2019,2,5));
                cnNewYearMorningShift.SpecialDates.Add(new DateTime(2019,2,6));
                cnNewYearMorningShift.SpecialDates.Add(new DateTime(2019,2,7));
                wc.SpecialNoneWorkingPeriods.Add(cnNewYearMorningShift);

                WorkingShift cnNewYearAfternoonShift = new WorkingShift();
                cnNewYearAfternoonShift.Name = "Chinese New Year Afternoon Shift";
                cnNewYearAfternoonShift.StartTime = 14.5;
                cnNewYearAfternoonShift.EndTime = 18.5;
                cnNewYearAfternoonShift.SpecialDates.Add(new DateTime(2019,2,4));
                cnNewYearAfternoonShift.SpecialDates.Add(new DateTime(2019,2,5));
                cnNewYearAfternoonShift.SpecialDates.Add(new DateTime(2019,2,6));
                cnNewYearAfternoonShift.SpecialDates.Add(new DateTime(2019,2,7));
                wc.SpecialNoneWorkingPeriods.Add(cnNewYearAfternoonShift);
                // Adding the calendar also brings in the holidays and shifts attached to it, since
                // EF adds every new entity reachable from an added one.
                db.WorkCalendars.Add(wc);

                // Orders take customers in turn by i % 5, so each of these five gets 1200 of the
                // 6000 orders.
                string[] customerNames = { "Tristate", "YGM", "Adidas", "Polo", "Neighbohood" };
                List<Customer> customers = new List<Customer>();
                foreach (var cus in customerNames)
                {
                    Customer customer = new Customer()
                    {
                        Name = cus,
                    };
                    customers.Add(customer);
                }
                db.Customers.AddRange(customers);


                string[] deliveryLocationNames = { "Shanghai", "Paris", "NY", "Tokyo" };
                double[] latitudes = { 31.2304, 48.8566, 40.7128, 35.6895 };
                double[] longitudes = { 121.4737, 2.3522, -74.0059, 139.6917 };
                List<DeliveryLocation> deliveryLocations = new List<DeliveryLocation>();
                int cnt = 0;
                // The names, latitudes and longitudes are matched by position. Each site is paired
                // with the region one index further on, past the inland region Henan, so the regions
                // array must have more entries than deliveryLocationNames.
                foreach(var dl in deliveryLocationNames)
                {
                    DeliveryLocation deliveryLocation = new DeliveryLocation()
                    {
                        Name=dl,
                        Region = regions[cnt + 1],
                        Latitude=latitudes[cnt],
                        Longitude=longitudes[cnt],
                    };
                    deliveryLocations.Add(deliveryLocation);
                    cnt++;
                }
                db.DeliveryLocations.AddRange(deliveryLocations);


                string[] styleGroupName = { "Shirt", "Short Pant", "Long Pant", "Trouser" };
                List<StyleGroup> styleGroups = new List<StyleGroup>();
                // Styles take groups by i % 4, and every production line gets one efficiency row
                // for each group.
                foreach(var sg in styleGroupName)
                {
                    StyleGroup sgg = new StyleGroup()
                    {
                        Name=sg,
                        Description=sg
                    };
                    styleGroups.Add(sgg);
                }
                db.StyleGroups.AddRange(styleGroups);


                string[] equipmentTypeName = { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine", "Tiny Sewing Machine" };
                List<EquipmentType> equipmentTypes = new List<EquipmentType>();
                // Workshops take equipment types by j % 4, so the four entries here decide the
                // types used on the shop floor.
                foreach(var et in equipmentTypeName)
                {
                    EquipmentType equipmentType = new EquipmentType()
                    {
                        Name = et,
                        Description = et
                    };
                    equipmentTypes.Add(equipmentType);
                }
                db.EquipmentTypes.AddRange(equipmentTypes);


                // One unseeded Random drives every random value below, so each run produces
                // different data.
                Random random = new Random();

                // With 6000 orders and 5800 styles, orders 0 to 5799 each create a new style, and
                // orders 5800 to 5999 reuse styles 0 to 199.
                int orderNumber = 6000;
                int styleNumber = 5800;
                double standardTimeAvergae = 30;
                // Only used for order quantity: 2200 - 1800 + 3600·r gives 400 up to 3999 after
                // truncation.
                int equipmentTypeMaxCount = 2200;

                int orderProcessAverage = 7;
                int processRangeRoughDifference = 5;
                // The starting value does not matter, because it is set again for every new style
                // from its process count.
                int processRangeDegree = 1;

                List<Style> styles = new List<Style>();
                List<CustomerOrder> orders = new List<CustomerOrder>();
                List<EquipmentProcessTime> equipmentProcessTimes = new List<EquipmentProcessTime>();


                DateTime currentTime = DateTime.Now;
                // All delivery dates are built from this base, which is 10 days after the current
                // time.
                DateTime baseDeliveryDate = currentTime.AddDays(10);
                int k = 0;
                for (int i = 0; i < orderNumber; i++)
                {

                    DateTime dlDate;
                    // Orders fall into bands of 1000. Band n (0 to 5) gets a delivery date n
                    // months after the base plus 10 to 40 days. For example, order 2500 lands in
                    // band 2, at base + 2 months + 10 to 40 days.
                    if (i < 1000)
                    {
                        dlDate = baseDeliveryDate.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 1000 && i < 2000)
                    {
                        // This reuses the shared currentTime, which later sections set again
                        // before they read it.
                        currentTime = baseDeliveryDate.AddMonths(1);
                        dlDate = currentTime.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 2000 && i < 3000)
                    {
                        currentTime = baseDeliveryDate.AddMonths(2);
                        dlDate = currentTime.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 3000 && i < 4000)
                    {
                        currentTime = baseDeliveryDate.AddMonths(3);
                        dlDate = currentTime.AddDays(10 + 30 * random.NextDouble());
                    }
                    else if (i >= 4000 && i < 5000)
                    {
                        currentTime = baseDeliveryDate.AddMonths(4);
                        dlDate = currentTime.AddDays(10 + 30 * random.NextDouble());
                    }
                    else
                    {
                        currentTime = baseDeliveryDate.AddMonths(5);
                        dlDate = currentTime.AddDays(10 + 30 * random.NextDouble());
                    }

                    // Material is ready 5 to 10 days before the requested delivery.
                    DateTime readyToProcessDate = dlDate.AddDays(-5 - random.NextDouble() * 5);

                    Style style;
                    if (i < styleNumber)
                    {
                        // The standard time is spread uniformly over 25 to 35 around the average
                        // of 30.
                        double standtimeTime = standardTimeAvergae - 5 + 10 * random.NextDouble();

                        style = new Style()
                        {
                            Name = "Style " + i,
                            Description = "Style " + i,
                            StandardTime = standtimeTime,
                            Group = styleGroups[i % (styleGroups.Count)],
                        };
                        styles.Add(style);


                        double time = standtimeTime;
                        // (int)(5 + 4r) gives a count of 5 to 8. For example, r = 0.6 gives 7.4,
                        // which truncates to 7. Each step then gets an even share, processTime =
                        // standard time / count.
                        int processCount = (int)(orderProcessAverage - 2 + 4 * random.NextDouble());
                        double processTime = standtimeTime / processCount;

                        // The degree is the number of step chains: one chain for 5 steps, two for
                        // 6 or 7, three for 8.
                        if (processCount == 5)
                        {
                            processRangeDegree = 1;
                        }
                        else if (processCount > 5 && processCount <= 7)
                        {
                            processRangeDegree = 2;
                        }
                        else
                        {
                            processRangeDegree = 3;
                        }

                        List<StyleProcessDetail> detils = new List<StyleProcessDetail>();
                        StyleProcessDetail d2 = null;
                        StyleProcessDetail d3 = null;
                        // Chain sizes add up to processCount. Chain 0 always has 5 steps. With
                        // degree 2, chain 1 has count - 5 steps (1 or 2). With degree 3, the sizes
                        // are 5, 2 and 8 - 5 - 2 = 1. For example, 7 steps split into 5 and 2.
                        for (int j = 0; j < processRangeDegree; j++)
                        {
                            int size = processRangeRoughDifference;
                            if (j == 1 && processRangeDegree == 2)
                            {
                                size = processCount - processRangeRoughDifference;
                            }
                            else if (j == 1 && processRangeDegree == 3)
                            {
                                size = 2;
                            }
                            else if (j == 2 && processRangeDegree == 3)
                            {
                                size = processCount - processRangeRoughDifference - 2;
                            }


                            for (int z = 0; z < size; z++)
                            {
                                // Once the style's time is used up, this chain stops, and any
                                // later chain also stops at its first step, so a style can end up
                                // with fewer than processCount steps.
                                if (time <= 0)
                                {
                                    break;
                                }

                                StyleProcessDetail detail = new StyleProcessDetail()
                                {
                                    Name = "Sewing" + k,
                                    Description = "Sewing " + k,
                                    Style = style
                                };
                                // Each new step in chain 1 or 2 replaces the one before, so d2 and
                                // d3 end up as the last step of their chain.
                                if (j == 1)
                                {
                                    d2 = detail;
                                }
                                else if (j == 2)
                                {
                                    d3 = detail;
                                }
                                style.SewingDetails.Add(detail);

                                // detils is one flat list across all chains, so the entry two from
                                // the end is the step just before this one in the same chain. The
                                // first step of each chain is skipped by the z > 0 test, so it
                                // gets no predecessor here, and each chain forms a simple
                                // sequence.
                                detils.Add(detail);
                                if (z > 0)
                                {
                                    detail.PreProcessDetails.Add(detils[detils.Count - 2]);
                                }

                                // Each step takes the even share plus or minus 2, and is cut down
                                // to whatever time remains. For example, with standard time 30 and
                                // 6 steps, each step takes 3 to 7 until the 30 is used up.
                                double tempProcessTime = processTime - 2 + 4 * random.NextDouble();
                                // Scaling to 0–1000 and taking the remainder modulo the 4 types
                                // gives an index from 0 to 3. For example, r = 0.4567 gives 456.7
                                // % 4 = 0.7, which casts to 0.
                                int randIndex = (int)((random.NextDouble() * 1000) % equipmentTypes.Count());
                                EquipmentType randType = equipmentTypes[randIndex];
                                if (time < tempProcessTime)
                                {
                                    tempProcessTime = time;
                                }

                                var eqtime = new EquipmentProcessTime()
                                {
                                    EquipmentType = randType,
                                    ProcessDetail = detail,
                                    StandardTime = tempProcessTime
                                };

                                equipmentProcessTimes.Add(eqtime);
                                // Subtracting every step keeps the sum of step times at or below
                                // the style's standard time.
                                time = time - tempProcessTime;
                                k++;
                            }
                        }


                        // Indices 1 to 3 lie inside the first chain of 5 steps. The end of chain 2
                        // or 3 becomes a predecessor of one of those steps, which joins the side
                        // chains into the main sequence.
                        int idx1 = (int)(1 + random.NextDouble() * 3);
                        int idx2 = (int)(1 + random.NextDouble() * 3);
                        if (d2 != null && processRangeDegree > 1)
                        {
                            detils[idx1].PreProcessDetails.Add(d2);
                        }
                        if (d3 != null && processRangeDegree > 2)
                        {
                            detils[idx2].PreProcessDetails.Add(d3);
                        }
                    }
                    else
                    {
                        // Orders past styleNumber reuse earlier styles without creating steps or
                        // equipment times again.
                        style = styles[i - styleNumber];
                    }

                    int customeIndex = i % customers.Count;
                    Customer customer = customers[customeIndex];
                    var quantity = (int)(equipmentTypeMaxCount - 1800 + 3600 * random.NextDouble());

                    CustomerOrder dl = new CustomerOrder()
                    {
                        Comments = "Order " + i,
                        Customer = customer,
                        Style = style,
                        Quantity = quantity,
                        RequestDeliveryDate = dlDate,
                        AssignmentStatus = OrderAssignmentStatus.Todo,
                        ProcessStatus = OrderProcessStatus.NotStart,
                        Firm = random.NextDouble() < 0.2 ? false : true,
                        ReadyToProcessDate = readyToProcessDate
                    };

                    orders.Add(dl);
                }

                // The sewing steps are reachable through each style's SewingDetails, and the
                // equipment times point at those steps and at the equipment types. Adding these
                // three lists covers the whole order-side graph.
                db.Styles.AddRange(styles);
                db.Orders.AddRange(orders);
                db.EquipmentProcessTimes.AddRange(equipmentProcessTimes);



                //Create CuttingCenter
                double latitude = 35;
                // Cutting centers are placed uniformly inside the box from latitude 35 to 35.2 and
                // longitude 113.6 to 113.8.
                double latitude2 = 35.2;
                double longitude = 113.6;
                double longitude2 = 113.8;
                int cuttingCenterCount = 10;

                List<CuttingCenter> cuttingCenters = new List<CuttingCenter>();
                for (int i = 0; i < cuttingCenterCount; i++)
                {
                    double latTemp = latitude + random.NextDouble() * (latitude2 - latitude);
                    double lngTemp = longitude + random.NextDouble() * (longitude2 - longitude);
                    CuttingCenter center = new CuttingCenter()
                    {
                        Name = "Center " + i,
                        Description = "Center " + i,
                        Latitude = latTemp,
                        Longitude = lngTemp,
                        Region = regions[0],
                        WorkCalendar = wc
                    };
                    cuttingCenters.Add(center);
                }


                // With 10 centers, 7 workshops each and 4 lines per workshop, the loops below
                // create 70 workshops and 280 lines. workerCountMean is also used as the number of
                // machines per line, which gives 5600 machines.
                int workShopCount = 7;
                int lineCount = 4;
                int workerCountMean = 20;
                int workerCountRangeDifference = 20;
                int lineCountRoughDifference = 2;
                double latitudeRange = 0.03;
                double longitudeRange = 0.03;
                // These counters run across all centers, so workshop and equipment names stay
                // unique across the whole data set.
                int workshopNameId = 0;
                int equipmentNameId = 0;
                for (int i = 0; i < cuttingCenters.Count; i++)
                {
                    var center = cuttingCenters[i];

                    for (int j = 0; j < workShopCount; j++)
                    {
                        // Each workshop sits within ±0.03 degrees of its center in both
                        // directions.
                        double randLatitude = center.Latitude - latitudeRange + random.NextDouble() * 2 * latitudeRange;
                        double randLongitude = center.Longitude - longitudeRange + random.NextDouble() * 2 * longitudeRange;

                        int randEquipIdx = random.Next(workerCountMean * 4);
                        // Every machine in a workshop gets this one type. Workshop positions 0 and
                        // 4 share type 0, 1 and 5 share type 1, and so on.
                        EquipmentType equipType = equipmentTypes[j % (equipmentTypes.Count)];

                        Workshop workshop = new Workshop()
                        {
                            Name = "Workshop " + workshopNameId,
                            Description = "Workshop " + workshopNameId,
                            Latitude = randLatitude,
                            Longitude = randLongitude,
                            Region = regions[0],
                        };
                        workshopNameId++;

                        for (int m = 0; m < lineCount; m++)
                        {
                            double randomWorker = random.NextDouble();
                            // 20 - 2/2 + 2r rounds to 19, 20 or 21 workers. For example, r = 0.3
                            // gives 19.6, which rounds to 20.
                            int numberOfWorker = (int)Math.Round(workerCountRangeDifference - lineCountRoughDifference / 2.0 + lineCountRoughDifference * randomWorker, 0);
                            ProductionLine line = new ProductionLine()
                            {
                                NumberOfWorkers = numberOfWorker,

                            };
                            currentTime = DateTime.Now;
                            currentTime = currentTime.AddDays(1);
                            // Taking .Date of the time one day from now makes every line ready at
                            // midnight tomorrow.
                            line.ReadyTime = currentTime.Date;
                            workshop.Lines.Add(line);

                            for (int l = 0; l < workerCountMean; l++)
                            {
                                // Each machine records the workshop as its CurrentLocation and
                                // also belongs to the line's CurrentEquipments, so it is linked to
                                // both.
                                Equipment equipment = new Equipment()
                                {
                                    CurrentLocation = workshop,
                                    Name = "E" + equipmentNameId,
                                    Description = "Equipment " + equipmentNameId,
                                    IsAvailable = true,
                                    EquipmentType = equipType
                                };
                                line.CurrentEquipments.Add(equipment);
                                equipmentNameId++;
                            }
                        }

                        center.Workshops.Add(workshop);
                    }
                }
                // Adding the centers also adds their workshops, lines and equipment through the
                // object graph.
                db.CuttingCenters.AddRange(cuttingCenters);


                List<LineEfficiency> leffs = new List<LineEfficiency>();
                // Creates one efficiency row per line per style group, which gives 280 × 4 = 1120
                // rows.
                foreach(var center in cuttingCenters)
                {
                    foreach(var work in center.Workshops.ToList())
                    {
                        foreach(var line in work.Lines)
                        {
                            foreach(var grp in styleGroups)
                            {
                                double gr = random.NextDouble();
                                currentTime = DateTime.Now;
                                LineEfficiency le = new LineEfficiency()
                                {
                                    Line = line,
                                    StyleGroup = grp,
                                    StartDate = currentTime.AddMonths(-12),
                                    Efficiency = 0.7 + gr * 0.5,
                                };
                                leffs.Add(le);
                            }
                        }
                    }
                }
                db.LineEfficiency.AddRange(leffs);


                // This single call writes every entity added above. Any data generated earlier
                // exists only in memory until it runs.
                db.SaveChanges();
            }
        }
    
        
    }
}
