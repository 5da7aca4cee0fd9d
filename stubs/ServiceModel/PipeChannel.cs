// Stand-in for WCF's duplex named-pipe channel (see ServiceModel.cs): one connected pipe, on which
// both sides call each other. An operation is found by its OperationContract Action; arguments and
// results are serialized with BinaryFormatter; a one-way operation does not wait for a reply. A reader
// thread takes replies and incoming calls off the pipe, and the incoming calls run on a thread of
// their own, one at a time in the order they came, so a call that blocks never holds up a reply.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;

namespace System.ServiceModel
{
    internal sealed class PipeChannel
    {
        internal const int ConnectTimeout = 1000;

        private readonly object target;
        private readonly Dictionary<string, MethodInfo> operations;
        private readonly Dictionary<int, TaskCompletionSource<Message>> pending = new Dictionary<int, TaskCompletionSource<Message>>();
        private readonly BlockingCollection<Message> incoming = new BlockingCollection<Message>();
        private readonly object writeLock = new object();
        private PipeStream pipe;
        private bool broken;
        private int lastId;

        /// <param name="outgoing">The contract that Proxy calls on the other side.</param>
        /// <param name="incomingContract">The contract of target, whose operations the other side calls.</param>
        internal PipeChannel(Type outgoing, Type incomingContract, object target)
        {
            this.target = target;
            operations = incomingContract.GetMethods()
                .Where(m => !typeof(Task).IsAssignableFrom(m.ReturnType) && m.GetCustomAttribute<OperationContractAttribute>() != null)
                .ToDictionary(m => m.GetCustomAttribute<OperationContractAttribute>().Action);
            Proxy = new ChannelProxy(outgoing, this).GetTransparentProxy();
        }

        /// <summary>
        /// Raised once, on the reader thread, when the pipe is closed or broken.
        /// </summary>
        internal event Action Broken;

        internal object Proxy { get; }

        /// <summary>
        /// The context that incoming calls see as OperationContext.Current.
        /// </summary>
        internal OperationContext Context { get; set; }

        internal static ServiceContractAttribute ContractOf(Type contract)
        {
            return contract.GetCustomAttribute<ServiceContractAttribute>();
        }

        internal static string PipeName(Uri address)
        {
            return address.AbsolutePath.Trim('/');
        }

        internal void Attach(PipeStream connectedPipe)
        {
            pipe = connectedPipe;
            new Thread(Read) { IsBackground = true }.Start();
            new Thread(Dispatch) { IsBackground = true }.Start();
        }

        internal void Close()
        {
            pipe?.Dispose();
        }

        private object Call(MethodInfo method, object[] args)
        {
            if (typeof(Task).IsAssignableFrom(method.ReturnType))
                throw new NotSupportedException("Only the synchronous form of " + method.Name + " is supported.");
            var operation = method.GetCustomAttribute<OperationContractAttribute>();
            var message = new Message { Action = operation.Action, Args = args };
            if (operation.IsOneWay)
            {
                Send(message);
                return null;
            }
            var reply = new TaskCompletionSource<Message>();
            lock (pending)
            {
                if (pipe == null || broken)
                    throw new InvalidOperationException("The channel is not open.");
                message.Id = ++lastId;
                pending[message.Id] = reply;
            }
            Send(message);
            Message result = reply.Task.GetAwaiter().GetResult();
            if (result.Error != null)
                throw new InvalidOperationException("The service failed: " + result.Error);
            return result.Result;
        }

        private void Send(Message message)
        {
            if (pipe == null)
                throw new InvalidOperationException("The channel is not open.");
            using (var buffer = new MemoryStream())
            {
                new BinaryFormatter().Serialize(buffer, message);
                lock (writeLock)
                {
                    pipe.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                    pipe.Flush();
                }
            }
        }

        private void Read()
        {
            try
            {
                while (true)
                {
                    var message = (Message)new BinaryFormatter().Deserialize(pipe);
                    if (!message.IsReply)
                    {
                        incoming.Add(message);
                        continue;
                    }
                    TaskCompletionSource<Message> reply;
                    lock (pending)
                    {
                        if (!pending.TryGetValue(message.Id, out reply))
                            continue;
                        pending.Remove(message.Id);
                    }
                    reply.SetResult(message);
                }
            }
            catch (Exception)
            {
                // The other side closed the pipe, or it broke.
            }
            pipe.Dispose();
            lock (pending)
            {
                broken = true;
                foreach (var reply in pending.Values)
                    reply.SetException(new IOException("The pipe was closed before the reply came."));
                pending.Clear();
            }
            incoming.CompleteAdding();
            Broken?.Invoke();
        }

        private void Dispatch()
        {
            foreach (Message call in incoming.GetConsumingEnumerable())
            {
                var reply = new Message { Id = call.Id, IsReply = true };
                try
                {
                    OperationContext.current = Context;
                    reply.Result = operations[call.Action].Invoke(target, call.Args);
                }
                catch (Exception e)
                {
                    reply.Error = (e.InnerException ?? e).Message;
                }
                if (call.Id == 0)
                    continue;
                try
                {
                    Send(reply);
                }
                catch (Exception)
                {
                    // The pipe broke; the reader thread ends the channel.
                }
            }
        }

        [Serializable]
        private sealed class Message
        {
            public int Id;
            public bool IsReply;
            public string Action;
            public object[] Args;
            public object Result;
            public string Error;
        }

        /// <summary>
        /// Turns each call on the contract into a call on the pipe.
        /// </summary>
        private sealed class ChannelProxy : RealProxy
        {
            private readonly PipeChannel channel;

            internal ChannelProxy(Type contract, PipeChannel channel) : base(contract)
            {
                this.channel = channel;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    object result = channel.Call((MethodInfo)call.MethodBase, call.Args);
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
            }
        }
    }
}
