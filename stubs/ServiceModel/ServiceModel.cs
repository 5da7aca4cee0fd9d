// Stand-in for the part of WCF (System.ServiceModel) that IxviLin and the engine stand-in call. It is
// built where the OS is not Windows, since Mono's WCF has no duplex channel over named pipes. Calls and
// callbacks travel over a local named pipe (System.IO.Pipes) named from the address path, so
// "net.pipe://localhost/thirdpartyservice" is the pipe "thirdpartyservice". See PipeChannel.cs.
using System.Collections.Generic;
using System.IO.Pipes;
using System.ServiceModel.Channels;
using System.Threading;

namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class ServiceContractAttribute : Attribute
    {
        public string ConfigurationName { get; set; }
        public Type CallbackContract { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OperationContractAttribute : Attribute
    {
        public string Action { get; set; }
        public string ReplyAction { get; set; }
        public bool IsOneWay { get; set; }
    }

    public enum ConcurrencyMode
    {
        Single,
        Reentrant,
        Multiple
    }

    /// <summary>
    /// Kept for the callback class; callbacks always run one at a time, in the order they came.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CallbackBehaviorAttribute : Attribute
    {
        public ConcurrencyMode ConcurrencyMode { get; set; }
    }

    public enum CommunicationState
    {
        Created,
        Opening,
        Opened,
        Closing,
        Closed,
        Faulted
    }

    public enum NetNamedPipeSecurityMode
    {
        None,
        Transport
    }

    public sealed class NetNamedPipeSecurity
    {
        public NetNamedPipeSecurityMode Mode { get; set; } = NetNamedPipeSecurityMode.Transport;
    }

    public class NetNamedPipeBinding : Binding
    {
        public NetNamedPipeSecurity Security { get; } = new NetNamedPipeSecurity();
    }

    public class EndpointAddress
    {
        public EndpointAddress(string uri)
        {
            Uri = new Uri(uri);
        }

        public Uri Uri { get; }
    }

    public sealed class InstanceContext
    {
        public InstanceContext(object implementation)
        {
            Implementation = implementation;
        }

        internal object Implementation { get; }
    }

    /// <summary>
    /// The context of the service operation that runs on the current thread.
    /// </summary>
    public sealed class OperationContext
    {
        [ThreadStatic]
        internal static OperationContext current;

        private readonly object callbackChannel;

        internal OperationContext(object callbackChannel)
        {
            this.callbackChannel = callbackChannel;
        }

        public static OperationContext Current => current;

        public T GetCallbackChannel<T>()
        {
            return (T)callbackChannel;
        }
    }

    /// <summary>
    /// The client of a duplex contract: calls go to the service through Channel, and the service's
    /// callbacks go to the InstanceContext's object.
    /// </summary>
    public abstract class DuplexClientBase<TChannel> where TChannel : class
    {
        private readonly EndpointAddress address;
        private readonly PipeChannel channel;

        protected DuplexClientBase(InstanceContext callbackInstance)
        {
            // WCF would read the endpoint from the configuration file, but this stub throws
            // instead. The constructors that take a configuration name or a remote address chain
            // here, so they throw too.
            throw new NotSupportedException("Endpoints from a configuration file are not supported: pass a binding and an address.");
        }

        protected DuplexClientBase(InstanceContext callbackInstance, string endpointConfigurationName) : this(callbackInstance)
        {
        }

        protected DuplexClientBase(InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : this(callbackInstance)
        {
        }

        protected DuplexClientBase(InstanceContext callbackInstance, string endpointConfigurationName, EndpointAddress remoteAddress) : this(callbackInstance)
        {
        }

        protected DuplexClientBase(InstanceContext callbackInstance, Binding binding, EndpointAddress remoteAddress)
        {
            address = remoteAddress;
            Type callbackContract = PipeChannel.ContractOf(typeof(TChannel)).CallbackContract;
            channel = new PipeChannel(typeof(TChannel), callbackContract, callbackInstance.Implementation);
            channel.Broken += () =>
            {
                if (State == CommunicationState.Opened)
                    State = CommunicationState.Faulted;
            };
            Channel = (TChannel)channel.Proxy;
            State = CommunicationState.Created;
        }

        public TChannel Channel { get; }

        public CommunicationState State { get; private set; }

        /// <summary>
        /// Connects to the service; throws when no service answers on the address.
        /// </summary>
        public void Open()
        {
            if (State != CommunicationState.Created)
                throw new InvalidOperationException("The client is " + State + " and cannot be opened.");
            State = CommunicationState.Opening;
            var pipe = new NamedPipeClientStream(".", PipeChannel.PipeName(address.Uri), PipeDirection.InOut);
            try
            {
                // When no service answers, Connect throws a TimeoutException after ConnectTimeout,
                // unlike WCF, which throws an EndpointNotFoundException.
                pipe.Connect(PipeChannel.ConnectTimeout);
            }
            catch (Exception)
            {
                pipe.Dispose();
                State = CommunicationState.Faulted;
                throw;
            }
            State = CommunicationState.Opened;
            channel.Attach(pipe);
        }

        public void Close()
        {
            if (State == CommunicationState.Opened)
                State = CommunicationState.Closing;
            // Unlike WCF, which throws when Close is called on a faulted client, this stub closes
            // a faulted client without error.
            channel.Close();
            State = CommunicationState.Closed;
        }
    }

    /// <summary>
    /// Hosts a service type: each client that connects gets its own instance of it.
    /// </summary>
    public class ServiceHost
    {
        private readonly Type serviceType;
        private readonly List<Tuple<Type, string>> endpoints = new List<Tuple<Type, string>>();
        private readonly List<NamedPipeServerStream> listeners = new List<NamedPipeServerStream>();
        private readonly List<PipeChannel> sessions = new List<PipeChannel>();
        private bool open;

        public ServiceHost(Type serviceType, params Uri[] baseAddresses)
        {
            // baseAddresses is ignored here, unlike WCF, so each endpoint address must be
            // absolute.
            this.serviceType = serviceType;
        }

        public void AddServiceEndpoint(Type implementedContract, Binding binding, string address)
        {
            // The binding is ignored, so its security mode has no effect here, unlike WCF.
            endpoints.Add(Tuple.Create(implementedContract, PipeChannel.PipeName(new Uri(address))));
        }

        /// <summary>
        /// Starts listening; throws when another service already answers on an address.
        /// </summary>
        public void Open()
        {
            foreach (var endpoint in endpoints)
            {
                using (var probe = new NamedPipeClientStream(".", endpoint.Item2, PipeDirection.InOut))
                {
                    try
                    {
                        probe.Connect(200);
                    }
                    catch (TimeoutException)
                    {
                        continue;
                    }
                }
                // WCF reports an address in use with an AddressAlreadyInUseException; this stub
                // throws an InvalidOperationException when a 200 ms probe connects.
                throw new InvalidOperationException("A service already listens on the pipe " + endpoint.Item2 + ".");
            }
            open = true;
            foreach (var endpoint in endpoints)
            {
                var accept = new Thread(() => Accept(endpoint.Item1, endpoint.Item2)) { IsBackground = true };
                accept.Start();
            }
        }

        public void Close()
        {
            lock (sessions)
            {
                open = false;
                listeners.ForEach(l => l.Dispose());
                sessions.ForEach(s => s.Close());
            }
        }

        private void Accept(Type contract, string pipeName)
        {
            Type callbackContract = PipeChannel.ContractOf(contract).CallbackContract;
            while (true)
            {
                var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                lock (sessions)
                {
                    if (!open)
                    {
                        pipe.Dispose();
                        return;
                    }
                    listeners.Add(pipe);
                }
                try
                {
                    pipe.WaitForConnection();
                }
                catch (Exception)
                {
                    pipe.Dispose();
                    return;
                }
                var session = new PipeChannel(callbackContract, contract, Activator.CreateInstance(serviceType));
                session.Context = new OperationContext(session.Proxy);
                session.Broken += () => { lock (sessions) sessions.Remove(session); };
                lock (sessions)
                {
                    listeners.Remove(pipe);
                    sessions.Add(session);
                }
                session.Attach(pipe);
            }
        }
    }
}

namespace System.ServiceModel.Channels
{
    public abstract class Binding
    {
    }
}
