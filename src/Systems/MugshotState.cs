/*
 * Mugshot stages in declared order: front and right views each ready then taken, then left ready,
 * then Complete.
 */
namespace BCJusticeFramework.Systems
{
    public enum MugshotState
    {
        None,
        FrontReady,
        FrontTaken,
        RightReady,
        RightTaken,
        LeftReady,
        Complete
    }
}
