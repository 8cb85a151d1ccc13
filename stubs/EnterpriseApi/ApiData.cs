// Part of the backend stand-in (see Program.cs): a small working replacement for the app's REST server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EnterpriseApi
{
    /// <summary>
    /// The in-memory state of the stand-in: data.json as loaded, plus the orders and punches
    /// expanded from its compact forms. Handlers run one at a time (Api.Map locks this object), so
    /// they may read and change it freely; posted counts and mail are added to these lists.
    /// </summary>
    public class ApiData
    {
        public Window Window { get; set; }
        public Settings Settings { get; set; }
        public List<DayPart> DayParts { get; set; } = new List<DayPart>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Store> Stores { get; set; } = new List<Store>();
        public List<LaborType> LaborTypes { get; set; } = new List<LaborType>();
        public List<Employee> Employees { get; set; } = new List<Employee>();
        public List<Shift> Shifts { get; set; } = new List<Shift>();

        [JsonPropertyName("punches")]
        public List<PunchEntry> PunchEntries { get; set; } = new List<PunchEntry>();

        public List<StoreDay> StoreDays { get; set; } = new List<StoreDay>();
        public List<MenuItem> Menu { get; set; } = new List<MenuItem>();
        public Dictionary<string, List<OrderTemplate>> OrderSets { get; set; } = new Dictionary<string, List<OrderTemplate>>();
        public List<ScheduleEntry> OrderSchedule { get; set; } = new List<ScheduleEntry>();
        public List<InventoryItem> InventoryItems { get; set; } = new List<InventoryItem>();
        public List<InventoryCount> InventoryCounts { get; set; } = new List<InventoryCount>();
        public List<Mail> Mails { get; set; } = new List<Mail>();
        public List<Driver> Drivers { get; set; } = new List<Driver>();
        public List<Trip> Trips { get; set; } = new List<Trip>();

        /// <summary>Every order, by store, business date and order number.</summary>
        [JsonIgnore]
        public List<Order> Orders { get; private set; }

        /// <summary>Every punch, by business date, store, employee and in-time; TCKey 1 up.</summary>
        [JsonIgnore]
        public List<Punch> Punches { get; private set; }

        /// <summary>
        /// Reads the data file and expands the orders and punches.
        /// </summary>
        public static ApiData Load(string path)
        {
            var data = JsonSerializer.Deserialize<ApiData>(File.ReadAllText(path), Api.JsonOptions);
            data.Punches = data.ExpandPunches();
            data.Orders = data.ExpandOrders();
            return data;
        }

        #region Look-ups

        /// <summary>
        /// Now, to the second, without an offset (how the API sends times).
        /// </summary>
        public static DateTime Now
        {
            get
            {
                var now = DateTime.Now;
                return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            }
        }

        /// <summary>
        /// A time of day ("HH:mm") on a date; null stays null.
        /// </summary>
        public static DateTime? TimeOn(DateTime date, string time)
        {
            if (time == null)
            {
                return null;
            }
            return date.Date + TimeSpan.Parse(time, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The user with this email (any case) and password, or null.
        /// </summary>
        public User FindUser(string email, string password)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase) && u.Password == password);
        }

        /// <summary>
        /// The user's stores in the user's order.
        /// </summary>
        public List<Store> StoresOf(User user)
        {
            return user.StoreIds.Select(Store).Where(s => s != null).ToList();
        }

        public Store Store(int id)
        {
            return Stores.FirstOrDefault(s => s.ID == id);
        }

        public Employee Employee(int empKey)
        {
            return Employees.FirstOrDefault(e => e.EmpKey == empKey);
        }

        public LaborType LaborType(int storeId, int key)
        {
            return LaborTypes.FirstOrDefault(l => l.StoreID == storeId && l.Key == key);
        }

        /// <summary>
        /// The day part an order time falls in: the last part starting at or before it; times
        /// before the first part's start belong to the last part.
        /// </summary>
        public string DayPartOf(DateTime time)
        {
            var part = DayParts.LastOrDefault(p => TimeSpan.Parse(p.Start, CultureInfo.InvariantCulture) <= time.TimeOfDay) ?? DayParts.Last();
            return part.Name;
        }

        #endregion

        #region Expansion

        List<Punch> ExpandPunches()
        {
            // An explicit punch of an employee on a date replaces that employee's shifts that day.
            var replaced = PunchEntries.Select(p => (p.EmpKey, p.BizDate.Date)).ToHashSet();
            var punches = new List<Punch>();
            for (var date = Window.From.Date; date <= Window.To.Date; date = date.AddDays(1))
            {
                var day = date.DayOfWeek.ToString().Substring(0, 3);
                foreach (var shift in Shifts)
                {
                    var days = shift.Days.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (days.Contains(day, StringComparer.OrdinalIgnoreCase) && !replaced.Contains((shift.EmpKey, date)))
                    {
                        punches.Add(MakePunch(shift, date));
                    }
                }
            }
            punches.AddRange(PunchEntries.Select(p => MakePunch(p, p.BizDate.Date)));

            punches = punches.OrderBy(p => p.BizDate).ThenBy(p => p.StoreID).ThenBy(p => p.EmpKey).ThenBy(p => p.InTime).ToList();
            for (int i = 0; i < punches.Count; i++)
            {
                punches[i].TCKey = i + 1;
            }
            return punches;
        }

        Punch MakePunch(PunchTemplate template, DateTime date)
        {
            var employee = Employee(template.EmpKey);
            var laborType = LaborType(employee.StoreID, template.LaborType);
            return new Punch
            {
                StoreID = employee.StoreID,
                EmpKey = employee.EmpKey,
                BizDate = date,
                InTime = TimeOn(date, template.In).Value,
                OutTime = TimeOn(date, template.Out),
                LaborType = laborType.Key,
                LaborTypeName = laborType.Name,
                Rate = laborType.Rate,
                Tips = template.Tips,
                CCTips = template.CCTips,
                Sales = template.Sales,
                Comp = template.Comp,
                Grat = template.Grat,
                Mileage = template.Mileage
            };
        }

        List<Order> ExpandOrders()
        {
            // For each store and date the last schedule entry naming them decides the order set.
            var sets = new Dictionary<(int StoreID, DateTime Date), List<OrderTemplate>>();
            foreach (var entry in OrderSchedule)
            {
                for (var date = entry.From.Date; date <= entry.To.Date; date = date.AddDays(1))
                {
                    var set = entry.Sets.Count == 0
                        ? new List<OrderTemplate>()
                        : OrderSets[entry.Sets[(date - entry.From.Date).Days % entry.Sets.Count]];
                    foreach (var storeId in entry.Stores)
                    {
                        sets[(storeId, date)] = set;
                    }
                }
            }

            return sets.OrderBy(s => s.Key.StoreID).ThenBy(s => s.Key.Date)
                .SelectMany(s => s.Value.OrderBy(t => t.No).Select(t => MakeOrder(s.Key.StoreID, s.Key.Date, t)))
                .ToList();
        }

        Order MakeOrder(int storeId, DateTime date, OrderTemplate template)
        {
            var store = Store(storeId);
            var taker = Employees.Where(e => e.StoreID == storeId).ElementAt(template.Taker - 1);
            var startTime = TimeOn(date, template.Time).Value;
            var items = template.Items.Select(MakeLine).ToList();

            var order = new Order
            {
                StoreID = storeId,
                BizDate = date,
                OrdNumber = date.Month * 10000 + date.Day * 100 + template.No,
                OrdStartTime = startTime,
                EmpKey = taker.EmpKey,
                Employee = taker.Name,
                OrdType = template.OrdType,
                Status = template.Status,
                GuestCount = template.GuestCount,
                DayPart = DayPartOf(startTime),
                Items = items,
                Cpns = template.Cpns,
                Adj = template.Adj,
                SubTotal = items.Sum(i => i.Total),
                DlvyFee = template.DlvyFee
            };
            order.Net = order.SubTotal + order.Cpns.Sum(c => c.Amount) + order.Adj.Sum(a => a.Amount);
            order.Tax = Math.Round(order.Net * store.TaxRate, 2);
            order.Amount = order.Net + order.Tax + order.DlvyFee;
            return order;
        }

        OrderLine MakeLine(ItemRef item)
        {
            var menuItem = Menu.First(m => m.EntID == item.EntID);
            return new OrderLine
            {
                EntID = menuItem.EntID,
                Name = menuItem.Name,
                Category = menuItem.Category,
                Qty = item.Qty,
                Amount = menuItem.Price * item.Qty,
                Options = item.Options.Select(id => MakeLine(new ItemRef { EntID = id, Qty = item.Qty })).ToList()
            };
        }

        #endregion
    }
}
