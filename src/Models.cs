using System.Collections.Generic;

namespace ralvoZa
{
    /// <summary>
    ///     E = Estimated (to differentiate with database Order Model)
    ///     Estimated Orders to send to solver
    /// </summary>
    public class EOrder
    {
        /// <summary>
        /// Identifier matched against DailyProductionRate.OrderId and the ChangeOverSetupTime ids;
        /// the solver indexes orders by list position, so Id must equal that position.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Day before which this order may not be placed in a period; enters the ready-date row as
        /// a coefficient on y.
        /// </summary>
        public double ReadyToStartDay { get; set; }
        /// <summary>
        /// Due day; a period holding this order must end no later than this value.
        /// </summary>
        public double DeliveryDay { get; set; }
        public double Quantity { get; set; }
    }

    /// <summary>
    ///     E = Estimated (to differentiate with database Machine Model)
    ///     Estimated Machines to send to solver
    /// </summary>
    public class EMachine
    {
        /// <summary>
        /// Matched against DailyProductionRate.MachineId when rates are looked up.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Lower bound for every period end time of this machine and the fixed value of the first
        /// period's end-time row.
        /// </summary>
        public double ReadyToStartDay { get; set; }
    }


    /// <summary>
    ///     set of inputs for solver
    ///     a,p,q,t,x,y&z,fc,ec,σ,m,h,dtc,ftc,ht,hc,n,pt,e,α
    /// </summary>
    public class OrderMachineRateMatrix
    {
        /// <summary>
        /// Every order and machine pair used by the solver needs an entry, or its rate falls back
        /// to zero.
        /// </summary>
        public List<DailyProductionRate> productionRates { get; set; }
        public List<ChangeOverSetupTime> changeOverSetupTimes { get; set; }

        public OrderMachineRateMatrix()
        {
            productionRates = new List<DailyProductionRate>();
            changeOverSetupTimes = new List<ChangeOverSetupTime>();
        }
    }

    public class DailyProductionRate
    {
        public int OrderId { get; set; }
        public int MachineId { get; set; }
        public double Rate { get; set; }
    }

    public class ChangeOverSetupTime
    {
        public int FromOrderId { get; set; }
        public int ToOrderId { get; set; }
        public double SetupTimeInHours { get; set; }
    }
}
