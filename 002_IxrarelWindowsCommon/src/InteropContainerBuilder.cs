/*
 * Builds the Autofac container for the interop layer and registers every component as a single
 * instance: the behaviour-rules manager, the hooks service, the accessibility, mouse and hot-key
 * listeners, the WinAPI document methods and the documents manager. After the build, the container
 * is stored in a static property. The three listeners are then resolved and enabled, and the given
 * dispatcher is handed to the documents manager. Because each registration is a single instance,
 * these resolutions create the shared objects that every later resolve returns.
 */
using Autofac;
using Autofac.Integration.Wcf;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Interop.HookListeners;
using Ixrarel.Windows.Interop.HookListeners.API;
using Ixrarel.Windows.Interop.HookListeners.WinAPI;
using System.Windows.Threading;

namespace Ixrarel.Windows.Common
{
    /// <summary>
    /// Helper class for composing Textpilot containers (Autofac).
    /// All components for interop service are registred.
    /// Provided with singletone pattern.
    /// </summary>
    public class InteropContainerBuilder
    {
        /// <summary>
        /// Set by BuildIneropContainer on each call, so a second call replaces it with a new
        /// container that holds new singletons.
        /// </summary>
        public static IContainer InteropComponentContainer { get; set; }

        public static IContainer BuildIneropContainer(Dispatcher dispatcherToUse, IIxrarelProductConfig ixrarelProductConfig)
        {
            var builder = new ContainerBuilder();

            // The lambda runs on the first resolve, not here. It passes the rules file path, built
            // from the config's settings path and file name, and the config's default rules.
            builder.Register(c => new BehaviourRulesManager(Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(ixrarelProductConfig.SettingsPath, ixrarelProductConfig.BehaviourRulesFileName), ixrarelProductConfig.DefaultBehaviourRules))
                   .As<IBehaviourRulesManager>().SingleInstance();
            builder.Register(c => new HooksService()).As<IHooksService>().SingleInstance();
            builder.RegisterType<AccessibilityHookListener>().As<IAccessibilityHookListener>().SingleInstance();
            builder.RegisterType<MouseHookListener>().As<IMouseHookListener>().SingleInstance();
            builder.RegisterType<HotKeySetsListener>().As<IHotKeySetsListener>().SingleInstance();
            builder.RegisterType<DocumentWinapiMethods>().As<IDocumentWinapiMethods>().SingleInstance();
          

            // Registered only as its concrete type, so callers must resolve DocumentsManager
            // itself.
            builder.RegisterType<DocumentsManager>()
                .SingleInstance();

            InteropComponentContainer = builder.Build();

            //activate singletones
            InteropComponentContainer.Resolve<IAccessibilityHookListener>().Enabled = true;
            InteropComponentContainer.Resolve<IMouseHookListener>().Enabled = true;
            InteropComponentContainer.Resolve<IHotKeySetsListener>().Enabled = true;

            //call constructor and set the dispatcher of DocumentsManager.
            InteropComponentContainer.Resolve<DocumentsManager>().CreatorDispatcher = dispatcherToUse;

            // The same instance that was just stored in InteropComponentContainer.
            return InteropComponentContainer;
        }
    }
}
