/*
 * Seeds a ManufacturingContext with one full set of sample manufacturing data and saves it in a
 * single call. CreateAccurateData4 first builds reference data: regions, one work calendar,
 * customers, delivery locations, style groups and equipment types. It then builds 100 styles, each
 * with five process steps timed from the styleTime table, and one order per style. Next come ten
 * cutting centers with workshops, production lines and machines, and last a line efficiency for
 * each line and style group. Later sections index into lists built by earlier ones, so the
 * sections must run in this order; dates, positions and efficiencies come from one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LostNFoundServer;

namespace ralvoZa
{
    partial class Program
    {
         /// <summary>
         /// Every object is built inside one using block on a single ManufacturingContext and
         /// registered with Add or AddRange as each section finishes. SaveChanges is called once,
         /// at the end. The method reads nothing back from ctx and does not check for rows already
         /// present.
         /// </summary>
         private static void CreateAccurateData4()//每月数据
        {
 
            // The context is disposed when this block ends, after SaveChanges. If any step throws
            // before that point, the exception leaves the block without reaching the save call.
            using (ManufacturingContext ctx = new ManufacturingContext())
            {
                //-------------------Region---------------------
                string[] regionNames = new string[] { "Henan", "East China", "Europe", "USA", "Japan" };
                // regions keeps the order of regionNames, and later code depends on those
                // positions. Index 0 goes to every cutting center and workshop, and indexes 1 and
                // 2 go to the two delivery locations. Reordering regionNames changes those
                // assignments without any error.
                List<Region> regions = new List<Region>();
                foreach (var regionName in regionNames)
                {
                    Region region = new Region() { Name = regionName, Description = regionName };
                    regions.Add(region);

                }
                // The regions are registered here, before any entity that refers to them is
                // created.
                ctx.Regions.AddRange(regions);
                //-------------------Work Calendar---------------------
                //定义中国的工作日历
                WorkCalendar cc = new WorkCalendar();
                // This one calendar object, cc, is later shared by all ten cutting centers, so any
                // change made to it here applies to every center.
                cc.Name = "China Work Calendar";
                // The weekly non-working days use 0 and 6. The working shifts below take the
                // numbers 1 to 5, so together the calendar covers all seven day numbers from 0 to
                // 6.
                cc.WeeklyNoneWorkingDays.Add(0);//周日休息
                cc.WeeklyNoneWorkingDays.Add(6);//周六休息
                // Each holiday is given only as Month, Date and ContinueDays, with no year field.
                // NationalDay spans three days from its start; the other three span one day each.
                Holliday nd = new Holliday();
                nd.Name = "NewYearDay";
                nd.Description = "New Year Day";
                nd.Month = 1;//一月
                nd.Date = 1;//1号
                nd.ContinueDays = 1;//持续天数
                cc.Hollidays.Add(nd);
                Holliday ncd = new Holliday();
                ncd.Name = "MemoryDay";
                ncd.Description = "Memory Day";
                ncd.Month = 4;//四月
                ncd.Date = 5;//5号
                ncd.ContinueDays = 1;//持续天数
                cc.Hollidays.Add(ncd);
                Holliday dayOfWork = new Holliday();
                dayOfWork.Name = "MayDay";
                dayOfWork.Month = 5;//当月
                dayOfWork.Date = 1;//1号
                dayOfWork.ContinueDays = 1;
                cc.Hollidays.Add(dayOfWork);
                Holliday ncch = new Holliday();
                ncch.Name = "NationalDay";
                ncch.Description = "National Day";
                ncch.Month = 10;//十月
                ncch.Date = 1;//1号
                ncch.ContinueDays = 3;
                cc.Hollidays.Add(ncch);
                // The two regular shifts both list days 1 to 5. The morning span runs from 8.5 to
                // 12.5 and the afternoon from 14.5 to 18.5, so each covers 4.0 units with a 2.0
                // gap between them.
                WorkingShift ncc = new WorkingShift();
                ncc.Name = "MorningShift";
                ncc.DayOfWeek.Add(1);//周一至周五上班
                ncc.DayOfWeek.Add(2);//周一至周五上班
                ncc.DayOfWeek.Add(3);//周一至周五上班
                ncc.DayOfWeek.Add(4);//周一至周五上班
                ncc.DayOfWeek.Add(5);//周一至周五上班
                ncc.StartTime = 8.5;
                ncc.EndTime = 12.5;
                cc.NormalWorkingPeriods.Add(ncc);

                WorkingShift ds = new WorkingShift();
                ds.Name = "AfternoonShift";
                ds.DayOfWeek.Add(1);//周一至周五上班
                ds.DayOfWeek.Add(2);//周一至周五上班
                ds.DayOfWeek.Add(3);//周一至周五上班
                ds.DayOfWeek.Add(4);//周一至周五上班
                ds.DayOfWeek.Add(5);//周一至周五上班
                ds.StartTime = 14.5;
                ds.EndTime = 18.5;
                cc.NormalWorkingPeriods.Add(ds);
                // The overtime shift goes into the same NormalWorkingPeriods list as the regular
                // shifts and is told apart from them only by Overtime = true. It applies on days 1
                // and 3 alone and spans 19 to 23, another 4.0 units.
                WorkingShift overTimeShift = new WorkingShift();
                overTimeShift.Name = "OvertimeShift";
                overTimeShift.Overtime = true;
                overTimeShift.DayOfWeek.Add(1);
                overTimeShift.DayOfWeek.Add(3);
                overTimeShift.StartTime = 19;
                overTimeShift.EndTime = 23;
                cc.NormalWorkingPeriods.Add(overTimeShift);
                // This shift has no DayOfWeek entries, only SpecialDates, and it goes into
                // SpecialNoneWorkingPeriods. Its start and end values copy the morning shift, so
                // on each listed date that span is marked as non-working.
                WorkingShift sys = new WorkingShift();
                sys.Name = "Chinese New Year Morning Shift";
                sys.StartTime = 8.5;
                sys.EndTime = 12.5;
                sys.SpecialDates.Add(new DateTime(2018, 2, 15));//新年第一天不工作
                sys.SpecialDates.Add(new DateTime(2018, 2, 16));//新年第二天不工作
                sys.SpecialDates.Add(new DateTime(2018, 2, 19));//新年第五天不工作
                sys.SpecialDates.Add(new DateTime(2018, 2, 20));//新年第六天不工作
                cc.SpecialNoneWorkingPeriods.Add(sys);
                // This shift lists the same four dates as sys but copies the afternoon span. If
                // only one of the two lists is edited, a date would have only half of its regular
                // hours marked as non-working.
                WorkingShift sx = new WorkingShift();
                sx.Name = "Chinese New Year Afternoon Shift";
                sx.StartTime = 14.5;
                sx.EndTime = 18.5;
                sx.SpecialDates.Add(new DateTime(2018, 2, 15));//新年第一天不工作
                sx.SpecialDates.Add(new DateTime(2018, 2, 16));//新年第二天不工作
                sx.SpecialDates.Add(new DateTime(2018, 2, 19));//新年第五天不工作
                sx.SpecialDates.Add(new DateTime(2018, 2, 20));//新年第六天不工作
                cc.SpecialNoneWorkingPeriods.Add(sx);
                // Adding the calendar once is enough; the centers later refer to this same cc
                // object.
                ctx.WorkCalendars.Add(cc);
                //-------------------Customer---------------------
                string[] customerNames = new string[] { "Northwind Apparel", "Harbor Garments" };//两个客户
                // Orders are later given customers[i % customers.Count]. With two customers,
                // even-numbered orders go to the first customer and odd-numbered orders to the
                // second.
                List<Customer> customers = new List<Customer>();
                foreach (var customerName in customerNames)
                {
                    Customer customer = new Customer() { Name = customerName };
                    customers.Add(customer);

                }
                ctx.Customers.AddRange(customers);
                //------------------OrderDeliveryLocation----------------------
                string[] deliveryLocationNames = new string[] { "Shanghai", "Paris" };//两个地方
                // latitudes and longitudes run parallel to deliveryLocationNames and are read by
                // the same index3, so all three arrays must keep matching lengths.
                double[] latitudes = new double[] { 31.2304, 48.8566 };//纬度
                double[] longitudes = new double[] { 121.4737, 2.3522 };//经度
                List<DeliveryLocation> deliveryLocations = new List<DeliveryLocation>();
                int index3 = 0;
                foreach (var dln in deliveryLocationNames)
                {
                    // index3 walks the parallel name, latitude and longitude arrays. Location i
                    // also takes regions[i + 1], past the inland region Henan, so Shanghai gets
                    // "East China" and Paris gets "Europe". All three arrays must stay the same
                    // length, and shorter than the regions list.
                    DeliveryLocation deliveryLocation = new DeliveryLocation() { Name = dln, Region = regions[index3 + 1], Latitude = latitudes[index3], Longitude = longitudes[index3] };
                    deliveryLocations.Add(deliveryLocation);
                    index3++;
                }
                ctx.DeliveryLocations.AddRange(deliveryLocations);

                //------------------Style Group----------------------
                string[] styleGroupNames = new string[] {"Shirt", "Trouser" };
                // Styles take styleGroups[i % Count]. With the two groups, even-numbered styles
                // fall in "Shirt" and odd-numbered styles in "Trouser".
                List<StyleGroup> styleGroups = new List<StyleGroup>();
                foreach (var s in styleGroupNames)
                {
                    StyleGroup styleGroup = new StyleGroup() { Name = s, Description = s };
                    styleGroups.Add(styleGroup);

                }
                ctx.StyleGroups.AddRange(styleGroups);
                // Position j in machineTypesLine serves two purposes: it is the equipment type for
                // process step j of every style, and the type of machine j on every production
                // line. The loops below run j and m from 0 to 4, so this array needs at least five
                // entries.
                string[] machineTypesNames = new string[] { "Big Sewing Machine", "Medium Sewing Machine", "Small Sewing Machine", "Big Sewing Machine2", "Medium Sewing Machine2" };
                List<EquipmentType> machineTypesLine = new List<EquipmentType>();
                foreach (var s in machineTypesNames)
                {
                    EquipmentType machineTypeLine = new EquipmentType() { Name = s, Description = s };
                    machineTypesLine.Add(machineTypeLine);

                }
                ctx.EquipmentTypes.AddRange(machineTypesLine);



                //------------------Style & Order & ProcessDetail---------------
                Random rand = new Random();
                // numberOfStyle sets how many styles and orders are made. It must stay at most
                // 100, because styleTime has exactly 100 rows and row i is read for style i.
                int numberOfStyle = 100;
                List<Style> styles = new List<Style>();
                List<CustomerOrder> orders = new List<CustomerOrder>();
                List<EquipmentProcessTime> equipmentProcessTimes = new List<EquipmentProcessTime>();
                // The default value is replaced right away inside the block below with the date
                // one month after the current moment.
                DateTime firstDate = new DateTime();
                {
                  DateTime thisDate=DateTime.Now;
                    // AddMonths clamps the day of the month. A run on the 31st, when the next
                    // month has 30 days, gives the 30th of that next month. That still lies in the
                    // next month, so the first-of-month value below is unaffected, and a December
                    // run rolls over to January of the following year.
                    firstDate=thisDate.AddMonths(1);
	            }
                int thismonth=firstDate.Month;
                int thisyears=firstDate.Year;
                // newfirtstDate is midnight on the first day of the month after the run. Every
                // order's request date is drawn from the 30 days that start here.
                DateTime newfirtstDate=new DateTime(thisyears,thismonth,1);

                // styleTime[i][j] is the standard time for process step j of style i. It is copied
                // onto the EquipmentProcessTime that links that step to machineTypesLine[j]. The
                // table has 100 rows of 5 columns, matching numberOfStyle and the five equipment
                // types.
                double[][] styleTime = new double[100][];

                for (int i = 0; i < 100; i++)

                {

                    styleTime[i] = new double[5];

                }

                // The assignments below fill one column j for styles 0 to 99 before moving on to
                // the next column. Any cell left unassigned would stay 0.0 from the allocation.
                // Stored zeros such as styleTime[10][0] become a zero StandardTime unchanged.
                styleTime[0][0] = 7;

                styleTime[1][0] = 3;

                styleTime[2][0] = 1;

                styleTime[3][0] = 1;

                styleTime[4][0] = 13;

                styleTime[5][0] = 10;

                styleTime[6][0] = 3;

                styleTime[7][0] = 1;

                styleTime[8][0] = 6;

                styleTime[9][0] = 5;

                styleTime[10][0] = 0;

                styleTime[11][0] = 1;

                styleTime[12][0] = 17;

                styleTime[13][0] = 11;

                styleTime[14][0] = 8;

                styleTime[15][0] = 3;

                styleTime[16][0] = 7;

                styleTime[17][0] = 9;

                styleTime[18][0] = 12;

                styleTime[19][0] = 15;

                styleTime[20][0] = 8;

                styleTime[21][0] = 12;

                styleTime[22][0] = 3;

                styleTime[23][0] = 11;

                styleTime[24][0] = 9;

                styleTime[25][0] = 11;

                styleTime[26][0] = 3;

                styleTime[27][0] = 2;

                styleTime[28][0] = 8;

                styleTime[29][0] = 7;

                styleTime[30][0] = 4;

                styleTime[31][0] = 11;

                styleTime[32][0] = 8;

                styleTime[33][0] = 5;

                styleTime[34][0] = 12;

                styleTime[35][0] = 3;

                styleTime[36][0] = 7;

                styleTime[37][0] = 5;

                styleTime[38][0] = 11;

                styleTime[39][0] = 10;

                styleTime[40][0] = 6;

                styleTime[41][0] = 7;

                styleTime[42][0] = 9;

                styleTime[43][0] = 11;

                styleTime[44][0] = 4;

                styleTime[45][0] = 2;

                styleTime[46][0] = 18;

                styleTime[47][0] = 12;

                styleTime[48][0] = 11;

                styleTime[49][0] = 8;

                styleTime[50][0] = 7;

                styleTime[51][0] = 3;

                styleTime[52][0] = 1;

                styleTime[53][0] = 1;

                styleTime[54][0] = 13;

                styleTime[55][0] = 10;

                styleTime[56][0] = 3;

                styleTime[57][0] = 1;

                styleTime[58][0] = 6;

                styleTime[59][0] = 5;

                styleTime[60][0] = 0;

                styleTime[61][0] = 1;

                styleTime[62][0] = 17;

                styleTime[63][0] = 11;

                styleTime[64][0] = 8;

                styleTime[65][0] = 3;

                styleTime[66][0] = 7;

                styleTime[67][0] = 9;

                styleTime[68][0] = 12;

                styleTime[69][0] = 15;

                styleTime[70][0] = 8;

                styleTime[71][0] = 12;

                styleTime[72][0] = 3;

                styleTime[73][0] = 11;

                styleTime[74][0] = 9;

                styleTime[75][0] = 11;

                styleTime[76][0] = 3;

                styleTime[77][0] = 2;

                styleTime[78][0] = 8;

                styleTime[79][0] = 7;

                styleTime[80][0] = 4;

                styleTime[81][0] = 11;

                styleTime[82][0] = 8;

                styleTime[83][0] = 5;

                styleTime[84][0] = 12;

                styleTime[85][0] = 3;

                styleTime[86][0] = 7;

                styleTime[87][0] = 5;

                styleTime[88][0] = 11;

                styleTime[89][0] = 10;

                styleTime[90][0] = 6;

                styleTime[91][0] = 7;

                styleTime[92][0] = 9;

                styleTime[93][0] = 11;

                styleTime[94][0] = 4;

                styleTime[95][0] = 2;

                styleTime[96][0] = 18;

                styleTime[97][0] = 12;

                styleTime[98][0] = 11;

                styleTime[99][0] = 8;

                // this is row 1

                styleTime[0][1] = 8;

                styleTime[1][1] = 6;

                styleTime[2][1] = 7;

                styleTime[3][1] = 1;

                styleTime[4][1] = 1;

                styleTime[5][1] = 8;

                styleTime[6][1] = 6;

                styleTime[7][1] = 5;

                styleTime[8][1] = 8;

                styleTime[9][1] = 5;

                styleTime[10][1] = 11;

                styleTime[11][1] = 6;

                styleTime[12][1] = 3;

                styleTime[13][1] = 4;

                styleTime[14][1] = 12;

                styleTime[15][1] = 17;

                styleTime[16][1] = 12;

                styleTime[17][1] = 4;

                styleTime[18][1] = 4;

                styleTime[19][1] = 5;

                styleTime[20][1] = 6;

                styleTime[21][1] = 5;

                styleTime[22][1] = 8;

                styleTime[23][1] = 11;

                styleTime[24][1] = 7;

                styleTime[25][1] = 5;

                styleTime[26][1] = 12;

                styleTime[27][1] = 10;

                styleTime[28][1] = 8;

                styleTime[29][1] = 3;

                styleTime[30][1] = 9;

                styleTime[31][1] = 4;

                styleTime[32][1] = 6;

                styleTime[33][1] = 7;

                styleTime[34][1] = 6;

                styleTime[35][1] = 9;

                styleTime[36][1] = 11;

                styleTime[37][1] = 8;

                styleTime[38][1] = 12;

                styleTime[39][1] = 5;

                styleTime[40][1] = 9;

                styleTime[41][1] = 6;

                styleTime[42][1] = 8;

                styleTime[43][1] = 10;

                styleTime[44][1] = 3;

                styleTime[45][1] = 14;

                styleTime[46][1] = 5;

                styleTime[47][1] = 8;

                styleTime[48][1] = 4;

                styleTime[49][1] = 9;

                styleTime[50][1] = 7;

                styleTime[51][1] = 12;

                styleTime[52][1] = 9;

                styleTime[53][1] = 10;

                styleTime[54][1] = 8;

                styleTime[55][1] = 6;

                styleTime[56][1] = 14;

                styleTime[57][1] = 15;

                styleTime[58][1] = 11;

                styleTime[59][1] = 7;

                styleTime[60][1] = 8;

                styleTime[61][1] = 5;

                styleTime[62][1] = 3;

                styleTime[63][1] = 3;

                styleTime[64][1] = 11;

                styleTime[65][1] = 10;

                styleTime[66][1] = 6;

                styleTime[67][1] = 8;

                styleTime[68][1] = 11;

                styleTime[69][1] = 3;

                styleTime[70][1] = 11;

                styleTime[71][1] = 4;

                styleTime[72][1] = 5;

                styleTime[73][1] = 2;

                styleTime[74][1] = 6;

                styleTime[75][1] = 12;

                styleTime[76][1] = 11;

                styleTime[77][1] = 8;

                styleTime[78][1] = 8;

                styleTime[79][1] = 7;

                styleTime[80][1] = 13;

                styleTime[81][1] = 3;

                styleTime[82][1] = 2;

                styleTime[83][1] = 6;

                styleTime[84][1] = 10;

                styleTime[85][1] = 8;

                styleTime[86][1] = 7;

                styleTime[87][1] = 10;

                styleTime[88][1] = 5;

                styleTime[89][1] = 8;

                styleTime[90][1] = 6;

                styleTime[91][1] = 7;

                styleTime[92][1] = 9;

                styleTime[93][1] = 5;

                styleTime[94][1] = 13;

                styleTime[95][1] = 15;

                styleTime[96][1] = 11;

                styleTime[97][1] = 7;

                styleTime[98][1] = 5;

                styleTime[99][1] = 11;

                // this is row 2

                styleTime[0][2] = 5;

                styleTime[1][2] = 11;

                styleTime[2][2] = 12;

                styleTime[3][2] = 18;

                styleTime[4][2] = 6;

                styleTime[5][2] = 2;

                styleTime[6][2] = 11;

                styleTime[7][2] = 14;

                styleTime[8][2] = 6;

                styleTime[9][2] = 10;

                styleTime[10][2] = 9;

                styleTime[11][2] = 13;

                styleTime[12][2] = 1;

                styleTime[13][2] = 5;

                styleTime[14][2] = 3;

                styleTime[15][2] = 2;

                styleTime[16][2] = 1;

                styleTime[17][2] = 7;

                styleTime[18][2] = 4;

                styleTime[19][2] = 6;

                styleTime[20][2] = 5;

                styleTime[21][2] = 11;

                styleTime[22][2] = 7;

                styleTime[23][2] = 3;

                styleTime[24][2] = 15;

                styleTime[25][2] = 10;

                styleTime[26][2] = 6;

                styleTime[27][2] = 3;

                styleTime[28][2] = 11;

                styleTime[29][2] = 2;

                styleTime[30][2] = 5;

                styleTime[31][2] = 7;

                styleTime[32][2] = 9;

                styleTime[33][2] = 4;

                styleTime[34][2] = 12;

                styleTime[35][2] = 6;

                styleTime[36][2] = 4;

                styleTime[37][2] = 7;

                styleTime[38][2] = 6;

                styleTime[39][2] = 13;

                styleTime[40][2] = 8;

                styleTime[41][2] = 4;

                styleTime[42][2] = 8;

                styleTime[43][2] = 12;

                styleTime[44][2] = 10;

                styleTime[45][2] = 8;

                styleTime[46][2] = 3;

                styleTime[47][2] = 8;

                styleTime[48][2] = 6;

                styleTime[49][2] = 11;

                styleTime[50][2] = 5;

                styleTime[51][2] = 11;

                styleTime[52][2] = 12;

                styleTime[53][2] = 18;

                styleTime[54][2] = 6;

                styleTime[55][2] = 2;

                styleTime[56][2] = 11;

                styleTime[57][2] = 14;

                styleTime[58][2] = 6;

                styleTime[59][2] = 10;

                styleTime[60][2] = 9;

                styleTime[61][2] = 13;

                styleTime[62][2] = 1;

                styleTime[63][2] = 5;

                styleTime[64][2] = 3;

                styleTime[65][2] = 2;

                styleTime[66][2] = 1;

                styleTime[67][2] = 7;

                styleTime[68][2] = 4;

                styleTime[69][2] = 6;

                styleTime[70][2] = 5;

                styleTime[71][2] = 11;

                styleTime[72][2] = 7;

                styleTime[73][2] = 3;

                styleTime[74][2] = 15;

                styleTime[75][2] = 10;

                styleTime[76][2] = 6;

                styleTime[77][2] = 3;

                styleTime[78][2] = 11;

                styleTime[79][2] = 2;

                styleTime[80][2] = 5;

                styleTime[81][2] = 7;

                styleTime[82][2] = 9;

                styleTime[83][2] = 4;

                styleTime[84][2] = 12;

                styleTime[85][2] = 6;

                styleTime[86][2] = 4;

                styleTime[87][2] = 7;

                styleTime[88][2] = 6;

                styleTime[89][2] = 13;

                styleTime[90][2] = 8;

                styleTime[91][2] = 4;

                styleTime[92][2] = 8;

                styleTime[93][2] = 12;

                styleTime[94][2] = 10;

                styleTime[95][2] = 8;

                styleTime[96][2] = 3;

                styleTime[97][2] = 8;

                styleTime[98][2] = 6;

                styleTime[99][2] = 11;

                //this is row 3

                styleTime[0][3] = 9;

                styleTime[1][3] = 3;

                styleTime[2][3] = 8;

                styleTime[3][3] = 7;

                styleTime[4][3] = 4;

                styleTime[5][3] = 5;

                styleTime[6][3] = 13;

                styleTime[7][3] = 8;

                styleTime[8][3] = 6;

                styleTime[9][3] = 9;

                styleTime[10][3] = 3;

                styleTime[11][3] = 8;

                styleTime[12][3] = 4;

                styleTime[13][3] = 9;

                styleTime[14][3] = 6;

                styleTime[15][3] = 4;

                styleTime[16][3] = 12;

                styleTime[17][3] = 7;

                styleTime[18][3] = 11;

                styleTime[19][3] = 13;

                styleTime[20][3] = 9;

                styleTime[21][3] = 4;

                styleTime[22][3] = 7;

                styleTime[23][3] = 10;

                styleTime[24][3] = 10;

                styleTime[25][3] = 4;

                styleTime[26][3] = 7;

                styleTime[27][3] = 5;

                styleTime[28][3] = 6;

                styleTime[29][3] = 15;

                styleTime[30][3] = 4;

                styleTime[31][3] = 7;

                styleTime[32][3] = 8;

                styleTime[33][3] = 11;

                styleTime[34][3] = 9;

                styleTime[35][3] = 6;

                styleTime[36][3] = 7;

                styleTime[37][3] = 9;

                styleTime[38][3] = 17;

                styleTime[39][3] = 5;

                styleTime[40][3] = 9;

                styleTime[41][3] = 9;

                styleTime[42][3] = 4;

                styleTime[43][3] = 7;

                styleTime[44][3] = 4;

                styleTime[45][3] = 11;

                styleTime[46][3] = 11;

                styleTime[47][3] = 7;

                styleTime[48][3] = 9;

                styleTime[49][3] = 5;

                styleTime[50][3] = 9;

                styleTime[51][3] = 3;

                styleTime[52][3] = 8;

                styleTime[53][3] = 7;

                styleTime[54][3] = 4;

                styleTime[55][3] = 5;

                styleTime[56][3] = 13;

                styleTime[57][3] = 8;

                styleTime[58][3] = 6;

                styleTime[59][3] = 9;

                styleTime[60][3] = 3;

                styleTime[61][3] = 8;

                styleTime[62][3] = 4;

                styleTime[63][3] = 9;

                styleTime[64][3] = 6;

                styleTime[65][3] = 4;

                styleTime[66][3] = 12;

                styleTime[67][3] = 7;

                styleTime[68][3] = 11;

                styleTime[69][3] = 13;

                styleTime[70][3] = 9;

                styleTime[71][3] = 4;

                styleTime[72][3] = 7;

                styleTime[73][3] = 10;

                styleTime[74][3] = 10;

                styleTime[75][3] = 4;

                styleTime[76][3] = 7;

                styleTime[77][3] = 5;

                styleTime[78][3] = 6;

                styleTime[79][3] = 15;

                styleTime[80][3] = 4;

                styleTime[81][3] = 7;

                styleTime[82][3] = 8;

                styleTime[83][3] = 11;

                styleTime[84][3] = 9;

                styleTime[85][3] = 6;

                styleTime[86][3] = 7;

                styleTime[87][3] = 9;

                styleTime[88][3] = 17;

                styleTime[89][3] = 5;

                styleTime[90][3] = 9;

                styleTime[91][3] = 9;

                styleTime[92][3] = 4;

                styleTime[93][3] = 7;

                styleTime[94][3] = 4;

                styleTime[95][3] = 11;

                styleTime[96][3] = 11;

                styleTime[97][3] = 7;

                styleTime[98][3] = 9;

                styleTime[99][3] = 5;

                // this is row 4

                styleTime[0][4] = 8;

                styleTime[1][4] = 6;

                styleTime[2][4] = 5;

                styleTime[3][4] = 3;

                styleTime[4][4] = 11;

                styleTime[5][4] = 14;

                styleTime[6][4] = 8;

                styleTime[7][4] = 7;

                styleTime[8][4] = 9;

                styleTime[9][4] = 5;

                styleTime[10][4] = 10;

                styleTime[11][4] = 11;

                styleTime[12][4] = 7;

                styleTime[13][4] = 8;

                styleTime[14][4] = 6;

                styleTime[15][4] = 7;

                styleTime[16][4] = 11;

                styleTime[17][4] = 8;

                styleTime[18][4] = 7;

                styleTime[19][4] = 5;

                styleTime[20][4] = 8;

                styleTime[21][4] = 5;

                styleTime[22][4] = 11;

                styleTime[23][4] = 15;

                styleTime[24][4] = 5;

                styleTime[25][4] = 4;

                styleTime[26][4] = 8;

                styleTime[27][4] = 12;

                styleTime[28][4] = 7;

                styleTime[29][4] = 4;

                styleTime[30][4] = 8;

                styleTime[31][4] = 8;

                styleTime[32][4] = 4;

                styleTime[33][4] = 4;

                styleTime[34][4] = 6;

                styleTime[35][4] = 12;

                styleTime[36][4] = 14;

                styleTime[37][4] = 6;

                styleTime[38][4] = 6;

                styleTime[39][4] = 5;

                styleTime[40][4] = 11;

                styleTime[41][4] = 14;

                styleTime[42][4] = 4;

                styleTime[43][4] = 3;

                styleTime[44][4] = 6;

                styleTime[45][4] = 7;

                styleTime[46][4] = 12;

                styleTime[47][4] = 6;

                styleTime[48][4] = 9;

                styleTime[49][4] = 7;

                styleTime[50][4] = 8;

                styleTime[51][4] = 6;

                styleTime[52][4] = 5;

                styleTime[53][4] = 3;

                styleTime[54][4] = 11;

                styleTime[55][4] = 14;

                styleTime[56][4] = 8;

                styleTime[57][4] = 7;

                styleTime[58][4] = 9;

                styleTime[59][4] = 5;

                styleTime[60][4] = 10;

                styleTime[61][4] = 11;

                styleTime[62][4] = 7;

                styleTime[63][4] = 8;

                styleTime[64][4] = 6;

                styleTime[65][4] = 7;

                styleTime[66][4] = 11;

                styleTime[67][4] = 8;

                styleTime[68][4] = 7;

                styleTime[69][4] = 5;

                styleTime[70][4] = 8;

                styleTime[71][4] = 5;

                styleTime[72][4] = 11;

                styleTime[73][4] = 15;

                styleTime[74][4] = 5;

                styleTime[75][4] = 4;

                styleTime[76][4] = 8;

                styleTime[77][4] = 12;

                styleTime[78][4] = 7;

                styleTime[79][4] = 4;

                styleTime[80][4] = 8;

                styleTime[81][4] = 8;

                styleTime[82][4] = 4;

                styleTime[83][4] = 4;

                styleTime[84][4] = 6;

                styleTime[85][4] = 12;

                styleTime[86][4] = 14;

                styleTime[87][4] = 6;

                styleTime[88][4] = 6;

                styleTime[89][4] = 5;

                styleTime[90][4] = 11;

                styleTime[91][4] = 14;

                styleTime[92][4] = 4;

                styleTime[93][4] = 3;

                styleTime[94][4] = 6;

                styleTime[95][4] = 7;

                styleTime[96][4] = 12;

                styleTime[97][4] = 6;

                styleTime[98][4] = 9;

                styleTime[99][4] = 7;

                // counter numbers the process steps across all styles, so step j of style i gets 5
                // * i + j. For example, style 3, step 2 is named Sewing17, and the names run from
                // Sewing0 to Sewing499.
                int counter = 0;
                for (int i = 0; i < numberOfStyle; i++)
                {
                    // NextDouble returns a value in [0, 1), so requestDate falls anywhere from
                    // newfirtstDate up to just under 30 days later. A draw of 0.5 puts it 15 days
                    // after the first of the month.
                    DateTime requestDate = newfirtstDate.AddDays(30 * rand.NextDouble());
                    // readyDate falls between 20 and just under 27 days before requestDate.
                    // Continuing the example, a second draw of 0.5 subtracts 23.5 days, which
                    // lands 8.5 days before newfirtstDate, in the run's own month.
                    DateTime readyDate = requestDate.AddDays(-20 - rand.NextDouble() * 7);
                    // Every style gets the same StandardTime of 20, whatever its per-step
                    // styleTime values add up to.
                    Style st = new Style() { Name = "Style " + i, Description = "Style " + i, StandardTime = 20, Group = styleGroups[i % styleGroups.Count] };
                    for (int j = 0; j < 5; j++)
                    {
                        // Each step is linked both ways: it points to its style through Style and
                        // is added to st.SewingDetails. Steps are never added to ctx on their own;
                        // they reach it only through their style and through the
                        // EquipmentProcessTime that refers to them.
                        StyleProcessDetail pd = new StyleProcessDetail() { Name = "Sewing" + counter, Description = "Sewing " + counter, Style = st };
                        st.SewingDetails.Add(pd);
                        // Step j is paired with equipment type j and takes the time
                        // styleTime[i][j]. This pairing is why the inner loop and each styleTime
                        // row both have a width of five.
                        EquipmentProcessTime pdp = new EquipmentProcessTime() { EquipmentType = machineTypesLine[j], ProcessDetail = pd, StandardTime = styleTime[i][j] };
                        // equipmentProcessTimes collects all 500 step-and-type pairs and is
                        // registered in one AddRange after the loop.
                        equipmentProcessTimes.Add(pdp);
                        counter++;
                    }
                    styles.Add(st);
                    int customerIndex = i % customers.Count;
                    Customer c = customers[customerIndex];
                    // Each style gets exactly one order, and every order has the same Quantity of
                    // 1100. Firm is false when the draw is below 0.2, so about one order in five
                    // is not firm. AssignmentStatus is already Assigned here, and the matching
                    // AssignedToCenter is filled in after the centers exist.
                    CustomerOrder mo = new CustomerOrder() { Comments = "Order " + i, Customer = c, Style = st, FinalDeliveryLocation = null, Quantity = 1100, RequestDeliveryDate = requestDate, AssignmentStatus = OrderAssignmentStatus.Assigned, ProcessStatus = OrderProcessStatus.New, Firm = rand.NextDouble() < 0.2 ? false : true, ReadyToProcessDate = readyDate };
                    orders.Add(mo);
                }
                // Styles, orders and process times are registered here, and the process details go
                // in with them through the links set above. Customers and style groups were
                // already added earlier.
                ctx.Styles.AddRange(styles);
                ctx.Orders.AddRange(orders);
                ctx.EquipmentProcessTimes.AddRange(equipmentProcessTimes);

               

                //------------------CuttingCenter & Workshops  --------------------------
                double minLatitude = 35.00;
                // Each center coordinate is min + r * (max - min). That keeps centers inside the
                // box from 35.00 to 35.20 latitude and 113.60 to 113.80 longitude. For example, r
                // = 0.25 gives a latitude of 35.05.
                double maxLatitude = 35.20;
                double minLongitude = 113.60;
                double maxLongitude = 113.80;
                int numberofCenters = 10;
                List<CuttingCenter> centers = new List<CuttingCenter>();
                for (int i = 0; i < numberofCenters; i++)
                {
                    double latitude = minLatitude + rand.NextDouble() * (maxLatitude - minLatitude);
                    double longitude = minLongitude + rand.NextDouble() * (maxLongitude - minLongitude);
                    // All centers share regions[0] and the single calendar cc. They differ only in
                    // name and in their random position.
                    CuttingCenter center = new CuttingCenter() { Name = "Center " + i, Description = "Center " + i, Latitude = latitude, Longitude = longitude, Region = regions[0], WorkCalendar = cc };
                    centers.Add(center);
                }
                // Orders go to centers in consecutive blocks of ten. Order i gets centers[i / 10]
                // for i below 90, and every order from 90 onward gets centers[9]; order 37, for
                // example, goes to centers[3]. With 100 orders each center receives ten, but any
                // extra orders would all pile onto centers[9].
                for (int i = 0; i < orders.Count; i++)
                {
                    if (i < 10)
                    {
                        orders[i].AssignedToCenter = centers[0];
                    }
                    else if (i >= 10 && i < 20)
                    {
                        orders[i].AssignedToCenter = centers[1];
                    }
                    else if (i >= 20 && i < 30)
                    {
                        orders[i].AssignedToCenter = centers[2];
                    }
                    else if (i >= 30 && i < 40)
                    {
                        orders[i].AssignedToCenter = centers[3];
                    }
                    else if (i >= 40 && i < 50)
                    {
                        orders[i].AssignedToCenter = centers[4];
                    }
                    else if (i >= 50 && i < 60)
                    {
                        orders[i].AssignedToCenter = centers[5];
                    }
                    else if (i >= 60 && i < 70)
                    {
                        orders[i].AssignedToCenter = centers[6];
                    }
                    else if (i >= 70 && i < 80)
                    {
                        orders[i].AssignedToCenter = centers[7];
                    }
                    else if (i >= 80 && i < 90)
                    {
                        orders[i].AssignedToCenter = centers[8];
                    }
                    else
                    {
                        orders[i].AssignedToCenter = centers[9];
                    }
                }
                // These sizes give 10 × 4 = 40 workshops, 40 × 2 = 80 lines and 80 × 5 = 400
                // machines.
                int numberOfWorkshop = 4;
                int numberOfLines = 2;
                // numberOfEquipmentPerLines also indexes machineTypesLine by m, so it must not
                // exceed the five equipment types.
                int numberOfEquipmentPerLines = 5;//每条生产线5台设备
                // Each workshop lies within plus or minus these deltas of its center in both
                // latitude and longitude.
                double locationRangeDelta = 0.03;
                double locationRangeDelta2 = 0.03;
                // workshopIndex and equipmentIndex are never reset between centers. Names
                // therefore stay unique across the whole run, from Workshop 0 to Workshop 39 and
                // from E0 to E399.
                int workshopIndex = 0;
                int equipmentIndex = 0;
                for (int i = 0; i < centers.Count; i++)
                {
                    CuttingCenter center = centers[i];
                    for (int j = 0; j < numberOfWorkshop; j++)
                    {
                        //临时将经度定在某个范围内（由于目前的算法性能限制）
                        double currentLatitude = center.Latitude - locationRangeDelta + rand.NextDouble() * 2 * locationRangeDelta;
                        // The offset works out to center - 0.03 + r * 0.06. A draw of r = 0.5
                        // places the workshop exactly on the center's coordinate, while r close to
                        // 1 places it almost 0.03 above.
                        double currentLongitude = center.Longitude - locationRangeDelta2 + rand.NextDouble() * 2 * locationRangeDelta2;
                        // Like the centers, each workshop takes regions[0]. Its position is drawn
                        // independently of the other workshops around the same center.
                        Workshop work = new Workshop() { Name = "Workshop " + workshopIndex, Description = "Workshop " + workshopIndex, Latitude = currentLatitude, Longitude = currentLongitude, Region = regions[0] };
                        workshopIndex++;
                        for (int k = 0; k < numberOfLines; k++)
                        {
                            double electricity = rand.NextDouble();//随机得到电费情况
                            int numberOfWorkers = 5;//5个工人
                            // Every line has five workers. ReadyTime is midnight of the day after
                            // the run, because .Date drops the time of day from now plus one day.
                            ProductionLine line = new ProductionLine() { NumberOfWorkers = numberOfWorkers, ReadyTime = DateTime.Now.AddDays(1).Date };
                            work.Lines.Add(line);
                            for (int m = 0; m < numberOfEquipmentPerLines; m++)
                            {
                                // Machine m on each line uses machineTypesLine[m], so each line
                                // holds exactly one machine of each of the five types, the same
                                // types the style steps are paired with. CurrentLocation points to
                                // the workshop rather than to the line.
                                Equipment machine = new Equipment() { CurrentLocation = work, Name = "E" + equipmentIndex, Description = "Equipment " + equipmentIndex, IsAvailable = true, EquipmentType = machineTypesLine[m] };
                                line.CurrentEquipments.Add(machine);
                                equipmentIndex++;
                            }

                        }
                        // Workshops, lines and machines are never added to ctx directly. They hang
                        // off center.Workshops, work.Lines and line.CurrentEquipments and reach
                        // the context through the AddRange of centers below.
                        center.Workshops.Add(work);
                    }
                }
                ctx.CuttingCenters.AddRange(centers);

                //================== Efficiency ==============
                List<LineEfficiency> lineEfficiencies = new List<LineEfficiency>();
                // This loop makes one efficiency record for every line and style group: 80 lines ×
                // 2 groups = 160 records.
                foreach (var cc1 in centers)
                { foreach (var wk in cc1.Workshops.ToList())
                    { foreach (var line in wk.Lines)
                        { foreach (var sg in styleGroups)
                            { 
                                //对每个生产线，在每个款式上有个相应的效率值
                                double efficiency = rand.NextDouble();
                                // Efficiency is 0.7 + r * 0.5, which lies in [0.7, 1.2); a draw of
                                // r = 0.4 gives 0.9. StartDate is twelve months before the moment
                                // of the run, and each record reads DateTime.Now on its own.
                                LineEfficiency le = new LineEfficiency() { Line = line, StyleGroup = sg, StartDate = DateTime.Now.AddMonths(-12), Efficiency = 0.7 + efficiency * 0.5 };
                                lineEfficiencies.Add(le);
                            }
                        }
                    }
                }
                ctx.LineEfficiency.AddRange(lineEfficiencies);

                // Every Add and AddRange above only registers objects with ctx. This single call
                // is the point where the whole batch of data is saved together.
                ctx.SaveChanges();

            }



        }

       
    }
}
