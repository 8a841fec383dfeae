// Stand-in for Zenject's injection markers and small types: [Inject], InjectContext, LazyInject<T>, ITickable, ZenjectException.
using System;

namespace Zenject
{
    /// <summary>
    /// Unlike Zenject's InjectAttributeBase, the one in this stub has no Source property, so an
    /// Inject attribute here cannot limit where its dependency is looked up.
    /// </summary>
    public abstract class InjectAttributeBase : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
        | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectAttribute : InjectAttributeBase
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message)
            : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>What is being resolved, and for whom.</summary>
    internal class InjectContext
    {
        public DiContainer Container { get; set; }

        public Type MemberType { get; set; }

        public object Identifier { get; set; }

        public bool Optional { get; set; }

        public Type ObjectType { get; set; }

        public object ObjectInstance { get; set; }

        public string MemberName { get; set; }

        internal InjectContext Clone(Type memberType, object identifier)
        {
            var copy = (InjectContext)MemberwiseClone();
            copy.MemberType = memberType;
            copy.Identifier = identifier;
            return copy;
        }

        internal string Describe()
        {
            string text = "'" + MemberType + "'";
            if (Identifier != null)
            {
                text += " with id '" + Identifier + "'";
            }
            if (ObjectType != null)
            {
                text += " (for " + ObjectType + (MemberName != null ? "." + MemberName : "") + ")";
            }
            return text;
        }
    }

    /// <summary>Resolves its dependency on the first read of Value, then keeps it.</summary>
    public class LazyInject<T>
    {
        readonly DiContainer container;
        readonly InjectContext context;
        bool resolved;
        T value;

        internal LazyInject(DiContainer container, InjectContext context)
        {
            this.container = container;
            this.context = context;
        }

        public T Value
        {
            get
            {
                if (!resolved)
                {
                    value = (T)container.ResolveContext(context);
                    resolved = true;
                }
                return value;
            }
        }
    }

    public interface ITickable
    {
        void Tick();
    }
}
