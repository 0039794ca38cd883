// Stand-in for Autofac.Integration.Wcf (not served): lets a ServiceHost take its service instances from an Autofac container.
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Autofac.Integration.Wcf
{
    public static class ServiceHostExtensions
    {
        /// <summary>Each call's service instance is resolved as <typeparamref name="T"/> from the container.</summary>
        public static void AddDependencyInjectionBehavior<T>(this ServiceHostBase serviceHost, ILifetimeScope container)
        {
            if (serviceHost == null) throw new ArgumentNullException(nameof(serviceHost));
            if (container == null) throw new ArgumentNullException(nameof(container));
            serviceHost.Description.Behaviors.Add(new DependencyInjectionServiceBehavior(typeof(T), container));
        }
    }

    internal sealed class DependencyInjectionServiceBehavior : IServiceBehavior
    {
        private readonly Type _contractType;
        private readonly ILifetimeScope _container;

        public DependencyInjectionServiceBehavior(Type contractType, ILifetimeScope container)
        {
            _contractType = contractType;
            _container = container;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channel in serviceHostBase.ChannelDispatchers)
            {
                foreach (EndpointDispatcher endpoint in ((ChannelDispatcher)channel).Endpoints)
                {
                    if (!endpoint.IsSystemEndpoint)
                        endpoint.DispatchRuntime.InstanceProvider = new ContainerInstanceProvider(_contractType, _container);
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    internal sealed class ContainerInstanceProvider : IInstanceProvider
    {
        private readonly Type _contractType;
        private readonly ILifetimeScope _container;

        public ContainerInstanceProvider(Type contractType, ILifetimeScope container)
        {
            _contractType = contractType;
            _container = container;
        }

        public object GetInstance(InstanceContext instanceContext) => _container.Resolve(_contractType);

        public object GetInstance(InstanceContext instanceContext, Message message) => GetInstance(instanceContext);

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
            // The container owns the instances it resolves.
        }
    }
}
