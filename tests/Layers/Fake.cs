using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.Layers
{
    /// <summary>
    /// Stands in for a collaborator of the program that is not under test (controller, layer
    /// manager, map): answers the members given to On and defaults for the others, and records
    /// every call with its arguments.
    /// </summary>
    internal class Fake<T> : RealProxy where T : class
    {
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        public Fake() : base(typeof(T))
        {
        }

        public T Object
        {
            get { return (T)GetTransparentProxy(); }
        }

        /// <summary>
        /// Answers calls of the member (properties as get_X/set_X, events as add_X).
        /// </summary>
        public Fake<T> On(string member, Func<object[], object> answer)
        {
            _answers[member] = answer;
            return this;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            Calls.Add(new KeyValuePair<string, object[]>(method.Name, call.Args));
            Func<object[], object> answer;
            object result = _answers.TryGetValue(method.Name, out answer) ? answer(call.Args) : null;
            if (method.ReturnType == typeof(void))
            {
                result = null;
            }
            else if (result == null && method.ReturnType.IsValueType)
            {
                result = Activator.CreateInstance(method.ReturnType);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
