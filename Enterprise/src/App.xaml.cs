/*
 * Sets up the app with a login page at the root of a navigation stack and keeps the KPI settings
 * stored in Application.Properties. On start it checks the stored keys against
 * SettingsOrderAndName and, if any display name is missing or an unknown key is present, writes
 * and saves a default layout. It then reads the stored keys back into SettingsConfigArray, sorted
 * by stored position. Each setting uses two properties: its display name holds the enabled flag,
 * and its order key holds its position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Enterprise.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Utilities;
using Enterprise.Views;
using Enterprise.Utils;

namespace Enterprise
{
    public partial class App : Application
    {
        public static Service Service { get; set; }

        public static double ScreenWidth => Current.MainPage.Width;

        /// <summary>
        /// Holds the settings in display order. InitializeSettingsConfig fills it when it writes
        /// defaults, and GetSettingsConfig then replaces it with what the properties hold.
        /// </summary>
        public static SettingsItem[] SettingsConfigArray;

        /// <summary>
        /// Maps each persisted order key to its display name, and the name is also the property key
        /// for the enabled flag. Names must stay unique, because lookups by name use
        /// SingleOrDefault.
        /// </summary>
        public static Dictionary<string, string> SettingsOrderAndName = new Dictionary<string, string>
        {
            {"CorpIdOrder", "Corp Id"},
            {"WeatherOrder", "Weather"},
            {"NetSalesOrder", "Net Sales"},
            {"LaborPercentageOrder", "Labor %"},
            {"LaborOrder", "Labor"},
            {"LastYearOrder", "Same Wk LY"},
            {"VoidCountOrder", "Voids #"},
            {"VoidAmountOrder", "Voids $"},
            {"CompAmountOrder", "Comps $"},
            {"gcCountOrder", "GC Sold #"},
            {"gcAmountOrder", "GC Sold $"},
            {"OrderCountOrder", "Ord Cnt"},
            {"OpenOrdersOrder", "Open Orders"},
            {"RemvdAmountOrder", "Remvd $"},
            {"RemovedPaymentsOrder", "Remvd Payments"},
            {"CheckAvgOrder", "Chk Avg"},
            {"ClockedInOrder", "Clocked In"},
            {"PrevSalesOrder", "Prev Wk Day"},
            {"PrevSalesPctOrder", "Prev Wk Day %"},
            {"LastYearSalesPctOrder", "Same Wk LY %"},
            {"RemvdItmAmtOrder", "Remvd Itm $"},
            {"RemvdItmCntOrder", "Remvd Itm #"},
            {"PayoutsOrder", "Payouts"},
            {"Over/ShortOrder", "Over/Short"},
            {"OrdMaxAmtOrder", Constants.KPI.OrdMaxCnt}
        };       

        public App()
        {
            InitializeComponent();

            // LoginPage is the navigation root, so Logout's PopToRootAsync returns there.
            MainPage = new NavigationPage (new LoginPage());
        }

        protected override void OnStart()
        {
            // Blocks until the defaults are written, so GetSettingsConfig reads a complete set.
            // Task.Run keeps the awaited work off the thread that Wait holds.
            Task.Run(async () => await InitializeSettingsConfig()).Wait();

            GetSettingsConfig();
        }

        async Task InitializeSettingsConfig()
        {
            bool Property_Already_Exists = false;

            // Stops at the first display name with no stored property, so the flag ends true only
            // when every name is present.
            foreach (var item in SettingsOrderAndName)
            {
                Property_Already_Exists = Current.Properties.ContainsKey(item.Value);

                if (!Property_Already_Exists)
                    break;
            }

            // The allowed property keys are every order key, every name, the device id and the
            // small-order threshold. Anything else counts as stale.
            List<string> keys = SettingsOrderAndName.Keys.Concat(SettingsOrderAndName.Values).ToList();
            keys.Add(CacheManager.Keys.DeviceId.ToString());
            keys.Add(CacheManager.Keys.OrdMaxAmt.ToString());
            // Stored keys that are not in the allowed list. Any one of them forces the defaults to
            // be rewritten below, and each of them is deleted.
            List<string> removedKeys = Current.Properties.Keys.Except(keys).ToList();

            if (Property_Already_Exists == false || removedKeys.Count > 0)
            {
                // The Order values here skip 11, 17 and 23, but they are not stored. The loop
                // below stores each item's array position instead, so stored positions run from 0
                // to 24 without gaps.
                SettingsConfigArray = new SettingsItem[]
                {
                    new SettingsItem(){ Name = "Corp Id", Enabled = true,Order = 0 },
                    new SettingsItem(){ Name = "Labor %", Enabled = true,Order = 1 },
                    new SettingsItem(){ Name = "Net Sales", Enabled = true,Order = 2 },
                    new SettingsItem(){ Name = "Clocked In", Enabled = true,Order = 3 },
                    new SettingsItem(){ Name = "Voids $", Enabled = true,Order = 4 },
                    new SettingsItem(){ Name = "Remvd $", Enabled = true,Order = 5 },
                    new SettingsItem(){ Name =Constants.KPI.OrdMaxCnt , Enabled = true,Order = 6 },
                    new SettingsItem(){ Name = "Open Orders", Enabled = true,Order = 7 },
                    new SettingsItem(){ Name = "Over/Short", Enabled = true,Order = 8 },
                    new SettingsItem(){ Name = "Payouts", Enabled = true,Order = 9 },
                    new SettingsItem(){ Name = "Chk Avg", Enabled = true,Order = 10 },
                    //intentionally skipping over #11 to match Enterprise KPI Data indexLimit
                    new SettingsItem(){ Name = "Prev Wk Day %", Enabled = true,Order = 12 },
                    new SettingsItem(){ Name = "Same Wk LY %", Enabled = true,Order = 13 },
                    new SettingsItem(){ Name = "Weather", Enabled = true,Order = 14 },
                    new SettingsItem(){ Name = "Labor", Enabled = true,Order = 15 },
                    new SettingsItem(){ Name = "Voids #", Enabled = true,Order = 16 },
                    // intentionally skipping #17
                    new SettingsItem(){ Name = "Comps $", Enabled = true,Order = 18 },
                    new SettingsItem(){ Name = "GC Sold #", Enabled = true,Order = 19 },
                    new SettingsItem(){ Name = "GC Sold $", Enabled = true,Order = 20 },
                    new SettingsItem(){ Name = "Ord Cnt", Enabled = true,Order = 21 },
                    new SettingsItem(){ Name = "Remvd Payments", Enabled = true,Order = 22 },
                    // intentionally skipping #23
                    new SettingsItem(){ Name = "Prev Wk Day", Enabled = true,Order = 24 },
                    new SettingsItem(){ Name = "Remvd Itm #", Enabled = true,Order = 25 },
                    new SettingsItem(){ Name = "Remvd Itm $", Enabled = true,Order = 26 },
                    new SettingsItem(){ Name = "Same Wk LY", Enabled = true,Order = 27 }
                };

                foreach (var key in removedKeys)
                    Current.Properties.Remove(key);

                int index = 0;
                foreach(var item in SettingsConfigArray)
                {
                    // Finds the order key for this name. For example, "Labor %" gives
                    // "LaborPercentageOrder", which then gets position 1.
                    string order = SettingsOrderAndName.SingleOrDefault(x => x.Value == item.Name).Key;


                    // Every setting is re-enabled here, so a rewrite discards earlier enabled
                    // choices as well as the earlier order.
                    Current.Properties[item.Name] = true;
                    Current.Properties[order] = index++;
                }

                // Persists the result, so the next start finds every name and no unknown key and
                // skips this block.
                await Current.SavePropertiesAsync();
            }
        }

        void GetSettingsConfig()
        {
            // Reads only when the Corp Id pair exists. Otherwise SettingsConfigArray keeps
            // whatever it held.
            if( Current.Properties.ContainsKey("Corp Id") && Current.Properties.ContainsKey("CorpIdOrder") )
            {
                // Fills slot i with the setting whose stored order equals i, so after a rewrite
                // each of the 25 slots gets one. A slot with no match keeps an empty SettingsItem,
                // and an order key missing from the properties throws.
                SettingsConfigArray = new SettingsItem[SettingsOrderAndName.Count];
                for (int i = 0; i < SettingsOrderAndName.Count; i++)
                {
                    var setting = new SettingsItem();

                    foreach(var key in SettingsOrderAndName)
                    {
                        if(i == (int) Current.Properties[key.Key])
                        {
                            setting.Name = key.Value;
                            setting.Enabled = (bool) Current.Properties[key.Value];
                            setting.Order = (int) Current.Properties[key.Key];
                            break;
                        }
                    }

                    SettingsConfigArray[i] = setting;
                }
            }
        }

        public class SettingsItem
        {
            public string Name { get; set; }
            public bool Enabled { get; set; }
            public bool HideRow { get; set; }
            public int Order { get; set; }
        }

        /// <summary>
        /// Adds a flag that marks the order-maximum KPI, plus a read-only inverse of that flag.
        /// </summary>
        public class SettingsPresentationItem : SettingsItem
        {
          public bool IsOrdMaxAmt {get;set;}
          public bool NotOrdMaxAmt => !IsOrdMaxAmt;
        }

            
        /// <summary>
        /// Runs in a fixed order: end the service session, drop the shared service, remove the
        /// cached credentials, then pop to the login page. If LogoutAsync throws, none of the later
        /// steps run.
        /// </summary>
        public static async Task Logout(INavigation navigation)
        {
            await Service.LogoutAsync();

            Service = null;

            CacheManager.Instance.RemoveEntry(CacheManager.Keys.Credentials);

            await navigation.PopToRootAsync();
        }
        
    }
}
