// Stand-in for Zenject's InjectContext and ZenjectException: what is being resolved, for whom, and the error a failed resolve raises.
using System;

namespace Zenject
{
    public class InjectContext
    {
        public DiContainer Container { get; set; }

        public Type MemberType { get; set; }

        public string MemberName { get; set; }

        public object Identifier { get; set; }

        public bool Optional { get; set; }

        public Type ObjectType { get; set; }

        public object ObjectInstance { get; set; }

        public InjectContext ParentContext { get; set; }

        internal InjectContext CopyFor(DiContainer container)
        {
            return new InjectContext
            {
                Container = container,
                MemberType = MemberType,
                MemberName = MemberName,
                Identifier = Identifier,
                Optional = Optional,
                ObjectType = ObjectType,
                ObjectInstance = ObjectInstance,
                ParentContext = ParentContext
            };
        }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
