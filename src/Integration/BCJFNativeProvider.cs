/*
 * Defines the built-in provider and a manager that picks the active one; only the native provider
 * is ever registered, so it is always the one selected.
 */
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Integration
{
    public sealed class BCJFNativeProvider : IBCJFProviderAdapter
    {
        public string Name { get { return "BCJF Native Systems"; } }
        public bool IsAvailable() { return true; }
    }

    public sealed class ProviderManager
    {
        private readonly System.Collections.Generic.List<IBCJFProviderAdapter> _providers = new System.Collections.Generic.List<IBCJFProviderAdapter>();
        private readonly BCJFLogger _log;

        public IBCJFProviderAdapter ActiveProvider { get; private set; }

        public ProviderManager(BCJFLogger log)
        {
            _log = log;
            _providers.Add(new BCJFNativeProvider());
        }

        /// <summary>
        /// ActiveProvider stays null until this runs; IsAvailable is not consulted, and index 0 is
        /// taken directly.
        /// </summary>
        public void Load()
        {
            ActiveProvider = _providers[0];
            _log.Info("Provider loaded: " + ActiveProvider.Name + ". Third-party providers are reserved for future updates.");
        }
    }
}
