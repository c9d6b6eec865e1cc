/*
 * Entity classes for the manufacturing database: regions, calendars and shifts, locations of
 * several kinds, lines and equipment, styles with their process steps and equipment times,
 * customer orders and line efficiencies. EF maps them by convention, with Id as each key. A
 * collection with no matching reference on the other class becomes a hidden foreign key column on
 * the item's row. Constructors create the collections so a new object can be filled before it is
 * saved.
 */
using System;
using System.Collections.Generic;

namespace LostNFoundServer
{
    /// <summary>
    /// EF stores the integer position, Both as 0 up to UnAssigned as 5, so reordering or inserting
    /// members changes the meaning of rows already saved.
    /// </summary>
    public enum OrderAssignmentStatus { Both, Assigned, NoneAssigned, Received, Todo, UnAssigned }

    public enum OrderProcessStatus { NotStarted, NotProcessed, New, NotProcessedYet, NotStart, UnStarted }

    public class Region
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Working days, holidays and shifts; the day lists are not stored.</summary>
    public class WorkCalendar
    {
        public WorkCalendar()
        {
            WeeklyNoneWorkingDays = new List<int>();
            Hollidays = new List<Holliday>();
            NormalWorkingPeriods = new List<WorkingShift>();
            SpecialNoneWorkingPeriods = new List<WorkingShift>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public List<int> WeeklyNoneWorkingDays { get; set; }
        /// <summary>
        /// Each holiday row holds one calendar key, so a holiday belongs to at most one calendar.
        /// </summary>
        public virtual ICollection<Holliday> Hollidays { get; set; }
        /// <summary>
        /// Shifts are the items of two lists here, so a shift row gets two separate calendar keys.
        /// It can be in one calendar's normal periods and another's special periods, but never in
        /// two calendars' normal periods.
        /// </summary>
        public virtual ICollection<WorkingShift> NormalWorkingPeriods { get; set; }
        public virtual ICollection<WorkingShift> SpecialNoneWorkingPeriods { get; set; }
    }

    /// <summary>A yearly holiday starting on Month/Date for ContinueDays days.</summary>
    public class Holliday
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Month { get; set; }
        public int Date { get; set; }
        public int ContinueDays { get; set; }
    }

    /// <summary>A shift from StartTime to EndTime in decimal hours (8.5 = 08:30).</summary>
    public class WorkingShift
    {
        public WorkingShift()
        {
            DayOfWeek = new List<int>();
            SpecialDates = new List<DateTime>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public bool Overtime { get; set; }
        /// <summary>
        /// Nothing here keeps StartTime below EndTime or inside 0 to 24; 17.75 means 17:45.
        /// </summary>
        public double StartTime { get; set; }
        public double EndTime { get; set; }
        /// <summary>
        /// EF6 maps no list of primitive values, so DayOfWeek and SpecialDates are not saved, and a
        /// shift read back keeps the empty lists from its constructor.
        /// </summary>
        public List<int> DayOfWeek { get; set; }
        public List<DateTime> SpecialDates { get; set; }
    }

    public class Customer
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string ContactPerson { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }

    /// <summary>A named place on the map, in a region, working to a calendar.</summary>
    public abstract class Location
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public virtual Region Region { get; set; }
        public virtual WorkCalendar WorkCalendar { get; set; }
    }

    /// <summary>A location that equipment can stand in (Equipment.CurrentLocation).</summary>
    public abstract class EquipmentLocation : Location
    {
        public EquipmentLocation()
        {
            Equipments = new List<Equipment>();
        }

        /// <summary>
        /// EF pairs this list with Equipment.CurrentLocation as the two ends of one relationship.
        /// After change detection, adding an equipment here sets its CurrentLocation, and setting
        /// CurrentLocation adds it here.
        /// </summary>
        public virtual ICollection<Equipment> Equipments { get; set; }
    }

    public class DeliveryLocation : Location
    {
        public DeliveryLocation()
        {
            Customers = new List<Customer>();
        }

