/*
 * Runs the program's data-seeding parts by name through ProgramStart, each against a new database
 * file, and checks the row counts and relations they leave behind. Each test first moves to an
 * empty working directory and forces the database to be created, then runs one or more parts and
 * queries a fresh ManufacturingContext.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using LostNFoundServer;
using Xunit;

namespace ralvoZa.Tests
{
    public class ManufacturingDataTests
    {
        // Each test gets its own working directory, so the relative database file is new; EF runs
        // its initializer once per process, so it is forced here to create the new file.
        static void UseFreshDatabase()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ralvoZa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The working directory belongs to the whole process, so this must happen before any
            // context opens the relative database file.
            Environment.CurrentDirectory = dir;
            using (var db = new ManufacturingContext())
                db.Database.Initialize(true);
        }

        [Fact]
        public void CreateAccurateDataSeedsTheSampleGraph()
        {
            UseFreshDatabase();
            ProgramStart.Run("CreateAccurateData");

            using (var db = new ManufacturingContext())
            {
                // The counts depend on one another: 20 styles with 3 sewing details each give 60
                // process details, and 2 centers with 3 workshops each give 6 workshops; at 2
                // lines per workshop that makes 12 lines, and one efficiency row per line and
                // style group gives 12 × 2 = 24.
                Assert.Equal(new[] { 5, 1, 2, 2, 2, 3, 20, 60, 60, 20, 2, 6, 12, 36, 24 }, new[]
                {
                    db.Regions.Count(), db.WorkCalendars.Count(), db.Customers.Count(), db.DeliveryLocations.Count(),
                    db.StyleGroups.Count(), db.EquipmentTypes.Count(), db.Styles.Count(), db.Set<StyleProcessDetail>().Count(),
                    db.EquipmentProcessTimes.Count(), db.Orders.Count(), db.CuttingCenters.Count(), db.Set<Workshop>().Count(),
                    db.Set<ProductionLine>().Count(), db.Set<Equipment>().Count(), db.LineEfficiency.Count()
                });
                Assert.All(db.Styles.Include("SewingDetails").ToList(), s => Assert.Equal(3, s.SewingDetails.Count));
            }
        }

        [Fact]
        public void ConfigurationAndMockDataExtendTheSeededData()
        {
            UseFreshDatabase();
            ProgramStart.Run("CreateAccurateData");
            // These parts run after CreateAccurateData and in this order, each adding to the data
            // that the earlier parts left.
            foreach (var part in new[] { "CreateConfigurationData", "CreateManyMockData_2", "CreateManyMockData_3", "CreateManyMockData_4" })
                ProgramStart.Run(part);

            using (var db = new ManufacturingContext())
            {
                int firstRegion = db.Regions.First().Id;
                Assert.Equal(3, db.StorageLocations.Count(s => s.Region.Id == firstRegion));
                Assert.Equal(20, db.PotentialCuttingCenters.Count(c => c.Region.Id == firstRegion));
                // 3 workshops of CreateAccurateData with 2 lines each, then 5 more per center,
                // then 3 more lines in every workshop.
                var centers = db.CuttingCenters.Include(c => c.Workshops.Select(w => w.Lines)).ToList();
                Assert.All(centers, c => Assert.Equal(3 + 5, c.Workshops.Count));
                var lines = centers.SelectMany(c => c.Workshops).Select(w => w.Lines.Count).OrderBy(n => n);
                // Each center's 3 seeded workshops end with 2 + 3 = 5 lines and its 5 new
                // workshops with 3 lines, so the 2 centers give six 5s and ten 3s, 60 lines in
                // all.
                Assert.Equal(Enumerable.Repeat(3, 10).Concat(Enumerable.Repeat(5, 6)), lines);
                // 24 from CreateAccurateData, then one per line and style group.
                int pairs = db.LineEfficiency.Select(e => new { e.Line.Id, Group = e.StyleGroup.Id }).Distinct().Count();
                // 60 lines × 2 style groups give 120 distinct pairs, so the 24 original rows
                // repeat pairs of the 12 seeded lines, and the table holds 24 + 120 rows.
                Assert.Equal(60 * 2, pairs);
                Assert.Equal(24 + 60 * 2, db.LineEfficiency.Count());
            }
        }

        [Fact]
        public void DeliveryLocationsLieInTheirOwnRegions()
        {
            UseFreshDatabase();
            ProgramStart.Run("CreateManyMockData");

            // ToList runs the query with each Region loaded, and the sort by Id then happens in
            // memory.
            using (var db = new ManufacturingContext())
                Assert.Equal(new[] { "Shanghai East China", "Paris Europe", "NY USA", "Tokyo Japan" },
                    db.DeliveryLocations.Include("Region").ToList().OrderBy(d => d.Id).Select(d => d.Name + " " + d.Region.Name));
        }
    }
}
