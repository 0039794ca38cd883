/*
 * Looks up localized strings through two ResourceManagers. One comes from the entry assembly and
 * one from the executing assembly, each built on the first type whose full name ends in
 * ".Properties.Resources". The indexer tries the entry assembly first and falls back to the
 * executing one, always asking for the current culture. Setting CurrentCulture to a culture with a
 * different LCID raises PropertyChanged with an empty name, so every binding made by
 * LocalizationExtension re-reads its key. The class has a single instance, exposed through
 * Instance.
 */
namespace Ixrarel.Windows.Common.Localization
{
    using System.ComponentModel;
    using System.Reflection;
    using System.Resources;

    using Ixrarel.Windows.Common.Properties;
    using System.Globalization;
    using System.Linq;

    using Logger;

    public class TranslationSource : INotifyPropertyChanged
    {
        private readonly ResourceManager _entryResManager;
        private readonly ResourceManager _executingResManager;
        private CultureInfo _currentCulture;

        /// <summary>
        /// Static initializers run in textual order, so Logger is still null while this instance is
        /// built. That is why the constructor assigns Logger itself before logging.
        /// </summary>
        private static readonly TranslationSource _instance = new TranslationSource();
        private static ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(TranslationSource));

        public static TranslationSource Instance
        {
            get { return _instance; }
        }

        private TranslationSource()
        {
            Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(TranslationSource));
            
            var entryAssembly = Assembly.GetEntryAssembly();
            var executingAssembly = Assembly.GetExecutingAssembly();

            // GetEntryAssembly can return null. In that case only the executing assembly's manager
            // is created, and the indexer relies on it alone.
            if (entryAssembly != null) {

                Logger?.Debug("DEBUG Entry assembly: " + entryAssembly.FullName + "; " + entryAssembly.CodeBase);

                try {
                    // DefinedTypes can throw ReflectionTypeLoadException when some types fail to
                    // load. Each loader exception is logged and the exception is rethrown, so the
                    // type initializer fails and the first access to TranslationSource throws
                    // TypeInitializationException.
                    var typeInEntryAssembly = entryAssembly.DefinedTypes.FirstOrDefault(i => i.FullName.EndsWith(".Properties.Resources"));
                    if (!(typeInEntryAssembly is null)) {
                        this._entryResManager = new ResourceManager(typeInEntryAssembly.FullName, entryAssembly);
                    }
                }
                catch (ReflectionTypeLoadException ex) {

                    Logger?.Debug("DEBUG Entry TypeLoad Exception: ", ex);

                    foreach (var loaderException in ex.LoaderExceptions) {
                        Logger?.Debug("DEBUG Entry TypeLoad Exception Details: ", loaderException);
                    }

                    throw;
                }
            }

            Logger?.Debug("DEBUG Executing assembly: " + executingAssembly.FullName + "; " + executingAssembly.CodeBase);

            try {
                var typeInExeAssembly = executingAssembly.DefinedTypes.FirstOrDefault(i => i.FullName.EndsWith(".Properties.Resources"));
                if (!(typeInExeAssembly is null)) {
                    this._executingResManager = new ResourceManager(typeInExeAssembly.FullName, executingAssembly);
                }
            }
            catch (ReflectionTypeLoadException ex) {

                Logger?.Debug("DEBUG Executing TypeLoad Exception: ", ex);

                foreach (var loaderException in ex.LoaderExceptions) {
                    Logger?.Debug("DEBUG Executing TypeLoad Exception Details: ", loaderException);
                }

                throw;
            }
        }


        public string this[string key]
        {
            get
            {
                // GetString returns null for a missing key, which triggers the fallback. A null
                // culture makes ResourceManager use the thread's CurrentUICulture, so lookups work
                // before CurrentCulture is ever set.
                var res = this._entryResManager?.GetString(key, this._currentCulture);
                if (res == null)
                    res = this._executingResManager.GetString(key, this._currentCulture);

                return res;
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return this._currentCulture;
            }
            set
            {
                // Assigning the same object does nothing. A different object with the same LCID,
                // such as a second CultureInfo for the same name, is also ignored and raises no
                // event.
                if (!ReferenceEquals(this._currentCulture, value))
                {
                    if (this._currentCulture == null || this._currentCulture.LCID != value.LCID)
                    {
                        this._currentCulture = value;
                        // The handler is copied to a local so that an unsubscribe between the null
                        // check and the call cannot leave a null delegate.
                        var handler = this.PropertyChanged;
                        if (handler != null)
                        {
                            // An empty property name tells WPF that all properties changed,
                            // including every "[key]" indexer path.
                            handler(this, new PropertyChangedEventArgs(string.Empty));
                        }
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
