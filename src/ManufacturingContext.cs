/*
 * Entity Framework 6 context for the manufacturing data: each DbSet exposes one entity class for
 * queries and saves. Classes reached only through navigation properties, such as Workshop or
 * Equipment, are mapped as well.
 */
using System.Data.Entity;

namespace LostNFoundServer
{
    /// <summary>
    /// The manufacturing database; uses the connection string named ManufacturingContext.
    /// </summary>
    public class ManufacturingContext : DbContext
    {
        /// <summary>
        /// The name= form makes EF look the string up only in the configuration file and throw if
        /// it is missing, instead of reading the text as a database name.
        /// </summary>
        public ManufacturingContext() : base("name=ManufacturingContext")
        {
        }

        public DbSet<Region> Regions { get; set; }
        public DbSet<WorkCalendar> WorkCalendars { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<DeliveryLocation> DeliveryLocations { get; set; }
        public DbSet<StyleGroup> StyleGroups { get; set; }
        public DbSet<EquipmentType> EquipmentTypes { get; set; }
        public DbSet<Style> Styles { get; set; }
        public DbSet<CustomerOrder> Orders { get; set; }
        public DbSet<EquipmentProcessTime> EquipmentProcessTimes { get; set; }
        public DbSet<CuttingCenter> CuttingCenters { get; set; }
        public DbSet<LineEfficiency> LineEfficiency { get; set; }
        public DbSet<StorageLocation> StorageLocations { get; set; }
        public DbSet<PotentialCuttingCenter> PotentialCuttingCenters { get; set; }
    }
}
