/*
 * Holds the shared gameplay id provider. It creates a GUID-based one lazily on first read unless
 * SetProvider installed another.
 */
namespace FenriNo.Settings.Core
{
    public static class ZGameplayIdProvider
    {
        private static ZIGameplayIdProvider _current;
        public static ZIGameplayIdProvider current { 
            get {
                if(_current == null)
                {
                    _current = new ZGameplayIdProviderGuid();
                }
                return _current;
            }
        }

        public static void SetProvider<TProvider>() where TProvider: ZIGameplayIdProvider, new()
        {
            // Replaces any existing provider, including the lazy default; later reads of current
            // return this new instance.
            _current = new TProvider();
        }
    }
}
