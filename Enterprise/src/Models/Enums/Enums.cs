/*
 * Holds detail-state codes and the three ordered warning levels.
 */
namespace Enterprise.Models.Enums
{
    public enum DetailsStates
    {
        DRV = 0,
        ORD = 1,
        LATE = 2
    }

    public enum WarningLevels
    {
        Normal,
        Caution,
        Warning
    }
}
