/*
 * Lists the known providers and the contract an integration adapter exposes: a name and an
 * availability check.
 */
namespace BCJusticeFramework.Integration
{
    public enum BCJFProvider
    {
        BCJF,
        PoliceRedefine,
        StopThePed,
        UltimateBackup,
        LSPDFRPlus
    }

    public interface IBCJFProviderAdapter
    {
        string Name { get; }
        bool IsAvailable();
    }
}
