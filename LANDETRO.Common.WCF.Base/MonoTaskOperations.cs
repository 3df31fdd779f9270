namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Serialization;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Threading.Tasks;

    /// <summary>
    /// Task-based operations under Mono, whose WCF sends the Task object itself as the reply and
    /// reads the reply as a Task: the contract's reply carries the task's result instead, the
    /// service side waits for the task, and the client side sends the call past the channel's
    /// proxy and hands back a completed task. Also, each operation's formatter makes the serializer
    /// of a message part on first use into a dictionary that calls in parallel write at once, which
    /// corrupts it (a failed reply, or a call that waits out its timeout): every serializer is made
    /// before the endpoint takes calls.
    /// </summary>
    internal static class MonoTaskOperations
    {
        /// <summary>
        /// The result type of a task-based operation (void for Task), or null for the others.
        /// </summary>
        public static Type ResultType(MethodInfo method)
        {
            Type type = method == null ? null : method.ReturnType;
            if (type == typeof(Task))
            {
                return typeof(void);
            }

            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : null;
        }

        public static void UnwrapReplies(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                Type result = ResultType(operation.SyncMethod);
                if (result != null && operation.Messages.Count > 1)
                {
                    operation.Messages[1].Body.ReturnValue.Type = result;
                }
            }
        }

        /// <summary>
        /// Publishes (or calls) the endpoint's task-based operations as operations that reply with the
        /// result, and makes the serializers of its operations.
        /// </summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            UnwrapReplies(endpoint.Contract);
            endpoint.Behaviors.Add(new DispatchBehavior());
        }

        private static void MakeSerializers(ContractDescription contract, string operationName, object formatter)
        {
            OperationDescription description = contract.Operations.Find(operationName);
            object messages = formatter == null ? null : formatter.GetType().GetField("impl", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(formatter);
            MethodInfo make = messages?.GetType().GetMethod("GetSerializer", BindingFlags.NonPublic | BindingFlags.Instance);
            if (description == null || make == null)
            {
                return;
            }

            foreach (MessageDescription message in description.Messages)
            {
                foreach (MessagePartDescription part in message.Body.Parts.Concat(new[] { message.Body.ReturnValue }))
                {
                    if (part != null && part.Type != null && part.Type != typeof(void))
                    {
                        make.Invoke(messages, new object[] { part });
                    }
                }
            }
        }

        /// <summary>
        /// Calls a task-based operation on a channel and returns its completed (or faulted) task.
        /// </summary>
        public static object Call(object channel, MethodInfo method, object[] args)
        {
            var call = new MethodCall(new[]
            {
                new Header("__Uri", null),
                new Header("__MethodName", method.Name),
                new Header("__MethodSignature", method.GetParameters().Select(p => p.ParameterType).ToArray()),
                new Header("__TypeName", method.DeclaringType.AssemblyQualifiedName),
                new Header("__Args", args),
            });
            var reply = (IMethodReturnMessage)RemotingServices.GetRealProxy(channel).Invoke(call);

            // As a task-based call does on .NET, a failure comes back as a faulted task.
            Type result = ResultType(method);
            bool failed = reply.Exception != null;
            MethodInfo complete = typeof(Task).GetMethods().First(m => m.IsGenericMethod && m.Name == (failed ? "FromException" : "FromResult"));
            return complete.MakeGenericMethod(result == typeof(void) ? typeof(object) : result)
                .Invoke(null, new[] { failed ? reply.Exception : reply.ReturnValue });
        }

        /// <summary>
        /// Also gives a fault reply its request's action: Mono's duplex client takes a message whose
        /// action is none of the contract's messages (as a typed fault's is) for a callback, and the
        /// caller waits out its timeout; its client finds the fault's detail type by the detail itself.
        /// A typed fault whose detail is an exception goes without the detail's inner exception: the
        /// serializer does not know the inner exception's type (a NullReferenceException, say), Mono's
        /// reply then fails to write, no reply is sent, and the caller waits out its timeout.
        /// </summary>
        private class DispatchBehavior : IEndpointBehavior, IDispatchMessageInspector, IErrorHandler
        {
            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                var fe = error as System.ServiceModel.FaultException;
                var detail = fe == null ? null : fe.GetType().GetProperty("Detail")?.GetValue(fe) as Exception;
                if (fault != null || detail == null || detail.InnerException == null)
                {
                    return;
                }

                var context = new StreamingContext(StreamingContextStates.All);
                var info = new SerializationInfo(detail.GetType(), new FormatterConverter());
                var sent = new SerializationInfo(detail.GetType(), new FormatterConverter());
                detail.GetObjectData(info, context);
                foreach (SerializationEntry entry in info)
                {
                    sent.AddValue(entry.Name, entry.Name == "InnerException" ? null : entry.Value, entry.ObjectType);
                }

                object copy = Activator.CreateInstance(detail.GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { sent, context }, null);
                fault = Message.CreateMessage(version, MessageFault.CreateFault(fe.Code, fe.Reason, copy), fe.Action);
            }

            public object AfterReceiveRequest(ref Message request, System.ServiceModel.IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
            {
                return request.Headers.Action;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                if (reply != null && reply.IsFault && correlationState != null)
                {
                    reply.Headers.Action = (string)correlationState;
                }
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                foreach (ClientOperation operation in clientRuntime.Operations)
                {
                    MakeSerializers(endpoint.Contract, operation.Name, operation.Formatter);
                }
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
                foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                {
                    OperationDescription description = endpoint.Contract.Operations.Find(operation.Name);
                    if (description != null && ResultType(description.SyncMethod) != null)
                    {
                        operation.Invoker = new TaskInvoker(operation.Invoker);
                    }

                    MakeSerializers(endpoint.Contract, operation.Name, operation.Formatter);
                }
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }

        /// <summary>
        /// Runs the operation and waits for its task; a failure goes on as Mono's dispatcher takes
        /// a failed operation (wrapped in a TargetInvocationException), so the client gets a fault.
        /// </summary>
        private class TaskInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker inner;

            public TaskInvoker(IOperationInvoker inner)
            {
                this.inner = inner;
            }

            public bool IsSynchronous
            {
                get { return true; }
            }

            public object[] AllocateInputs()
            {
                return inner.AllocateInputs();
            }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                var task = (Task)inner.Invoke(instance, inputs, out outputs);
                try
                {
                    task.GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    throw new TargetInvocationException(ex);
                }

                PropertyInfo result = task.GetType().IsGenericType ? task.GetType().GetProperty("Result") : null;
                return result == null ? null : result.GetValue(task);
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                throw new NotSupportedException();
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                throw new NotSupportedException();
            }
        }
    }
}
