/*
 * Starts the program in one of two modes. With no arguments it opens two WCF service hosts,
 * AdvancedPlanning and UserAdmin, and waits for a key. With arguments, the first one names a
 * static non-public method of Program, which is found by reflection and run instead.
 * CreateAccurateData is one such method: it fills a ManufacturingContext with one linked set of
 * regions, a work calendar, customers, styles, orders, cutting centers, workshops, lines,
 * equipment and line efficiencies, and saves them in a single SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using LostNFoundServer;
using System.Data.Entity;


namespace ralvoZa
{
    partial class Program
    {
        /// <summary>
        /// Takes the arguments left after the method name but passes none of them on; it only calls
        /// RunRealTalsaRixProb.
        /// </summary>
        static void Main2(string[] args)
        {
            RunRealTalsaRixProb();
           
        }

        /// <summary>
        /// Main is itself private and static, so the reflection lookup below searches the same kind
        /// of member as Main, Main2 and CreateAccurateData.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // A part is started by its method name; Main2 gets the remaining arguments.
                var part = typeof(Program).GetMethod(args[0], System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                // A method with parameters gets the remaining arguments wrapped in an object
                // array, so the string array arrives as one argument and is not spread out. A
                // method with none gets null. For example, the arguments "CreateAccurateData x"
                // run the seeding method and drop "x".
                part.Invoke(null, part.GetParameters().Length > 0 ? new object[] { args.Skip(1).ToArray() } : null);
                // Returning here keeps a reflection run from also opening the service hosts.
                return;
            }



            // Both hosts are declared outside the try blocks, so a failure in one catch leaves the
            // other host's code to run.
            ServiceHost host = null;
            ServiceHost hostMonitor = null;
            try
            {

               host = new ServiceHost(typeof(AdvancedPlanning));//create a service host object , which accept configuration from app.config
                host.Open();
                 // BaseAddresses[0] needs at least one base address in the configuration. Without
                 // one, this line throws after Open has already succeeded, and the catch below
                 // reports it.
                 System.Console.WriteLine("LostNFound Service Running at : {0}", host.BaseAddresses[0].AbsoluteUri);



            }
            catch (Exception ex)
            {
                // Only the reference is cleared; the message shows the exception text after the
                // service name.
                host = null;
                System.Console.WriteLine("There is an issue with BusinessHeapMap Service" + ex.Message);
            }

            // The UserAdmin host is opened whatever happened to the AdvancedPlanning host above.
            try
            {

                hostMonitor = new ServiceHost(typeof(UserAdmin));//create a service host object , which accept configuration from app.config
                hostMonitor.Open();
                 System.Console.WriteLine("User Admin Service Running at : {0}", hostMonitor.BaseAddresses[0].AbsoluteUri);
                // ReadKey holds the process, and so both open hosts, until a key is pressed. It
                // sits inside this try, so if the UserAdmin host throws first, the wait is skipped
                // and Main ends.
                Console.ReadKey();


            }
            catch (Exception ex)
            {
                hostMonitor = null;
                System.Console.WriteLine("There is an issue with User Admin Service" + ex.Message);
            }




        }

        /// <summary>
        /// Every entity below is only attached to the context until the single SaveChanges at the
        /// end. The Random has no seed, so coordinates, dates, firm flags and efficiencies differ
        /// on each run, while names, counts and standard times stay fixed.
        /// </summary>
        private static void CreateAccurateData()
        {



        // The using block disposes the context when seeding ends, including when SaveChanges
        // throws.
        using (ManufacturingContext context  = new ManufacturingContext())
        {
                // The order of this array matters: index 0 (Henan) is the region of every cutting
                // center and workshop, and the delivery locations take indexes 1 and 2.
                string[] regionNames = { "Henan", "East China", "Europe", "USA", "Japan" };

                List<Region> regionList = new List<Region>();
                foreach (var item in regionNames)
                {
                    Region r = new Region() { Name = item, Description = item };
                    regionList.Add(r);
                }

                context.Regions.AddRange(regionList);




                //create working calendar
                WorkCalendar wc = new WorkCalendar();
                wc.Name = "China Work Calendar";
                // Week days are stored as the integer value of DayOfWeek, so Sunday is 0 and
                // Saturday is 6.
                wc.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Sunday);
                wc.WeeklyNoneWorkingDays.Add((int)DayOfWeek.Saturday);

                // Holidays repeat by month and day of month, with no year. ContinueDays gives
                // their length, and National Day is the only one set to three days.
                var newYear = new Holliday();
                newYear.Name = "NewYearDay";
                newYear.Description = "New Year Day";
                newYear.Month = 1;
                newYear.Date = 1;
                newYear.ContinueDays = 1;
                wc.Hollidays.Add(newYear);

                var memoryDay = new Holliday();
                memoryDay.Name = "MemoryDay";
                memoryDay.Description = "Memory Day";
                memoryDay.Month = 4;
                memoryDay.Date = 5;
                memoryDay.ContinueDays = 1;
                wc.Hollidays.Add(memoryDay);

                var mayDay = new Holliday();
                mayDay.Name = "MayDay";
                
                mayDay.Month = 5;
                mayDay.Date = 1;
                mayDay.ContinueDays = 1;
                wc.Hollidays.Add(mayDay);

                var nationalDay = new Holliday();
                nationalDay.Name = "NationalDay";
                nationalDay.Description = "National Day";   
                nationalDay.Month = 10;
                nationalDay.Date = 1;
                nationalDay.ContinueDays = 3;
                wc.Hollidays.Add(nationalDay);

               

                var morningShift = new WorkingShift();
                morningShift.Name = "MorningShift";
                morningShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                morningShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                // The times are plain doubles. Morning and afternoon each span 4 units, and the
                // overtime shift at 19 to 23 starts after the afternoon shift's 18.5 end, so the
                // three periods do not overlap.
                morningShift.StartTime = 8.5;
                morningShift.EndTime = 12.5;
                wc.NormalWorkingPeriods.Add(morningShift);

                var afternoonShift = new WorkingShift();
                afternoonShift.Name = "AfternoonShift";
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Tuesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Thursday);
                afternoonShift.DayOfWeek.Add((int)DayOfWeek.Friday);
                afternoonShift.StartTime = 14.5;
                afternoonShift.EndTime = 18.5;
                wc.NormalWorkingPeriods.Add(afternoonShift);

                var overtimeShift = new WorkingShift();
                overtimeShift.Name = "OvertimeShift";
                // Overtime is a flag on a shift in the normal periods list, and it applies only on
                // Monday and Wednesday.
                overtimeShift.Overtime = true;
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Monday);
                overtimeShift.DayOfWeek.Add((int)DayOfWeek.Wednesday);
                overtimeShift.StartTime = 19;
                overtimeShift.EndTime = 23;
                wc.NormalWorkingPeriods.Add(overtimeShift);


                // This shift and the one after it copy the times of the normal morning and
                // afternoon shifts and list the same four special dates, so both normal shifts are
                // blocked on those dates.
                var noneWorkingShiftMorning = new WorkingShift();
                noneWorkingShiftMorning.Name = "Chinese New Year Morning Shift";
                noneWorkingShiftMorning.StartTime = 8.5;
                noneWorkingShiftMorning.EndTime = 12.5;
                noneWorkingShiftMorning.SpecialDates.Add(new DateTime(2018, 2, 15));
                noneWorkingShiftMorning.SpecialDates.Add(new DateTime(2018, 2, 16));
                noneWorkingShiftMorning.SpecialDates.Add(new DateTime(2018, 2, 19));
                noneWorkingShiftMorning.SpecialDates.Add(new DateTime(2018, 2, 20));
                wc.SpecialNoneWorkingPeriods.Add(noneWorkingShiftMorning);


                var noneWorkingShiftAfterNoon = new WorkingShift();
                noneWorkingShiftAfterNoon.Name = "Chinese New Year Afternoon Shift";
                noneWorkingShiftAfterNoon.StartTime = 14.5;
                noneWorkingShiftAfterNoon.EndTime = 18.5;
                noneWorkingShiftAfterNoon.SpecialDates.Add(new DateTime(2018, 2, 15));
                noneWorkingShiftAfterNoon.SpecialDates.Add(new DateTime(2018, 2, 16));
                noneWorkingShiftAfterNoon.SpecialDates.Add(new DateTime(2018, 2, 19));
                noneWorkingShiftAfterNoon.SpecialDates.Add(new DateTime(2018, 2, 20));
                wc.SpecialNoneWorkingPeriods.Add(noneWorkingShiftAfterNoon);

                // The shifts and holidays reach the context through the calendar's collections.
                // The same calendar object is given to both cutting centers later on.
                context.WorkCalendars.Add(wc);




                //---------create customer
                string[] customerNames = { "Customer A", "Customer B" };

                // With two customers, orders go to them in turn through i % 2: even orders to
                // Customer A, odd orders to Customer B.
                List<Customer> customerList = new List<Customer>();
                foreach (var item in customerNames)
                {
                    Customer r = new Customer() {Name = item };
                    customerList.Add(r);
                }

                context.Customers.AddRange(customerList);

                //create delivery locations

                string[] deliveryNames = { "Shanghai", "Paris" };
                double[] latitudes = { 31.2304, 48.8566 };
                double[] longitudes = { 121.4737, 2.3522 };
                // Orders are created with a null FinalDeliveryLocation, so these locations are
                // saved without being linked to any order.
                List<DeliveryLocation> deliveryLocations = new List<DeliveryLocation>();

                // Delivery locations are paired by index with the lat/long arrays and take the
                // regions after the inland region Henan: Shanghai gets East China and Paris gets
                // Europe. The arrays must stay the same length.
                for (int i = 0; i < deliveryNames.Length; i++)
                {
                    var location = new DeliveryLocation()
                    {
                        Name = deliveryNames[i],
                        Region = regionList[i + 1],
                        Latitude = latitudes[i],
                        Longitude = longitudes[i]



                    };

                    deliveryLocations.Add(location);
                    




                }

                context.DeliveryLocations.AddRange(deliveryLocations);





                //--------create style group
                string[] styleGroups = { "Shirt", "Trouser" };
                // Styles pick their group by i % 2, so even styles are Shirt and odd styles are
                // Trouser. Each line gets one efficiency per group.
                List<StyleGroup> styleGroupList = new List<StyleGroup>();
                foreach (var item in styleGroups)
                {
                    StyleGroup r = new StyleGroup() { Name = item  , Description = item};
                    styleGroupList.Add(r);
                }

                context.StyleGroups.AddRange(styleGroupList);




                //-----------equipment types
                string[] equipmentTypeNames = { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine" };
                // Type index j is the column into standardTimes, and each production line gets
                // equipment of types 0, 1 and 2 in that order.
                List<EquipmentType> equipmentTypeList = new List<EquipmentType>();
                foreach (var item in equipmentTypeNames)
                {
                    EquipmentType r = new EquipmentType() { Name = item, Description = item };
                    equipmentTypeList.Add(r);
                }

                context.EquipmentTypes.AddRange(equipmentTypeList);




                //------------------Style--------------
                Random r1 = new Random();

                // The hard-coded assignments below fill rows 0 to 19. A value below 20 makes them
                // throw IndexOutOfRangeException, and a value above 20 leaves the extra rows at
                // zero.
                int numberOfStyle = 20;
                List<Style> styleList = new List<Style>();
                List<CustomerOrder> orderList = new List<CustomerOrder>();
                List<EquipmentProcessTime> processTimes = new List<EquipmentProcessTime>();



                // Only the month and year are used, so fromDate is the first day of the month
                // after the current one. AddMonths moves a late day such as the 31st back to the
                // last day of the next month, which does not change that month.
                DateTime userInputFromDate = DateTime.Now.AddMonths(1);
                var processingMonth = userInputFromDate.Month;
                var processingYear = userInputFromDate.Year;

                DateTime fromDate = new DateTime(processingYear, processingMonth, 1);



                // Rows are styles and columns are equipment types. Each row is as wide as
                // equipmentTypeList, so the assignments below also need at least three types.
                double[][] standardTimes = new double[numberOfStyle][];
                for (int c = 0; c < numberOfStyle; c++)
                {
                    standardTimes[c] = new double[equipmentTypeList.Count];

                }


                // A zero here still creates an EquipmentProcessTime with a StandardTime of 0.
                // Style 10 has 0 on the first type, for example.
                standardTimes[0][0] = 7; standardTimes[1][0] = 3; standardTimes[2][0] = 1; standardTimes[3][0] = 1; standardTimes[4][0] = 13; standardTimes[5][0] = 10; standardTimes[6][0] = 3; standardTimes[7][0] = 1; standardTimes[8][0] = 6; standardTimes[9][0] = 5; standardTimes[10][0] = 0; standardTimes[11][0] = 1; standardTimes[12][0] = 17; standardTimes[13][0] = 11; standardTimes[14][0] = 8; standardTimes[15][0] = 3; standardTimes[16][0] = 7; standardTimes[17][0] = 9; standardTimes[18][0] = 12; standardTimes[19][0] = 15;
                standardTimes[0][1] = 8; standardTimes[1][1] = 6; standardTimes[2][1] = 7; standardTimes[3][1] = 1; standardTimes[4][1] = 1; standardTimes[5][1] = 8; standardTimes[6][1] = 6; standardTimes[7][1] = 5; standardTimes[8][1] = 8; standardTimes[9][1] = 5; standardTimes[10][1] = 11; standardTimes[11][1] = 6; standardTimes[12][1] = 3; standardTimes[13][1] = 4; standardTimes[14][1] = 12; standardTimes[15][1] = 17; standardTimes[16][1] = 12; standardTimes[17][1] = 4; standardTimes[18][1] = 4; standardTimes[19][1] = 5;
                standardTimes[0][2] = 5; standardTimes[1][2] = 11; standardTimes[2][2] = 12; standardTimes[3][2] = 18; standardTimes[4][2] = 6; standardTimes[5][2] = 2; standardTimes[6][2] = 11; standardTimes[7][2] = 14; standardTimes[8][2] = 6; standardTimes[9][2] = 10; standardTimes[10][2] = 9; standardTimes[11][2] = 13; standardTimes[12][2] = 0; standardTimes[13][2] = 5; standardTimes[14][2] = 0; standardTimes[15][2] = 0; standardTimes[16][2] = 1; standardTimes[17][2] = 7; standardTimes[18][2] = 4; standardTimes[19][2] = 0;




               // The counter is shared by all styles, so detail names number on across styles:
               // style 0 gets Sewing0 to Sewing2 and style 1 gets Sewing3 to Sewing5.
               int detailCount = 0;
               for (int i = 0; i < numberOfStyle; i++)
                {
                    // The offset is a fractional number of days in [0, 30). The request date
                    // therefore falls in the first 30 days from fromDate and carries a time of
                    // day.
                    var dayOffset = (r1.NextDouble() * 30);
                    DateTime daytime = fromDate.AddDays(dayOffset);
                    // The ready date comes 20 to 27 days before the request date. For example,
                    // NextDouble = 0.5 gives 23.5 days earlier.
                    DateTime daytime2 = daytime.AddDays(-20 - r1.NextDouble() * 7);
                    string name = "Style " + i;
                    // StandardTime is fixed at 20 for every style and is not derived from the
                    // per-equipment times.
                    Style style = new Style() { Name = name, Description = name, StandardTime = 20, Group = styleGroupList[i % styleGroupList.Count] };

                    

                    // Each style gets one process detail per equipment type, and each detail gets
                    // one EquipmentProcessTime that links it to type j with the time from row i,
                    // column j.
                    for (int j =0; j< equipmentTypeList.Count; j++)
                    {
                        //style process details
                        var psd = new StyleProcessDetail()
                        {
                            Name = "Sewing" + detailCount,
                            Description = "Sewing "+ detailCount,
                            Style = style
                        };

                       style.SewingDetails.Add(psd);

                        var ep = new EquipmentProcessTime()
                        {
                            EquipmentType = equipmentTypeList[j],
                            ProcessDetail = psd,
                            StandardTime = standardTimes[i][j]
                            



                        };

                        processTimes.Add(ep);

                        detailCount++;




                    }
                    styleList.Add(style);
                    // Since one order is built per style, order i and style i share the index i.
                    var customerInd = i % customerList.Count;
                    var customer = customerList[customerInd];
                    //create a corresponding order
                    var order = new CustomerOrder()
                    {
                        Comments = "Order " + i,
                        Customer = customer,
                        Style = style,
                        FinalDeliveryLocation = null,
                        Quantity = 1000,
                        RequestDeliveryDate = daytime,
                        AssignmentStatus = OrderAssignmentStatus.Both,
                        ProcessStatus = OrderProcessStatus.NotStarted,
                        Firm = r1.NextDouble() < 0.2? false : true,
                        ReadyToProcessDate = daytime2
                    };

                    
                    orderList.Add(order);

                }

                // The style process details are reached through style.SewingDetails, and the
                // process times are added in their own list.
                context.Styles.AddRange(styleList);
                context.Orders.AddRange(orderList);
                context.EquipmentProcessTimes.AddRange(processTimes);

                // Cutting centers are placed at random inside this latitude and longitude box,
                // which makes one draw per coordinate for each center.
                double miniphi = 35;
                double maxphi = 35.2;
                double miniLumda = 113.6;
                double maxLumda = 113.8;
                int centerCount = 2;

                List<CuttingCenter> cuttingCenters = new List<CuttingCenter>();
                for (int i = 0; i < centerCount; i++)
                {
                    var phi = miniphi + r1.NextDouble() * (maxphi - miniphi);
                    var lumda = miniLumda + r1.NextDouble() * (maxLumda - miniLumda);
                    CuttingCenter cc = new CuttingCenter();
                    cc.Name = "Center " + i;
                    cc.Description = "Center " + i;
                    cc.Latitude = phi;
                    cc.Longitude = lumda;
                    // Both centers take regionList[0] and the shared calendar wc.
                    cc.Region = regionList[0];
                    cc.WorkCalendar = wc;

                    cuttingCenters.Add(cc);
                }

                // The split is by list index: orders 0 to 11 go to center 0 and the other 8 of the
                // 20 go to center 1. Changing centerCount below 2 makes cuttingCenters[1] throw.
                for (int i = 0; i < orderList.Count; i++)
                {
                    if (i < 12)
                    {
                        orderList[i].AssignedToCenter = cuttingCenters[0];
                    }
                    else
                    {
                        orderList[i].AssignedToCenter = cuttingCenters[1];
                    }
                }
               

                // With these counts, each of the 2 centers gets 3 workshops, each workshop gets 2
                // lines, and each line gets 3 machines. That gives 6 workshops, 12 lines and 36
                // machines, named E0 to E35.
                int workshopLines = 3;
                int lines = 2;
                // This value indexes equipmentTypeList, so it must not exceed the three types
                // created above.
                int numOfEuipmentForeachLine = 3;
                var phiRadius = 0.03;
                var lumdaRadius = 0.03;


                //create work shop
                int workShopCount = 0;
                int equipmentCount = 0;
                for (int i = 0; i < cuttingCenters.Count; i++)
                {
                    var cc = cuttingCenters[i];
                    for (int j = 0; j < workshopLines; j++)
                    {
                       
                        // Each workshop lies within ±0.03 of its center's latitude and longitude,
                        // drawn uniformly.
                        var phi1 = cc.Latitude - phiRadius + r1.NextDouble() * 2 * phiRadius;
                        var lumda1 = cc.Longitude - lumdaRadius + r1.NextDouble() * 2 * lumdaRadius;
                        var ww = new Workshop()
                        {
                            Name = "Workshop " + workShopCount,
                            Description = "Workshop " + workShopCount,
                            Latitude = phi1,
                            Longitude = lumda1,
                            Region = regionList[0]
                        };
                        
                        // The workshop counter runs across centers, so names go from Workshop 0 to
                        // Workshop 5 rather than restarting for each center.
                        workShopCount++;

                        for (int g = 0; g < lines; g++)
                        {

                            var st = r1.NextDouble();
                            var nWorker = 3;
                            // Every line has 3 workers and becomes ready at midnight at the start
                            // of tomorrow, since .Date cuts off the time of day.
                            var pline = new ProductionLine()
                            {

                                NumberOfWorkers = nWorker,
                                ReadyTime = DateTime.Now.AddDays(1).Date
                            };
                            
                            //create equipment
                            for (int k = 0; k < numOfEuipmentForeachLine; k++)
                            {

                                // The equipment is tied to its workshop through CurrentLocation
                                // and to its line through CurrentEquipments.
                                var equipment = new Equipment()
                                {
                                    CurrentLocation = ww,
                                    Name = "E" + equipmentCount,
                                    Description = "Equipment " + equipmentCount,
                                    IsAvailable = true,
                                    EquipmentType = equipmentTypeList[k]

                                };

                                pline.CurrentEquipments.Add(equipment);
                                equipmentCount++;
                            }

                            ww.Lines.Add(pline);
                        }







                        // Workshops, lines and equipment are never added to a DbSet directly; they
                        // reach the context through this collection when the centers are added.
                        cc.Workshops.Add(ww);


                    }
                }


                // Adding the centers also brings in the workshops, lines and equipment reachable
                // from them, which Entity Framework adds along with the centers.
                context.CuttingCenters.AddRange(cuttingCenters);

                //create line eff
                List<LineEfficiency> lineEffs = new List<LineEfficiency>();
                foreach (var cc in cuttingCenters)
                {
                    // ToList takes a snapshot of the workshops to loop over.
                    var workshops = cc.Workshops.ToList();

                    foreach (var w in workshops)
                    {
                        foreach (var pline in w.Lines)
                        {
                            foreach (var sg in styleGroupList)
                            {
                                var st = r1.NextDouble();

                                // Efficiency is uniform in [0.7, 1.2); st = 0.4 gives 0.7 + 0.4 ×
                                // 0.5 = 0.9. With 12 lines and 2 style groups this creates 24
                                // records, each starting twelve months before now.
                                var lineEff = new LineEfficiency()
                                {
                                    Line = pline,
                                    StyleGroup = sg,
                                    StartDate = DateTime.Now.AddMonths(-12),
                                    Efficiency = 0.7 + st * (1.2-0.7)
                                };

                                lineEffs.Add(lineEff);
                            }

 
                            
                        }

                    }
                }

                context.LineEfficiency.AddRange(lineEffs);

                // This is the only save, so nothing from this method is written until every entity
                // above has been built and attached.
                context.SaveChanges();







            }

        }



 
    }

   
}