        /// <summary>
        /// Each customer row holds one such key, so a customer is listed under at most one delivery
        /// location.
        /// </summary>
        public virtual ICollection<Customer> Customers { get; set; }
    }

    public class CuttingCenter : EquipmentLocation
    {
        public CuttingCenter()
        {
            Workshops = new List<Workshop>();
        }

        public virtual ICollection<Workshop> Workshops { get; set; }
    }

    public class Workshop : EquipmentLocation
    {
        public Workshop()
        {
            Lines = new List<ProductionLine>();
        }

        public virtual ICollection<ProductionLine> Lines { get; set; }
    }

    public class StorageLocation : Location
    {
    }

    public class PotentialCuttingCenter : Location
    {
        public double Capacity { get; set; }
    }

    public class ProductionLine
    {
        public ProductionLine()
        {
            CurrentEquipments = new List<Equipment>();
        }

        public int Id { get; set; }
        public int NumberOfWorkers { get; set; }
        public DateTime ReadyTime { get; set; }
        public virtual WorkCalendar WorkCalendar { get; set; }
        /// <summary>
        /// Equipment has no reference to its line, so this is a relationship apart from
        /// EquipmentLocation.Equipments: an equipment can be on one line and at a location at once.
        /// </summary>
        public virtual ICollection<Equipment> CurrentEquipments { get; set; }
    }

    public class Equipment
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsAvailable { get; set; }
        public virtual EquipmentType EquipmentType { get; set; }
        public virtual EquipmentLocation CurrentLocation { get; set; }
    }

    public class EquipmentType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class StyleGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class Style
    {
        public Style()
        {
            SewingDetails = new List<StyleProcessDetail>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double StandardTime { get; set; }
        public virtual StyleGroup Group { get; set; }
        /// <summary>
        /// EF pairs this list with StyleProcessDetail.Style as one relationship, so each step
        /// belongs to one style.
        /// </summary>
        public virtual ICollection<StyleProcessDetail> SewingDetails { get; set; }
    }

    /// <summary>One process step of a style and the steps that come before it.</summary>
    public class StyleProcessDetail
    {
        public StyleProcessDetail()
        {
            PreProcessDetails = new List<StyleProcessDetail>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public virtual Style Style { get; set; }
        /// <summary>
        /// With no inverse list, each step row keeps one key to the step whose list holds it. A
        /// step can therefore be the predecessor of only one other step, while one step may have
        /// many predecessors.
        /// </summary>
        public virtual ICollection<StyleProcessDetail> PreProcessDetails { get; set; }
    }

    /// <summary>Time one equipment type needs for one process step.</summary>
    public class EquipmentProcessTime
    {
        public int Id { get; set; }
        public virtual EquipmentType EquipmentType { get; set; }
        public virtual StyleProcessDetail ProcessDetail { get; set; }
        public double StandardTime { get; set; }
    }

    public class CustomerOrder
    {
        public int Id { get; set; }
        public string Comments { get; set; }
        public virtual Customer Customer { get; set; }
        public virtual Style Style { get; set; }
        public virtual DeliveryLocation FinalDeliveryLocation { get; set; }
        public int Quantity { get; set; }
        public DateTime RequestDeliveryDate { get; set; }
        public DateTime ReadyToProcessDate { get; set; }
        /// <summary>
        /// A new order starts as Both and NotStarted, the 0 members of the two enums, since no
        /// constructor sets them.
        /// </summary>
        public OrderAssignmentStatus AssignmentStatus { get; set; }
        public OrderProcessStatus ProcessStatus { get; set; }
        public bool Firm { get; set; }
        /// <summary>
        /// The order row holds a nullable key to the center, so an order may have no assigned
        /// center.
        /// </summary>
        public virtual CuttingCenter AssignedToCenter { get; set; }
    }

    /// <summary>How efficiently a line sews a style group from StartDate on.</summary>
    public class LineEfficiency
    {
        public int Id { get; set; }
        public virtual ProductionLine Line { get; set; }
        public virtual StyleGroup StyleGroup { get; set; }
        public DateTime StartDate { get; set; }
        public double Efficiency { get; set; }
    }
}
