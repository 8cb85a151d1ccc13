using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Enterprise.Models;
using Utilities;

namespace Enterprise.Utils
{
    /// <summary>
    /// Turns one store's figures into the KPI cards the settings enable, in the settings' order.
    /// </summary>
    public class KPIHelper
    {
        public class KPI
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        readonly MobileSalesPresentationModel.PresentationSalesObj model;

        public KPIHelper(MobileSalesPresentationModel.PresentationSalesObj model)
        {
            this.model = model;
        }

        public List<KPI> GetKPIList(App.SettingsItem[] settings)
        {
            return settings.Where(x => x.Enabled && Constants.KPIPropertyNames.ContainsKey(x.Name)).Select(x => new KPI
            {
                Name = x.Name,
                Value = ReflectionHelper.GetNestedPropertyValue(model, Constants.KPIPropertyNames[x.Name])?.ToString()
            }).ToList();
        }

        /// <summary>
        /// Renames the KPI held in the Constants.KPI field kpiField from oldName to newName: the
        /// field, its settings row and its property lookup follow.
        /// </summary>
        public static void ChangeKPIName(App.SettingsItem[] settings, string kpiField, string oldName, string newName)
        {
            foreach (var setting in settings.Where(x => x.Name == oldName))
            {
                setting.Name = newName;
            }
            // The lookup is read before the field changes: KPIPropertyNames is built from the field
            // when first used, which may be now.
            Constants.KPIPropertyNames[newName] = Constants.KPIPropertyNames[oldName];
            typeof(Constants.KPI).GetField(kpiField, BindingFlags.Public | BindingFlags.Static).SetValue(null, newName);
        }
    }
}
