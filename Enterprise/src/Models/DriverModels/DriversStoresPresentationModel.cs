/*
 * Holds a store number and store name pair.
 */
namespace Enterprise.Models.DriverModels
{
    public class DriversStoresPresentationModel
    {
        public int StoreNumber { get; set; }
        public string StoreName { get; set; } 
    }
}
