/*
 * Fills a manufacturing database with mock data through an Entity Framework context, and also
 * provides a great-circle distance helper. CreateManyMockData_Backup builds a whole data set in
 * one pass and saves it once: regions, a work calendar, customers, delivery locations, style
 * groups, equipment types, styles with linked process details, orders, and cutting centers holding
 * workshops, lines and equipment, plus line efficiencies. The other seeding methods add to rows
 * that must already be saved. CreateConfigurationData reads a region, CreateManyMockData_2 adds
 * workshops to saved cutting centers, CreateManyMockData_3 adds lines to those workshops, and
 * CreateManyMockData_4 adds efficiencies for those lines, so each needs what the one before it
 * wrote. Each method opens and disposes its own context and commits with a single SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using LostNFoundServer;

namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Objects are linked only through navigation properties, and only the root collections are
        /// added to DbSets. Adding a root marks every object reachable from it as added, so the
        /// single SaveChanges at the end also inserts nested workshops, lines, equipment and
        /// process details. Random is unseeded, so each run gives different values.
        /// </summary>
        private static void CreateManyMockData_Backup()
        {
            // Nothing reaches the database until SaveChanges at the end of this block; the context
            // is disposed when the block exits.
            using (ManufacturingContext db = new ManufacturingContext())
            {
                // The order is relied on later: Henan at index 0 is the region given to every
                // cutting center and workshop, and indexes 1 to 4 are paired with the delivery
                // locations.
                string[] regionNames =
                {
                    "Henan",
                    "East China",
                    "Europe",
                    "USA",
                    "Japan"
                };

                List<Region> regions = new List<Region>();
                foreach (string regionName in regionNames)
                {
                    Region region = new Region
                    {
                        Name = regionName,
                        Description = regionName,
                    };
                    regions.Add(region);
                }
                // AddRange only stages the regions, and keys are assigned at save time, so later
                // objects refer to them by object reference rather than by id.
                db.Regions.AddRange(regions);

                #region Work Calendar
                // The calendar collects weekly days off, yearly holidays, regular shifts and dated
                // exceptions, and is shared by all cutting centers created below.
                WorkCalendar workCalendar = new WorkCalendar();
                workCalendar.Name = "China Work Calendar";

                //weekend
                workCalendar.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Sunday);
                // Days are stored as the int value of DayOfWeek, so Sunday is 0 and Saturday is 6.
                workCalendar.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Saturday);

                //normal Hollidays
                Holliday newYear = new Holliday
                {
                    Name = "NewYearDay",
                    Description = "New Year Day",
                    Month = 1,
                    Date = 1,
                    ContinueDays = 1
                };
                // Holidays are given as a month and a day of month with no year, so they recur
                // every year; ContinueDays gives the run length from that date.
                workCalendar.Hollidays.Add(newYear);

                Holliday memoryDay = new Holliday
                {
                    Name = "MemoryDay",
                    Description = "Memory Day",
                    Month = 4,
                    Date = 5,
                    ContinueDays = 1
                };
                workCalendar.Hollidays.Add(memoryDay);

                Holliday mayDay = new Holliday
                {
                    Name = "MayDay",
                    Month = 5,
                    Date = 1,
                    ContinueDays = 1
                };
                workCalendar.Hollidays.Add(mayDay);

                Holliday nationalDay = new Holliday
                {
                    Name = "NationalDay",
                    Description = "National Day",
                    Month = 10,
                    Date = 1,
                    ContinueDays = 3
                };
                // National Day is the only holiday here with ContinueDays above 1.
                workCalendar.Hollidays.Add(nationalDay);

                //work time
                WorkingShift morningShift = new WorkingShift
                {
                    Name = "MorningShift",
                };
                morningShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                // Start and end are hours of the day held as doubles, so 8.5 to 12.5 is a
                // four-hour block.
                morningShift.StartTime = 8.5;
                morningShift.EndTime = 12.5;
                workCalendar.NormalWorkingPeriods.Add(morningShift);

                var afternoonShift = new WorkingShift
                {
                    Name = "AfternoonShift",
                };
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                afternoonShift.StartTime = 14.5;
                afternoonShift.EndTime = 18.5;
                // At 14.5 to 18.5 the afternoon block is also four hours and leaves a two-hour gap
                // after the morning shift.
                workCalendar.NormalWorkingPeriods.Add(afternoonShift);

                WorkingShift overtimeShift = new WorkingShift
                {
                    Name = "OvertimeShift",
                    Overtime = true
                };
                // Unlike the two regular shifts, the overtime shift runs only on Monday and
                // Wednesday, from 19 to 23, and is flagged with Overtime.
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                overtimeShift.StartTime = 19;
                overtimeShift.EndTime = 23;
                workCalendar.NormalWorkingPeriods.Add(overtimeShift);

                #region special work time
                // 春节前后2天不工作
                WorkingShift springFestivalDelay = new WorkingShift
                {
                    Name = "Chinese New Year Morning Shift",
                    StartTime = 8.5,
                    EndTime = 12.5
                };
                // Dated shifts fill SpecialDates instead of DayOfWeek, and they carry the same
                // hours as the regular morning and afternoon shifts.
                springFestivalDelay.SpecialDates.Add(new DateTime(2019, 2, 4));
                springFestivalDelay.SpecialDates.Add(new DateTime(2019, 2, 5));
                springFestivalDelay.SpecialDates.Add(new DateTime(2019, 2, 6));
                springFestivalDelay.SpecialDates.Add(new DateTime(2019, 2, 7));
                // Both dated shifts go into SpecialNoneWorkingPeriods rather than
                // NormalWorkingPeriods, so their hours are listed as non-working on the four
                // dates.
                workCalendar.SpecialNoneWorkingPeriods.Add(springFestivalDelay);
                WorkingShift afternoonshift = new WorkingShift
                {
                    Name = "Chinese New Year Afternoon Shift",
                    StartTime = 14.5,
                    EndTime = 18.5
                };
                afternoonshift.SpecialDates.Add(new DateTime(2019, 2, 4));
                afternoonshift.SpecialDates.Add(new DateTime(2019, 2, 5));
                afternoonshift.SpecialDates.Add(new DateTime(2019, 2, 6));
                afternoonshift.SpecialDates.Add(new DateTime(2019, 2, 7));
                workCalendar.SpecialNoneWorkingPeriods.Add(afternoonshift);
                #endregion work time

                // Adding the calendar also stages its holidays and shifts, since they are
                // reachable from it.
                db.WorkCalendars.Add(workCalendar);
                #endregion work calendar

                #region Customer
                string[] customerNames =
                {
                    "Tristate",
                    "YGM",
                    "Adidas",
                    "Polo",
                    "Neighbohood"
                };

                // Orders later pick a customer by i % 5, so the five customers share the orders in
                // turn.
                var customers = new List<Customer>();
                foreach (string customerName in customerNames)
                {
                    Customer customer = new Customer
                    {
                        Name = customerName
                    };
                    customers.Add(customer);
                }
                db.Customers.AddRange(customers);
                #endregion Customer

                #region delevery location
                string[] locationNames =
                {
                    "Shanghai",
                    "Paris",
                    "NY",
                    "Tokyo"
                };
                // The latitude and longitude arrays are read by the same index as locationNames,
                // so all three must keep the same length and order.
                double[] latitudes =
                {
                    31.2304,
                    48.8566,
                    40.7128,
                    35.6895
                };
                double[] longitudes =
                {
                    121.4737,
                    2.3522,
                    -74.0059,
                    139.6917
                };

                var deliveryLocations = new List<DeliveryLocation>();
                // The loop goes over the four location names and pairs each with the region one
                // index further on, past the inland region Henan. The regions after it must therefore
                // be listed in the same order as the locations, with at least one region more.
                for (int i = 0; i < locationNames.Length; i++)
                {
                    var region = regions[i + 1];
                    DeliveryLocation deliveryLocation = new DeliveryLocation
                    {
                        Name = locationNames[i],
                        Region = region,
                        Latitude = latitudes[i],
                        Longitude = longitudes[i],
                    };
                    deliveryLocations.Add(deliveryLocation);
                }
                db.DeliveryLocations.AddRange(deliveryLocations);
                #endregion delevery location

                #region styleGroup
                string[] styleGroupNames =
                {
                    "Shirt",
                    "Short Pant",
                    "Long Pant",
                    "Trouser",
                };
                // Styles take their group as i % 4, and one line efficiency is later made for each
                // group on each line.
                var styleGroups = new List<StyleGroup>();
                foreach (string styleGroupName in styleGroupNames)
                {
                    StyleGroup styleGroup = new StyleGroup
                    {
                        Name = styleGroupName,
                        Description = styleGroupName
                    };
                    styleGroups.Add(styleGroup);
                }
                db.StyleGroups.AddRange(styleGroups);
                #endregion styleGroup

                #region equipmentType
                string[] equipmentTypeNames =
                {
                    "Big Sewing Machine",
                    "Medium Sewing Machine",
                    "Small Sewing Machine",
                    "Tiny Sewing Machine"
                };
                // Equipment and process times pick a type by a random index taken modulo the
                // count, so every type in this list can be chosen.
                var equipmentTypes = new List<EquipmentType>();
                foreach (string equipmentTypeName in equipmentTypeNames)
                {
                    EquipmentType equipmentType = new EquipmentType
                    {
                        Name = equipmentTypeName,
                        Description = equipmentTypeName
                    };
                    equipmentTypes.Add(equipmentType);
                }
                db.EquipmentTypes.AddRange(equipmentTypes);
                #endregion equipmentType

                Random rd = new Random();

                // One order is made per index up to styleCount. The first hasDefinedCount indexes
                // each get a new style, and the remaining 200 reuse styles 0 to 199.
                int styleCount = 6000;
                int hasDefinedCount = 5800;
                // simpleDuration is the centre of each style's standard time, which is drawn from
                // 25 to just under 35.
                double simpleDuration = 30;
                int styleAmount = 2200;
                // With these two values the number of process details per style is drawn from 5 to
                // 8, and detailFlowBranchCount is the length of the main chain.
                int minDetailCount = 7;
                int detailFlowBranchCount = 5;
                // The value is reset for every defined style before use. It counts the passes that
                // build details: the main chain plus zero, one or two branches.
                int equipmentRepeat = 1;
                var styles = new List<Style>();
                var customerOrders = new List<CustomerOrder>();
                var equipmentProcessTimes = new List<EquipmentProcessTime>();

                // The base date is taken once, so every order is dated from the same moment, 10
                // days from now.
                DateTime requOrderDeliveryDate = DateTime.Now.AddDays(10);
                // The counter is shared by all styles, so detail names stay unique across the
                // whole data set.
                int processCount = 0;
                for (int i = 0; i < styleCount; i++)
                {
                    DateTime requestDeliveryDate;
                    // Orders fall into blocks of 1000, one month apart. For example, i = 2500
                    // lands in the third block, so its date is now plus 10 days, plus 2 months,
                    // plus 10 to 40 days.
                    if (i < 1000)
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddDays(10 + 30 * rd.NextDouble());
                    }
                    else if (i >= 1000 && i < 2000)
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddMonths(1).AddDays(10 + 30 * rd.NextDouble());
                    }
                    else if (i >= 2000 && i < 3000)
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddMonths(2).AddDays(10 + 30 * rd.NextDouble());
                    }
                    else if (i >= 3000 && i < 4000)
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddMonths(3).AddDays(10 + 30 * rd.NextDouble());
                    }
                    else if (i >= 4000 && i < 5000)
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddMonths(4).AddDays(10 + 30 * rd.NextDouble());
                    }
                    else
                    {
                        requestDeliveryDate = requOrderDeliveryDate.AddMonths(5).AddDays(10 + 30 * rd.NextDouble());
                    }
                    // Orders become ready 5 to 10 days before their requested delivery.
                    DateTime readyToProcessDate = requestDeliveryDate.AddDays(-5 - (rd.NextDouble() * 5));
                    Style style;
                    if (i < hasDefinedCount)
                    {
                        // pt is drawn from 25 to just under 35 (30 − 5 + 10 × r).
                        double pt = simpleDuration - 5 + 10 * rd.NextDouble();
                        style = new Style
                        {
                            Name = "Style " + i,
                            Description = "Style " + i,
                            StandardTime = pt,
                            Group = styleGroups[i % styleGroups.Count],
                        };
                        styles.Add(style);

                        // rpt holds the standard time not yet handed out. The process times of all
                        // details of the style are taken from it, so they never add up to more
                        // than pt.
                        double rpt = pt;
                        // (int)(5 + 4 × r) truncates to 5, 6, 7 or 8.
                        int detailCount = (int)(minDetailCount - 2 + 4 * rd.NextDouble());
                        double et = pt / detailCount;
                        // A count of 5 gives one pass, 6 or 7 give two passes, and 8 gives three
                        // passes.
                        if (detailCount == detailFlowBranchCount)
                        {
                            equipmentRepeat = 1;
                        }
                        else if (detailCount > detailFlowBranchCount && detailCount <= minDetailCount)
                        {
                            equipmentRepeat = 2;
                        }
                        else
                        {
                            equipmentRepeat = 3;
                        }

                        // Details are kept in creation order: the main chain's five come first,
                        // then any branch details.
                        var sewingDetails = new List<StyleProcessDetail>();
                        StyleProcessDetail firstPreStyleProcessDetail = null;
                        StyleProcessDetail secondPreStyleProcessDetail = null;
                        // Pass 0 always makes 5 details. For example, detailCount 7 gives a second
                        // pass of 7 − 5 = 2, and detailCount 8 gives passes of 5, 2 and 8 − 5 − 2
                        // = 1, so the passes add up to detailCount.
                        for (int index = 0; index < equipmentRepeat; index++)
                        {
                            int loopCount = detailFlowBranchCount;
                            if (index == 1 && equipmentRepeat == 2)
                            {
                                loopCount = detailCount - detailFlowBranchCount;
                            }
                            else if (index == 1 && equipmentRepeat == 3)
                            {
                                loopCount = 2;
                            }
                            else if (index == 2 && equipmentRepeat == 3)
                            {
                                loopCount = detailCount - detailFlowBranchCount - 2;
                            }
                            for (int j = 0; j < loopCount; j++)
                            {
                                // rpt reaches 0 only when an earlier detail was clipped to the
                                // remaining time. After that every remaining iteration, in this
                                // pass and the later ones, breaks at once.
                                if (rpt <= 0)
                                    break;

                                StyleProcessDetail sewingDetail = new StyleProcessDetail
                                {
                                    Name = "Sewing" + processCount,
                                    Description = "Sewing " + processCount,
                                    Style = style,
                                };
                                // The variable is overwritten on each iteration, so after the pass
                                // it holds the last detail of that branch.
                                if (index == 1)//if two braches
                                {
                                    firstPreStyleProcessDetail = sewingDetail;
                                }
                                else if (index == 2)
                                {
                                    secondPreStyleProcessDetail = sewingDetail;
                                }
                                style.SewingDetails.Add(sewingDetail);
                                sewingDetails.Add(sewingDetail);
                                // The entry two from the end is the detail made just before this
                                // one in the same pass, which chains each pass in order. The first
                                // detail of a pass gets no predecessor here.
                                if (j > 0)
                                {
                                    sewingDetail.PreProcessDetails.Add(sewingDetails[sewingDetails.Count - 2]);
                                }

                                // et is pt divided by 5 to 8, so it is at least 25 / 8 = 3.125.
                                // That makes ept at least 1.125, so a drawn time is never
                                // negative.
                                double ept = et - 2 + 4 * rd.NextDouble();
                                // (int)(r × 1000) runs from 0 to 999, and the modulo turns it into
                                // a type index from 0 to 3.
                                int equipmentTypeIndex = (int)(rd.NextDouble() * 1000) % equipmentTypes.Count();
                                EquipmentType et0 = equipmentTypes[equipmentTypeIndex];
                                // Clipping the last time to what remains keeps the total of the
                                // detail times at pt or below.
                                if (rpt < ept)
                                {
                                    ept = rpt;
                                }
                                var equipmentProcessTime = new EquipmentProcessTime
                                {
                                    EquipmentType = et0,
                                    ProcessDetail = sewingDetail,
                                    StandardTime = ept
                                };
                                equipmentProcessTimes.Add(equipmentProcessTime);
                                rpt -= ept;
                                processCount++;
                            }
                        }

                        // Each draw truncates to 1, 2 or 3, an index into the main chain that pass
                        // 0 built.
                        int brach1PreDetailId = (int)(1 + (rd.NextDouble() * 3));
                        int brach2PreDetailId = (int)(1 + (rd.NextDouble() * 3));
                        // The end of a branch becomes an extra predecessor of a main-chain detail.
                        // For example, an index of 2 makes the third main detail wait on the last
                        // detail of branch 1.
                        if (firstPreStyleProcessDetail != null && equipmentRepeat > 1)
                        {
                            sewingDetails[brach1PreDetailId].PreProcessDetails.Add(firstPreStyleProcessDetail);
                        }
                        if (secondPreStyleProcessDetail != null && equipmentRepeat > 2)
                        {
                            sewingDetails[brach2PreDetailId].PreProcessDetails.Add(secondPreStyleProcessDetail);
                        }
                    }
                    else
                    {
                        // Indexes 5800 to 5999 map to styles 0 to 199, so no new process details
                        // or times are made for these orders.
                        style = styles[i - hasDefinedCount];
                    }
                    int customerIndex = i % customers.Count;
                    var customer = customers[customerIndex];
                    // (int)(400 + 3600 × r) gives a quantity from 400 to 3999.
                    int quanitity = (int)(styleAmount - 1800 + 3600 * rd.NextDouble());
                    CustomerOrder customerOrder = new CustomerOrder
                    {
                        Comments = "Order " + i,
                        Customer = customer,
                        Style = style,
                        Quantity = quanitity,
                        RequestDeliveryDate = requestDeliveryDate,
                        AssignmentStatus = OrderAssignmentStatus.UnAssigned,
                        ProcessStatus = OrderProcessStatus.UnStarted,
                        Firm = rd.NextDouble() < 0.2 ? false : true,
                        ReadyToProcessDate = readyToProcessDate
                    };
                    customerOrders.Add(customerOrder);
                }
                // Adding the styles also stages their sewing details, which the equipment process
                // times point to as well.
                db.Styles.AddRange(styles);
                db.Orders.AddRange(customerOrders);
                db.EquipmentProcessTimes.AddRange(equipmentProcessTimes);

                #region Cutting Center
                // Cutting centers are placed at random inside this box, which is the same box used
                // for the potential centers in CreateConfigurationData.
                double minLatitude = 35.0;
                double maxLatitude = 35.2;
                double minLongitude = 113.6;
                double maxLongitude = 113.8;

                int cuttingCenterCount = 10;
                var cuttingCenters = new List<CuttingCenter>();
                for (int i = 0; i < cuttingCenterCount; i++)
                {
                    double latitude = minLatitude + rd.NextDouble() * (maxLatitude - minLatitude);
                    double longitude = minLongitude + rd.NextDouble() * (maxLongitude - minLongitude);
                    // Every center gets the first region, Henan, and shares the one calendar built
                    // above.
                    CuttingCenter cuttingCenter = new CuttingCenter
                    {
                        Name = "Center " + i.ToString(),
                        Description = "Center " + i.ToString(),
                        Latitude = latitude,
                        Longitude = longitude,
                        Region = regions[0],
                        WorkCalendar = workCalendar
                    };
                    cuttingCenters.Add(cuttingCenter);
                }

                int workshopCount = 7;
                int lineCountPerWorkshopMean = 4;
                int workerPerLineMean = 20;
                int equipmentPerLineMean = 20;
                // Despite its name, this value sets the spread of workers per line, not the line
                // count. The loop below always makes exactly lineCountPerWorkshopMean lines.
                int lineCountPerWorkshopStdDev = 2;
                double workshopLatDelta = 0.03;
                double workshopLonDelta = 0.03;
                // Both counters run across all centers, so workshop and equipment names are unique
                // across the data set.
                int workshopIndex = 0;
                int equipmentIndex = 0;
                for (int i = 0; i < cuttingCenters.Count; i++)
                {
                    CuttingCenter currentCC = cuttingCenters[i];
                    for (int j = 0; j < workshopCount; j++)
                    {
                        // Each workshop lies within ±0.03 degrees of its center in both latitude
                        // and longitude.
                        double wsLatitude = currentCC.Latitude - workshopLatDelta + rd.NextDouble() * 2 * workshopLatDelta;
                        double wsLongitude = currentCC.Longitude - workshopLonDelta + rd.NextDouble() * 2 * workshopLonDelta;
                        Workshop workshop = new Workshop()
                        {
                            Name = "Workshop " + workshopIndex,
                            Description = "Workshop " + workshopIndex,
                            Latitude = wsLatitude,
                            Longitude = wsLongitude,
                            Region = regions[0]
                        };
                        workshopIndex++;
                        for (int k = 0; k < lineCountPerWorkshopMean; k++)
                        {
                            double workerNumberRandom = rd.NextDouble();
                            // Round(20 − 1 + 2 × r) gives 19, 20 or 21 workers.
                            int workerNumber = (int)Math.Round(workerPerLineMean - (double)lineCountPerWorkshopStdDev / 2 + (double)lineCountPerWorkshopStdDev * workerNumberRandom, 0);
                            var cuttingLine = new ProductionLine
                            {
                                NumberOfWorkers = workerNumber
                            };
                            cuttingLine.ReadyTime = DateTime.Now.AddDays(1).Date; //今天加一天的日期 然后刨除时间 所以是第二天
                            workshop.Lines.Add(cuttingLine);

                            for (int p = 0; p < equipmentPerLineMean; p++)
                            {
                                // rd.Next(80) returns 0 to 79, and the modulo below reduces it to
                                // one of the 4 equipment types.
                                int equipmentIndexTmp = rd.Next(equipmentPerLineMean * 4);
                                Equipment equipment = new Equipment
                                {
                                    CurrentLocation = workshop,
                                    Name = "E" + equipmentIndex,
                                    Description = "Equipment " + equipmentIndex,
                                    IsAvailable = true,
                                    EquipmentType = equipmentTypes[equipmentIndexTmp % equipmentTypes.Count()]
                                };
                                cuttingLine.CurrentEquipments.Add(equipment);
                                equipmentIndex++;
                            }
                        }
                        // The workshop is attached only after its lines and equipment are built,
                        // and everything reachable from the centers is inserted when they are
                        // added.
                        currentCC.Workshops.Add(workshop);
                    }
                }
                db.CuttingCenters.AddRange(cuttingCenters);
                #endregion Cutting Center

                #region LineEfficiency
                // One record is made per line per style group: 280 lines × 4 groups = 1120
                // records. Each efficiency is drawn from 0.7 to just under 1.2 and starts 12
                // months before now.
                var lineEfficiencyList = new List<LineEfficiency>();
                foreach (var cuttingCenter in cuttingCenters)
                {
                    var workshopArray = cuttingCenter.Workshops.ToList();
                    foreach (var workshop in workshopArray)
                    {
                        var lines = workshop.Lines;
                        foreach (var line in lines)
                        {
                            foreach (var styleGroup in styleGroups)
                            {
                                double randomEfficiency = rd.NextDouble();
                                var lineEfficiency = new LineEfficiency
                                {
                                    Line = line,
                                    StyleGroup = styleGroup,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                    Efficiency = 0.7 + randomEfficiency * 0.5
                                };
                                lineEfficiencyList.Add(lineEfficiency);
                            }
                        }
                    }
                }
                db.LineEfficiency.AddRange(lineEfficiencyList);
                #endregion LineEfficiency

                // Everything staged above is written by this one call.
                db.SaveChanges();
            }
        }



        /// <summary>
        /// Needs at least one saved region. Regions.First() throws InvalidOperationException on an
        /// empty table, and it runs a query for each object created.
        /// </summary>
        private static void CreateConfigurationData()
        {
            using (ManufacturingContext db = new ManufacturingContext())
            {
                #region storage location
                string[] storageLocationNames =
                {
                    "Storage1",
                    "Storage2",
                    "Storage3"
                };
                // The coordinate arrays are read by the counter i in step with
                // storageLocationNames, so all three must have the same length.
                double[] latitudes =
                {
                        35.19,
                        35.02,
                        35.09
                    };
                double[] longitues =
                {
                        113.77,
                        113.62,
                        113.70
                    };
                var storageLocations = new List<StorageLocation>();
                int i = 0;
                foreach (string storageLocationName in storageLocationNames)
                {
                    StorageLocation storageLocation = new StorageLocation
                    {
                        Name = storageLocationName,
                        Region = db.Regions.First(),
                        Latitude = latitudes[i],
                        Longitude = longitues[i]
                    };
                    storageLocations.Add(storageLocation);
                    i++;
                }
                db.StorageLocations.AddRange(storageLocations);
                #endregion storage location

                #region Potential Cutting Center
                double minLatitude = 35.0;
                double maxLatitude = 35.2;
                double minLongitude = 113.6;
                double maxLongitude = 113.8;
                // Twenty potential centers are placed at random in the cutting-center box, each
                // with a capacity from 60 to just under 80.
                int cuttingCenterCount = 20;

                Random rd = new Random();
                var cuttingCenters = new List<PotentialCuttingCenter>();
                for (int centerIndex = 0; centerIndex < cuttingCenterCount; centerIndex++)
                {
                    double latitude = minLatitude + rd.NextDouble() * (maxLatitude - minLatitude);
                    double longitude = minLongitude + rd.NextDouble() * (maxLongitude - minLongitude);
                    double capacity = 60 + 20 * rd.NextDouble();

                    PotentialCuttingCenter cuttingCenter = new PotentialCuttingCenter
                    {
                        Name = "Center " + centerIndex.ToString(),
                        Description = "Center " + centerIndex.ToString(),
                        Latitude = latitude,
                        Longitude = longitude,
                        Region = db.Regions.First(),
                        Capacity = capacity
                    };
                    cuttingCenters.Add(cuttingCenter);
                }

                // The potential centers and the storage locations are written together by the
                // SaveChanges below.
                db.PotentialCuttingCenters.AddRange(cuttingCenters);

                #endregion Potential Cutting Center

                db.SaveChanges();
            }
        }


        /// <summary>
        /// Adds line efficiencies for lines already saved. With the fixed seed 23, the same lines
        /// in the same order get the same efficiencies on every run. Each run adds a full new set
        /// of rows and does not replace earlier ones.
        /// </summary>
        private static void CreateManyMockData_4()
        {
            using (ManufacturingContext db = new ManufacturingContext())
            {
                Random rd = new Random(23);

                #region LineEfficiency
                var lineEfficiencyList = new List<LineEfficiency>();
                // Include loads each center's workshops together with their lines, so the loops
                // below walk collections that are already loaded.
                var cuttingCenters = db.CuttingCenters.Include(cc => cc.Workshops.Select(ws => ws.Lines)).ToList();
                var styleGroups = db.StyleGroups.ToList();
                foreach (var cuttingCenter in cuttingCenters)
                {
                    foreach (var workshop in cuttingCenter.Workshops.ToList())
                    {
                        foreach (var line in workshop.Lines)
                        {
                            // As in the backup method, this makes one record per line and style
                            // group, with an efficiency from 0.7 to just under 1.2.
                            foreach (var styleGroup in styleGroups)
                            {
                                double randomEfficiency = rd.NextDouble();
                                LineEfficiency lineEfficiency = new LineEfficiency
                                {
                                    Line = line,
                                    StyleGroup = styleGroup,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                    Efficiency = 0.7 + randomEfficiency * 0.5
                                };
                                lineEfficiencyList.Add(lineEfficiency);
                            }
                        }
                    }
                }
                db.LineEfficiency.AddRange(lineEfficiencyList);
                #endregion LineEfficiency

                db.SaveChanges();
            }
        }
        /// <summary>
        /// Adds three lines to every saved workshop, each with 19, 20 or 21 set as NumberOfWorkers
        /// from Round(19 + 2 × r). The fixed seed 23 repeats the same counts on every run.
        /// </summary>
        private static void CreateManyMockData_3()
        {
            using (ManufacturingContext db = new ManufacturingContext())
            {
                int equipmentNumberPerLineMean = 20;
                int equipmentNumberPerLineStdDev = 2;
                Random rd = new Random(23);

                // FirstOrDefault returns null when no calendar is saved, and the new lines then
                // get no calendar.
                var workCalendar = db.WorkCalendars.FirstOrDefault();
                var workshop = db.CuttingCenters.Include("Workshops").FirstOrDefault().Workshops.FirstOrDefault();
                var cuttingCenters = db.CuttingCenters.ToList();
                foreach (var cuttingCenter in cuttingCenters)
                {
                    // The workshops of each center are copied to a list before lines are added to
                    // them.
                    var workshops = cuttingCenter.Workshops.ToList();
                    foreach (var ws in workshops)
                    {
                        for (int i = 0; i < 3; i++)//each workshop has three lines
                        {
                            double equipmentNumberRandom = rd.NextDouble();
                            var equipmentCount = (int)Math.Round(equipmentNumberPerLineMean - (double)equipmentNumberPerLineStdDev / 2 + (double)equipmentNumberPerLineStdDev * equipmentNumberRandom, 0);
                            var cuttingLine = new ProductionLine
                            {
                                NumberOfWorkers = equipmentCount, //equipment count
                                WorkCalendar = workCalendar
                            };
                            // The workshop is tracked by this context, so adding to its Lines
                            // makes the new line an insert on save.
                            ws.Lines.Add(cuttingLine);
                        }
                    }
                }


                db.SaveChanges();
            }
        }

        /// <summary>
        /// Adds five workshops to every saved cutting center, each within ±0.01 degrees of the
        /// center. workshopIndex starts at 0 on every call, so a second call repeats the same
        /// names.
        /// </summary>
        private static void CreateManyMockData_2()
        {
            using (ManufacturingContext db = new ManufacturingContext())
            {
                double latDelta = 0.01;
                double lonDelta = 0.01;
                Random rd = new Random();
                // Both lookups return the first row found, or null when the table is empty.
                var workCalendar = db.WorkCalendars.FirstOrDefault();
                var region = db.Regions.FirstOrDefault();
                var cuttingCenters = db.CuttingCenters.ToList();
                int workshopIndex = 0;
                for (int i = 0; i < cuttingCenters.Count; i++)
                {
                    CuttingCenter cuttingCenter = cuttingCenters[i];
                    for (int j = 0; j < 5; j++)
                    {
                        double latitude = cuttingCenter.Latitude - latDelta + rd.NextDouble() * 2 * latDelta;
                        double longitude = cuttingCenter.Longitude - lonDelta + rd.NextDouble() * 2 * lonDelta;
                        cuttingCenter.Workshops.Add(new Workshop
                        {
                            Name = "Workshop " + workshopIndex,
                            Description = "Workshop " + workshopIndex,
                            Latitude = latitude,
                            Longitude = longitude,
                            Region = region,
                            WorkCalendar = workCalendar
                        }
                        );
                        workshopIndex++;
                    }
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the great-circle distance between two points given in degrees, using the
        /// spherical law of cosines.
        /// </summary>
        private static double CalcDistance(double lat1, double lon1, double lat2, double lon2, string unit)
        {
            double radlat1 = (Math.PI * lat1 / 180);
            double radlat2 = (Math.PI * lat2 / 180);
            double theta = lon1 - lon2;
            double radtheta = (Math.PI * theta / 180);
            double dist;
            // This is the cosine of the central angle between the two points.
            dist = Math.Sin(radlat1) * Math.Sin(radlat2) + Math.Cos(radlat1) * Math.Cos(radlat2) * Math.Cos(radtheta);
            // Rounding can push the cosine just above 1, where Acos returns NaN. Clamping it makes
            // identical points come out as 0.
            dist = Math.Acos(Math.Min(dist, 1));
            // The angle is turned back from radians to degrees before being scaled to a distance.
            dist = dist * 180 / Math.PI;
            // Each degree of arc becomes 60 × 1.1515 = 69.09 miles. For example, (0, 0) to (0, 1)
            // gives 69.09, and with "K" about 111.19.
            dist = dist * 60 * 1.1515;
            // Units are matched by exact, case-sensitive string comparison. "K" scales to
            // kilometres and "N" to nautical miles, and any other string leaves the result in
            // miles.
            if (unit == "K") { dist = dist * 1.609344; }
            if (unit == "N") { dist = dist * 0.8684; }
            return dist;
        }
    }
}
