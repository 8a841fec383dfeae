// Stand-in for Zenject's fluent binder chain (Bind/BindFactory -> To -> From* -> AsSingle/AsTransient -> NonLazy), collapsed onto one BindInfo.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum ProviderKind
    {
        New,
        Resolve,
        ResolveAll,
        Method,
        Instance,
        Factory,
        ComponentInHierarchy,
        NewComponentOnNewGameObject,
        PlaceholderFactory,
    }

    internal enum ScopeKind
    {
        Unset,
        Transient,
        Single,
    }

    /// <summary>Everything one binding statement said.</summary>
    internal class BindInfo
    {
        public readonly List<Type> ContractTypes = new List<Type>();
        public List<Type> ConcreteTypes;
        public object Identifier;
        public ProviderKind Kind = ProviderKind.New;
        public ScopeKind Scope = ScopeKind.Unset;
        public bool NonLazy;
        public bool IncludeInactive = true;
        public Func<InjectContext, object> Method;
        public object Instance;
        public Type FactoryType;
        public Func<object, object> CallFactory;
        public Func<DiContainer, object[], object> ProductCreator;
        public object FactoryInstance;
        public readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

        public IEnumerable<Type> ConcretesFor(Type contract)
        {
            if (ConcreteTypes == null)
            {
                return new[] { contract };
            }
            return ConcreteTypes;
        }

        public void SetConcretes(IEnumerable<Type> types)
        {
            ConcreteTypes = new List<Type>(types);
        }

        public string Describe()
        {
            var names = new List<string>();
            foreach (var contract in ContractTypes)
            {
                names.Add(contract.ToString());
            }
            return string.Join(", ", names) + (Identifier != null ? " (id '" + Identifier + "')" : "");
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Zenject's binder of this name, which offers IfNotBound.
    /// </summary>
    public class IfNotBoundBinder
    {
        internal readonly BindInfo Info;

        internal IfNotBoundBinder(BindInfo info)
        {
            Info = info;
        }
    }

    public class NonLazyBinder : IfNotBoundBinder
    {
        internal NonLazyBinder(BindInfo info)
            : base(info)
        {
        }

        public IfNotBoundBinder NonLazy()
        {
            Info.NonLazy = true;
            return this;
        }
    }

    /// <summary>
    /// Adds no steps in this stub, unlike Zenject's binder of this name, which offers WithArguments
    /// and When; the chain can only go on to NonLazy.
    /// </summary>
    public class ArgConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(BindInfo info)
            : base(info)
        {
        }
    }

    public class ConcreteIdArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ConcreteIdArgConditionCopyNonLazyBinder(BindInfo info)
            : base(info)
        {
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// The stub offers only AsSingle and AsTransient, without Zenject's AsCached.
        /// </summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            Info.Scope = ScopeKind.Single;
            return this;
        }

        public ConcreteIdArgConditionCopyNonLazyBinder AsTransient()
        {
            Info.Scope = ScopeKind.Transient;
            return this;
        }
    }

    /// <summary>
    /// Only FromNew, FromResolve, FromResolveAll, FromComponentInHierarchy and
    /// FromNewComponentOnNewGameObject are offered here, a subset of Zenject's From methods.
    /// </summary>
    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo info)
            : base(info)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNew()
        {
            Info.Kind = ProviderKind.New;
            return this;
        }

        /// <summary>Each concrete type is resolved from the container (one binding of it).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolve()
        {
            Info.Kind = ProviderKind.Resolve;
            return this;
        }

        /// <summary>Each concrete type is resolved from the container, every binding of it.</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolveAll()
        {
            Info.Kind = ProviderKind.ResolveAll;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInHierarchy(bool includeInactive = true)
        {
            Info.Kind = ProviderKind.ComponentInHierarchy;
            Info.IncludeInactive = includeInactive;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject()
        {
            Info.Kind = ProviderKind.NewComponentOnNewGameObject;
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(BindInfo info)
            : base(info)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromMethod(Func<TContract> method)
        {
            Info.Kind = ProviderKind.Method;
            Info.Method = context => method();
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            Info.Kind = ProviderKind.Instance;
            Info.Instance = instance;
            return this;
        }

        /// <summary>The factory is made once by the container; each resolve calls its Create.</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromFactory<TFactory>()
            where TFactory : IFactory<TContract>
        {
            Info.Kind = ProviderKind.Factory;
            Info.FactoryType = typeof(TFactory);
            Info.CallFactory = factory => ((IFactory<TContract>)factory).Create();
            return this;
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo info)
            : base(info)
        {
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(BindInfo info)
            : base(info)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>()
            where TConcrete : TContract
        {
            Info.SetConcretes(new[] { typeof(TConcrete) });
            return new FromBinderGeneric<TConcrete>(Info);
        }

        public FromBinderNonGeneric To(IEnumerable<Type> concreteTypes)
        {
            Info.SetConcretes(concreteTypes);
            foreach (var type in Info.ConcreteTypes)
            {
                if (!typeof(TContract).IsAssignableFrom(type))
                {
                    throw new ZenjectException("Invalid binding: " + type + " does not derive from or implement " + typeof(TContract) + ".");
                }
            }
            return new FromBinderNonGeneric(Info);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(BindInfo info)
            : base(info)
        {
        }

        public ConcreteBinderGeneric<TContract> WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }

    /// <summary>
    /// Unlike Zenject's binder of this name, it offers no WithId and no To, so a non-generic Bind
    /// in this stub goes straight to the From, scope and NonLazy steps.
    /// </summary>
    public class ConcreteIdBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteIdBinderNonGeneric(BindInfo info)
            : base(info)
        {
        }
    }

    /// <summary>
    /// FromFactory is the only way to supply the product here; Zenject's binder also offers
    /// FromNew, FromMethod and others.
    /// </summary>
    public class FactoryFromBinder<TContract> : ArgConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(BindInfo info)
            : base(info)
        {
        }

        /// <summary>Create on the placeholder factory forwards to TSubFactory (made once by the container).</summary>
        public ArgConditionCopyNonLazyBinder FromFactory<TSubFactory>()
            where TSubFactory : IFactory<TContract>
        {
            var info = Info;
            info.ProductCreator = (container, args) =>
                ((IFactory<TContract>)container.SubFactory(info, typeof(TSubFactory))).Create();
            return this;
        }
    }

    public class FactoryFromBinder<TParam1, TContract> : ArgConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(BindInfo info)
            : base(info)
        {
        }

        public ArgConditionCopyNonLazyBinder FromFactory<TSubFactory>()
            where TSubFactory : IFactory<TParam1, TContract>
        {
            var info = Info;
            info.ProductCreator = (container, args) =>
                ((IFactory<TParam1, TContract>)container.SubFactory(info, typeof(TSubFactory))).Create((TParam1)args[0]);
            return this;
        }
    }

    public class FactoryFromBinder<TParam1, TParam2, TContract> : ArgConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(BindInfo info)
            : base(info)
        {
        }

        public ArgConditionCopyNonLazyBinder FromFactory<TSubFactory>()
            where TSubFactory : IFactory<TParam1, TParam2, TContract>
        {
            var info = Info;
            info.ProductCreator = (container, args) =>
                ((IFactory<TParam1, TParam2, TContract>)container.SubFactory(info, typeof(TSubFactory))).Create((TParam1)args[0], (TParam2)args[1]);
            return this;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Zenject's binder of this name, which adds WithId.
    /// </summary>
    public class FactoryToChoiceIdBinder<TContract> : FactoryFromBinder<TContract>
    {
        internal FactoryToChoiceIdBinder(BindInfo info)
            : base(info)
        {
        }
    }

    public class FactoryToChoiceIdBinder<TParam1, TContract> : FactoryFromBinder<TParam1, TContract>
    {
        internal FactoryToChoiceIdBinder(BindInfo info)
            : base(info)
        {
        }
    }

    public class FactoryToChoiceIdBinder<TParam1, TParam2, TContract> : FactoryFromBinder<TParam1, TParam2, TContract>
    {
        internal FactoryToChoiceIdBinder(BindInfo info)
            : base(info)
        {
        }
    }
}
