/*
 * Traffic stop stages in declared order: None, Active, officer returning to the vehicle, then
 * Cleared.
 */
namespace BCJusticeFramework.Systems
{
    public enum TrafficStopState
    {
        None,
        Active,
        OfficerReturningToVehicle,
        Cleared
    }
}
