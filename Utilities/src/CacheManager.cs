/*
 * Holds app data in two stores, both keyed by an Enum that is usually a member of the nested Keys
 * list. One store is an in-memory dictionary on a single lazily created instance. The other is
 * Xamarin.Forms Application.Current.Properties, which is saved to storage after a write. Reads
 * from either store return default(T) when the key is missing or the stored value cannot be cast
 * to T, so a caller cannot tell a missing entry from one of the wrong type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Utilities
{
    public sealed class CacheManager
    {
        /// <summary>
        /// Lazy with its default thread-safety mode runs the private constructor once, on the first
        /// access to Instance.
        /// </summary>
        private static readonly Lazy<CacheManager> instance =
            new Lazy<CacheManager>(() => new CacheManager());

        public static CacheManager Instance => instance.Value;

        private CacheManager()
        {
            CacheEntries = new Dictionary<Enum, object>();
        }

        #region Enums

        public enum Keys
        {
            Menu,
            Stores,
            Config,
            OrdMaxAmt,
            Email,
            PayrollDetails,
            Store,
            CustomerInfo,
            GetAppConfigResponse,
            IsGuest,
            ItemObject,
            ShowRewardsTab,
            Promos,
            States,
            Holidays,
            OrdTrackerId,
            EmployeeName,
            Credentials,
            DeviceId,
        }

        #endregion Enums

        /// <summary>
        /// Keys are boxed enum values, so equality checks both the enum type and the value. Two
        /// enum types with the same underlying number are separate entries.
        /// </summary>
        public Dictionary<Enum, object> CacheEntries { get; set; }

        public void AddEntry(Enum key, object value)
        {
            // Overwrites an existing entry instead of letting Add throw on a duplicate key.
            if (CacheEntries.ContainsKey(key))
            {
                CacheEntries[key] = value;
            }
            else
            {
                CacheEntries.Add(key, value);
            }
        }

        /// <summary>
        /// Return default(T) if not found
        /// </summary>
        public T GetEntry<T>(Enum key)
        {
            if (CacheEntries.ContainsKey(key))
            {
                T entry;

                try
                {
                    // A failed unboxing or reference cast lands in the catch and yields
                    // default(T). For example, an int stored here but read as long gives 0.
                    entry = (T)CacheEntries[key];
                }
                catch
                {
                    entry = default(T);
                }

                return entry;
            }
            else
            {
                return default(T);
            }
        }

        public void RemoveEntry(Enum key)
        {
            if (CacheEntries.ContainsKey(key))
            {
                CacheEntries.Remove(key);
            }
        }

        public async Task AddPersistentEntry(Enum key, object value)
        {
            // Persistent keys use only the enum member name, so members with the same name in
            // different enum types share one stored value.
            if (Application.Current.Properties.ContainsKey(key.ToString()))
            {
                Application.Current.Properties[key.ToString()] = value;
            }
            else
            {
                Application.Current.Properties.Add(key.ToString(), value);
            }
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Return default(T) if not found
        /// </summary>
        public T GetPersistentEntry<T>(Enum key)
        {
            if (Application.Current.Properties.ContainsKey(key.ToString()))
            {
                T entry;

                try
                {
                    entry = (T)Application.Current.Properties[key.ToString()];
                }
                catch
                {
                    entry = default(T);
                }

                return entry;
            }
            else
            {
                return default(T);
            }
        }

        public void RemovePersistentEntry(Enum key)
        {
            if (Application.Current.Properties.ContainsKey(key.ToString()))
            {
                Application.Current.Properties.Remove(key.ToString());
                Application.Current.SavePropertiesAsync();
            }
        }
    }
}
