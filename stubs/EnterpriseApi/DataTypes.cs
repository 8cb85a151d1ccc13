// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EnterpriseApi
{
    // The records of data.json, one class per kind. Names follow the API fields where one exists.
    // Dates read from the file are DateTime of kind Unspecified; times of day stay strings ("HH:mm")
    // and are put on a date with ApiData.TimeOn.

    public class Window
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }

    public class Settings
    {
        /// <summary>First hour of the sales-by-time span (the same for every store).</summary>
        public int OpenHour { get; set; }

        /// <summary>Hour at which the sales-by-time span ends.</summary>
        public int CloseHour { get; set; }

        /// <summary>Delivery promise time in minutes (late when exceeded).</summary>
        public int PromiseMinutes { get; set; }

        /// <summary>Small-order threshold used when a request leaves OrdMaxAmt out.</summary>
        public decimal OrdMaxAmt { get; set; }
    }

    public class DayPart
    {
        public string Name { get; set; }

        /// <summary>"HH:mm"; the part runs until the next part's Start.</summary>
        public string Start { get; set; }
    }

    public class User
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>The user's own employee: sender of the user's mail, recipient of the inbox.</summary>
        public int EmpKey { get; set; }

        /// <summary>The user's stores, in the order the login answer lists them.</summary>
        public List<int> StoreIds { get; set; } = new List<int>();

        /// <summary>Config flags as the app reads them: "true" / "false" strings.</summary>
        public Dictionary<string, string> Config { get; set; } = new Dictionary<string, string>();
    }

    public class Store
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int CorporateID { get; set; }
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public int ParentGrpID { get; set; }

        /// <summary>1 = Active.</summary>
        public int Status { get; set; }

        /// <summary>Licence numbers; 2 (Driver) is never given.</summary>
        public List<int> Licenses { get; set; } = new List<int>();

        public int InvCntTimeout { get; set; }

        /// <summary>2..7 (2 = Sunday for Payroll and Inventory, Monday for Dashboard and Reports).</summary>
        public int WeekStartDay { get; set; }

        /// <summary>Count-type key to name: 1 = weekly, 2 = monthly, any other key = daily.</summary>
        public Dictionary<int, string> InventCounts { get; set; } = new Dictionary<int, string>();

        public decimal TaxRate { get; set; }
        public int Temp { get; set; }
        public string Weather { get; set; }
        public string IconUrl { get; set; }
    }

    public class LaborType
    {
        public int StoreID { get; set; }
        public int Key { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
    }

    public class Employee
    {
        public int EmpKey { get; set; }
        public int StoreID { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string SSNum { get; set; }
        public string EmpNum { get; set; }
        public List<int> LaborTypes { get; set; } = new List<int>();

        public string Name => FName + " " + LName;
    }

    /// <summary>
    /// What a shift or an explicit punch has in common.
    /// </summary>
    public class PunchTemplate
    {
        public int EmpKey { get; set; }
        public int LaborType { get; set; }
        public string In { get; set; }

        /// <summary>"HH:mm", or null while still clocked in.</summary>
        public string Out { get; set; }

        public decimal Tips { get; set; }
        public decimal CCTips { get; set; }
        public decimal Sales { get; set; }
        public decimal Comp { get; set; }
        public decimal Grat { get; set; }
        public decimal Mileage { get; set; }
    }

    /// <summary>
    /// A recurring shift: a punch on every window date whose weekday is in Days ("Mon Tue ...").
    /// </summary>
    public class Shift : PunchTemplate
    {
        public string Days { get; set; }
    }

    /// <summary>
    /// A punch on one date; replaces the employee's shift punches on that date.
    /// </summary>
    public class PunchEntry : PunchTemplate
    {
        public DateTime BizDate { get; set; }
    }

    /// <summary>
    /// A time-clock punch, expanded from the shifts and punches of data.json at load.
    /// </summary>
    public class Punch
    {
        public int TCKey { get; set; }
        public int StoreID { get; set; }
        public int EmpKey { get; set; }
        public DateTime BizDate { get; set; }
        public DateTime InTime { get; set; }

        /// <summary>Null while the employee is clocked in.</summary>
        public DateTime? OutTime { get; set; }

        public int LaborType { get; set; }
        public string LaborTypeName { get; set; }
        public decimal Rate { get; set; }
        public decimal Tips { get; set; }
        public decimal CCTips { get; set; }
        public decimal Sales { get; set; }
        public decimal Comp { get; set; }
        public decimal Grat { get; set; }
        public decimal Mileage { get; set; }
    }

    /// <summary>
    /// Per-store daily figures that orders don't give (gift cards, removed payments, payouts). A
    /// store-day without an entry has zeros.
    /// </summary>
    public class StoreDay
    {
        public int StoreID { get; set; }
        public DateTime BizDate { get; set; }
        public int GCCnt { get; set; }
        public decimal GCAmt { get; set; }
        public int RemovedPayments { get; set; }
        public decimal RemovedAmt { get; set; }
        public int RemvdItmCnt { get; set; }
        public decimal RemvdItmAmt { get; set; }
        public decimal Payouts { get; set; }
        public decimal OverShort { get; set; }
    }

    public class MenuItem
    {
        public int EntID { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// One order of an order set in data.json; it becomes an Order on each date the set is used.
    /// </summary>
    public class OrderTemplate
    {
        public int No { get; set; }
        public string Time { get; set; }
        public string OrdType { get; set; }
        public string Status { get; set; }
        public int GuestCount { get; set; }

        /// <summary>1-based position of the order taker among the store's employees.</summary>
        public int Taker { get; set; }

        public List<ItemRef> Items { get; set; } = new List<ItemRef>();
        public List<Adjustment> Cpns { get; set; } = new List<Adjustment>();
        public List<Adjustment> Adj { get; set; } = new List<Adjustment>();
        public decimal DlvyFee { get; set; }
    }

    public class ItemRef
    {
        public int EntID { get; set; }
        public int Qty { get; set; }

        /// <summary>Menu EntIDs of the item's options.</summary>
        public List<int> Options { get; set; } = new List<int>();
    }

    /// <summary>
    /// A coupon or an adjustment; Amount is negative. Adjustment Type is "Comp" or "Discount".
    /// </summary>
    public class Adjustment
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public string Type { get; set; }
    }

    public class ScheduleEntry
    {
        public List<int> Stores { get; set; } = new List<int>();
        public DateTime From { get; set; }
        public DateTime To { get; set; }

        /// <summary>Order-set names used in turn, day by day; empty = no orders.</summary>
        public List<string> Sets { get; set; } = new List<string>();
    }

    /// <summary>
    /// An order, expanded from the order sets and the schedule at load.
    /// </summary>
    public class Order
    {
        public int StoreID { get; set; }
        public DateTime BizDate { get; set; }
        public int OrdNumber { get; set; }
        public DateTime OrdStartTime { get; set; }
        public int EmpKey { get; set; }

        /// <summary>The order taker's name.</summary>
        public string Employee { get; set; }

        public string OrdType { get; set; }

        /// <summary>"Open", "Closed" or "Void".</summary>
        public string Status { get; set; }

        public int GuestCount { get; set; }
        public string DayPart { get; set; }
        public List<OrderLine> Items { get; set; }
        public List<Adjustment> Cpns { get; set; }
        public List<Adjustment> Adj { get; set; }

        /// <summary>Items with their options.</summary>
        public decimal SubTotal { get; set; }

        /// <summary>SubTotal plus coupons and adjustments (both negative).</summary>
        public decimal Net { get; set; }

        public decimal Tax { get; set; }
        public decimal DlvyFee { get; set; }

        /// <summary>Net + Tax + DlvyFee.</summary>
        public decimal Amount { get; set; }

        public bool IsVoid => Status == "Void";
    }

    public class OrderLine
    {
        public int EntID { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public int Qty { get; set; }

        /// <summary>Price * Qty, without options.</summary>
        public decimal Amount { get; set; }

        public List<OrderLine> Options { get; set; } = new List<OrderLine>();

        /// <summary>Amount with the options.</summary>
        public decimal Total => Amount + Options.Sum(o => o.Amount);
    }

    public class InventoryItem
    {
        public int InventItmKey { get; set; }
        public int EntID { get; set; }
        public string ItmName { get; set; }
        public string ItmNumber { get; set; }
        public string InvUnitAbbr { get; set; }
        public string CatName { get; set; }
        public string GroupName { get; set; }
        public string LocName { get; set; }
        public int LocStkKey { get; set; }

        /// <summary>Count-type keys the item is counted in.</summary>
        public List<int> CountTypes { get; set; } = new List<int>();

        public List<int> Stores { get; set; } = new List<int>();
    }

    public class InventoryCount
    {
        public int InventCntKey { get; set; }
        public int StoreID { get; set; }
        public int InvItmKey { get; set; }
        public int InvCntType { get; set; }
        public DateTime InvCntDate { get; set; }
        public double InvCnt { get; set; }
        public DateTime CountTime { get; set; }
        public string InvCntBy { get; set; }
        public bool IsWeekEnd { get; set; }
    }

    public class Mail
    {
        public int MailKey { get; set; }
        public int FromEmpKey { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool Required { get; set; }
        public DateTime SendTime { get; set; }
        public DateTime DeferTime { get; set; }
        public bool DeletedBySender { get; set; }
        public List<MailRecipient> Recipients { get; set; } = new List<MailRecipient>();
    }

    public class MailRecipient
    {
        /// <summary>Inbox row ID; never equal to a MailKey.</summary>
        public int EmployeeMailKey { get; set; }

        public int ToEmpKey { get; set; }
        public bool IsRead { get; set; }
        public DateTime? ReadTime { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? DeletedTime { get; set; }
    }

    public class Driver
    {
        public int DeliveryDriverKey { get; set; }
        public int EmpKey { get; set; }
        public int StoreID { get; set; }
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }

        /// <summary>Times of day, applied to the requested business date.</summary>
        public string ShiftStart { get; set; }
        public string ShiftEnd { get; set; }
    }

    /// <summary>
    /// A delivery trip. The times are times of day ("HH:mm"), applied to the requested business
    /// date; DeliveryTime null = not delivered.
    /// </summary>
    public class Trip
    {
        public int TripID { get; set; }
        public int DeliveryOrderID { get; set; }

        /// <summary>The driver's DeliveryDriverKey.</summary>
        public int DriverKey { get; set; }

        public int OrderNumber { get; set; }
        public string StreetAddr { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string TakenBy { get; set; }
        public string OrdStartTime { get; set; }
        public string DispatchTime { get; set; }
        public string DeliveryTime { get; set; }
    }
}
