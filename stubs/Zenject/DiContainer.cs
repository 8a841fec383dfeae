// Stand-in for Zenject's DiContainer: a small reflection container (bindings, resolution, constructor and [Inject] member injection, instantiation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Its public surface here is only the constructor, Bind, BindInterfacesAndSelfTo, BindFactory,
    /// Resolve&lt;T&gt;, Instantiate&lt;T&gt;, InstantiateComponent&lt;T&gt;, InstantiatePrefab and
    /// Inject; Zenject's DiContainer also has members such as BindInstance, TryResolve, ResolveId
    /// and Unbind, which this stub lacks.
    /// </summary>
    public class DiContainer
    {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 200;

        static readonly Dictionary<Type, InjectTypeInfo> typeInfos = new Dictionary<Type, InjectTypeInfo>();
        static readonly List<Type> constructing = new List<Type>();
        static int depth;

        readonly DiContainer parent;
        readonly List<BindInfo> bindings = new List<BindInfo>();
        readonly Dictionary<(Type, ProviderKind), object> singletons = new Dictionary<(Type, ProviderKind), object>();

        /// <summary>Limits FromComponentInHierarchy to the context's scene (set by SceneContext).</summary>
        internal Func<Component, bool> HierarchyFilter;

        /// <summary>GameObjects the container makes survive scene loads (set for the project container).</summary>
        internal bool KeepNewGameObjects;

        public DiContainer()
            : this(null)
        {
        }

        /// <summary>
        /// Internal in this stub, unlike Zenject's public constructor that takes a parent
        /// container.
        /// </summary>
        internal DiContainer(DiContainer parentContainer)
        {
            parent = parentContainer;
            var self = new BindInfo { Kind = ProviderKind.Instance, Instance = this };
            self.ContractTypes.Add(typeof(DiContainer));
            bindings.Add(self);
        }

        /// <summary>
        /// Internal here, unlike Zenject's public CreateSubContainer.
        /// </summary>
        internal DiContainer CreateSubContainer()
        {
            return new DiContainer(this) { HierarchyFilter = HierarchyFilter };
        }

        // ---- Binding -------------------------------------------------------------------------

        BindInfo AddBinding(IEnumerable<Type> contracts)
        {
            var info = new BindInfo();
            info.ContractTypes.AddRange(contracts);
            bindings.Add(info);
            return info;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(new[] { typeof(TContract) }));
        }

        public ConcreteIdBinderNonGeneric Bind(IEnumerable<Type> contractTypes)
        {
            return new ConcreteIdBinderNonGeneric(AddBinding(contractTypes));
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            var contracts = new List<Type> { typeof(T) };
            contracts.AddRange(typeof(T).GetInterfaces());
            var info = AddBinding(contracts);
            info.SetConcretes(new[] { typeof(T) });
            return new FromBinderNonGeneric(info);
        }

        BindInfo AddFactoryBinding<TContract, TFactory>()
        {
            if (!typeof(PlaceholderFactoryBase<TContract>).IsAssignableFrom(typeof(TFactory)))
            {
                throw new ZenjectException("BindFactory: " + typeof(TFactory) + " must derive from PlaceholderFactory<..., " + typeof(TContract) + ">.");
            }
            var info = AddBinding(new[] { typeof(TFactory) });
            info.Kind = ProviderKind.PlaceholderFactory;
            info.Scope = ScopeKind.Single;
            info.ProductCreator = (container, args) => container.CreateProduct(typeof(TContract), args);
            return info;
        }

        public FactoryToChoiceIdBinder<TContract> BindFactory<TContract, TFactory>()
            where TFactory : PlaceholderFactory<TContract>
        {
            return new FactoryToChoiceIdBinder<TContract>(AddFactoryBinding<TContract, TFactory>());
        }

        public FactoryToChoiceIdBinder<TParam1, TContract> BindFactory<TParam1, TContract, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TContract>
        {
            return new FactoryToChoiceIdBinder<TParam1, TContract>(AddFactoryBinding<TContract, TFactory>());
        }

        public FactoryToChoiceIdBinder<TParam1, TParam2, TContract> BindFactory<TParam1, TParam2, TContract, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TParam2, TContract>
        {
            return new FactoryToChoiceIdBinder<TParam1, TParam2, TContract>(AddFactoryBinding<TContract, TFactory>());
        }

        // ---- Resolving -----------------------------------------------------------------------

        public T Resolve<T>()
        {
            return (T)ResolveContext(NewContext(typeof(T), null, false));
        }

        InjectContext NewContext(Type type, object identifier, bool optional)
        {
            return new InjectContext { Container = this, MemberType = type, Identifier = identifier, Optional = optional };
        }

        List<BindInfo> LocalMatches(Type contract, object identifier)
        {
            var found = new List<BindInfo>();
            foreach (var info in bindings)
            {
                if (Equals(info.Identifier, identifier) && info.ContractTypes.Contains(contract))
                {
                    found.Add(info);
                }
            }
            return found;
        }

        DiContainer FindOwner(Type contract, object identifier)
        {
            for (var container = this; container != null; container = container.parent)
            {
                if (container.LocalMatches(contract, identifier).Count > 0)
                {
                    return container;
                }
            }
            return null;
        }

        /// <summary>One value for the context: List&lt;T&gt;, LazyInject&lt;T&gt;, or the single binding found nearest.</summary>
        internal object ResolveContext(InjectContext context)
        {
            var type = context.MemberType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(LazyInject<>))
            {
                var inner = context.Clone(type.GetGenericArguments()[0], context.Identifier);
                return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this, inner }, null);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var all = ResolveAllContext(context.Clone(elementType, context.Identifier));
                if (all.Count == 0 && !context.Optional)
                {
                    throw new ZenjectException("Unable to resolve " + context.Describe() + ": no binding of " + elementType + " in the container.");
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in all)
                {
                    list.Add(item);
                }
                return list;
            }

            var owner = FindOwner(type, context.Identifier);
            if (owner == null)
            {
                if (context.Optional)
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                throw new ZenjectException("Unable to resolve " + context.Describe() + ": no binding for it in the container.");
            }
            var values = new List<object>();
            foreach (var info in owner.LocalMatches(type, context.Identifier))
            {
                values.AddRange(owner.Provide(info, type, context));
            }
            if (values.Count != 1)
            {
                throw new ZenjectException("Unable to resolve " + context.Describe() + ": found " + values.Count + " matches where one was expected.");
            }
            return values[0];
        }

        /// <summary>Every value bound to the context's type, here and in the parents.</summary>
        internal List<object> ResolveAllContext(InjectContext context)
        {
            var values = new List<object>();
            for (var container = this; container != null; container = container.parent)
            {
                foreach (var info in container.LocalMatches(context.MemberType, context.Identifier))
                {
                    values.AddRange(container.Provide(info, context.MemberType, context));
                }
            }
            return values;
        }

        List<object> Provide(BindInfo info, Type contract, InjectContext context)
        {
            var values = new List<object>();
            if (info.Kind == ProviderKind.Method || info.Kind == ProviderKind.Instance || info.Kind == ProviderKind.Factory)
            {
                values.Add(ProvideOne(info, typeof(void), context));
                return values;
            }
            foreach (var concrete in info.ConcretesFor(contract))
            {
                if (info.Kind == ProviderKind.ResolveAll)
                {
                    values.AddRange(ResolveAllContext(context.Clone(concrete, null)));
                }
                else
                {
                    values.Add(ProvideOne(info, concrete, context));
                }
            }
            return values;
        }

        object ProvideOne(BindInfo info, Type concrete, InjectContext context)
        {
            bool single = info.Scope == ScopeKind.Single;
            object value;
            switch (info.Kind)
            {
                case ProviderKind.Instance:
                    return info.Instance;
                case ProviderKind.Resolve:
                    return ResolveContext(context.Clone(concrete, null));
                case ProviderKind.New:
                case ProviderKind.NewComponentOnNewGameObject:
                {
                    var key = (concrete, info.Kind);
                    if (single && singletons.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    Action<object> register = made =>
                    {
                        if (single)
                        {
                            singletons[key] = made;
                        }
                    };
                    if (info.Kind == ProviderKind.New)
                    {
                        return InstantiateInternal(concrete, null, register);
                    }
                    return NewComponentOnNewGameObject(concrete, null, register);
                }
            }

            if (single && info.Singletons.TryGetValue(concrete, out value))
            {
                return value;
            }
            switch (info.Kind)
            {
                case ProviderKind.Method:
                    value = info.Method(context);
                    break;
                case ProviderKind.Factory:
                    value = info.CallFactory(SubFactory(info, info.FactoryType));
                    break;
                case ProviderKind.ComponentInHierarchy:
                    value = FindInHierarchy(concrete, info.IncludeInactive);
                    if (value == null)
                    {
                        throw new ZenjectException("Unable to resolve " + context.Describe() + ": no " + concrete + " component in the scene hierarchy (FromComponentInHierarchy).");
                    }
                    break;
                case ProviderKind.PlaceholderFactory:
                    value = InstantiateInternal(concrete, null, made =>
                    {
                        ((IPlaceholderFactory)made).SetCreator(args => info.ProductCreator(this, args));
                        info.Singletons[concrete] = made;
                    });
                    break;
                default:
                    throw new ZenjectException("Unknown provider " + info.Kind + " for " + info.Describe());
            }
            if (single)
            {
                info.Singletons[concrete] = value;
            }
            return value;
        }

        /// <summary>The IFactory behind a FromFactory binding, made once by this container.</summary>
        internal object SubFactory(BindInfo info, Type factoryType)
        {
            if (info.FactoryInstance == null)
            {
                info.FactoryInstance = InstantiateInternal(factoryType, null, null);
            }
            return info.FactoryInstance;
        }

        object CreateProduct(Type type, object[] args)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return NewComponentOnNewGameObject(type, args, null);
            }
            return InstantiateInternal(type, args, null);
        }

        Component FindInHierarchy(Type type, bool includeInactive)
        {
            foreach (var found in Object.FindObjectsOfType(type, includeInactive))
            {
                if (found is Component component && (HierarchyFilter == null || HierarchyFilter(component)))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>Resolves the bindings marked NonLazy, in binding order.</summary>
        internal void ResolveNonLazy()
        {
            foreach (var info in bindings.ToList())
            {
                if (!info.NonLazy)
                {
                    continue;
                }
                // Bound to self: each contract is its own concrete; otherwise the first contract makes them all.
                var contracts = info.ConcreteTypes == null ? info.ContractTypes : info.ContractTypes.Take(1);
                foreach (var contract in contracts.ToList())
                {
                    Provide(info, contract, NewContext(contract, info.Identifier, false));
                }
            }
        }

        /// <summary>The ITickables bound in this container (not its parents).</summary>
        internal List<ITickable> LocalTickables()
        {
            var result = new List<ITickable>();
            foreach (var info in LocalMatches(typeof(ITickable), null))
            {
                foreach (var value in Provide(info, typeof(ITickable), NewContext(typeof(ITickable), null, false)))
                {
                    if (value is ITickable tickable && !result.Contains(tickable))
                    {
                        result.Add(tickable);
                    }
                }
            }
            return result;
        }

        // ---- Instantiating and injecting -----------------------------------------------------

        /// <summary>Makes T with constructor injection, then injects its members; T need not be bound.</summary>
        public T Instantiate<T>()
        {
            return (T)InstantiateInternal(typeof(T), null, null);
        }

        /// <summary>Adds T to the GameObject and injects it before its Awake.</summary>
        public T InstantiateComponent<T>(GameObject gameObject)
            where T : Component
        {
            return (T)InstantiateComponent(typeof(T), gameObject);
        }

        Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            using (PlayerLoop.DeferAwake())
            {
                var component = gameObject.AddComponent(componentType);
                Inject(component);
                return component;
            }
        }

        /// <summary>Clones the prefab under the parent and injects every MonoBehaviour of the clone before their Awake.</summary>
        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            var source = prefab as GameObject;
            if (source == null && prefab is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException("InstantiatePrefab: the prefab is null or not a GameObject.");
            }
            using (PlayerLoop.DeferAwake())
            {
                var clone = parentTransform != null ? Object.Instantiate(source, parentTransform) : Object.Instantiate(source);
                InjectGameObject(clone);
                return clone;
            }
        }

        /// <summary>Injects every MonoBehaviour on the GameObject and its children, inactive ones too.</summary>
        void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public void Inject(object injectable)
        {
            InjectMembers(injectable, null);
        }

        object NewComponentOnNewGameObject(Type type, object[] args, Action<object> register)
        {
            using (PlayerLoop.DeferAwake())
            {
                // The stub makes the GameObject at the scene root and, for the project container,
                // marks it DontDestroyOnLoad; Zenject instead parents such objects under the
                // context's default parent, which for the project container is the ProjectContext
                // object.
                var gameObject = new GameObject(type.Name);
                if (KeepNewGameObjects)
                {
                    Object.DontDestroyOnLoad(gameObject);
                }
                var component = gameObject.AddComponent(type);
                register?.Invoke(component);
                InjectMembers(component, args);
                return component;
            }
        }

        object InstantiateInternal(Type type, object[] extraArgs, Action<object> register)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate " + type + ": it is abstract or an interface (bind it To a concrete type).");
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ZenjectException("Cannot instantiate " + type + " with new: it is a UnityEngine.Object (use InstantiateComponent or FromNewComponentOnNewGameObject).");
            }
            if (type.ContainsGenericParameters)
            {
                throw new ZenjectException("Cannot instantiate open generic type " + type + ".");
            }
            var used = new bool[extraArgs?.Length ?? 0];
            var info = GetTypeInfo(type);
            object instance;
            if (constructing.Contains(type))
            {
                var chain = string.Join(" -> ", constructing.Select(t => t.Name)) + " -> " + type.Name;
                throw new ZenjectException("Circular dependency through constructors: " + chain + ".");
            }
            constructing.Add(type);
            try
            {
                if (info.Constructor == null)
                {
                    instance = Activator.CreateInstance(type);
                }
                else
                {
                    var parameters = info.Constructor.GetParameters();
                    var values = new object[parameters.Length];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        values[i] = ResolveParameter(parameters[i], type, null, extraArgs, used);
                    }
                    try
                    {
                        instance = info.Constructor.Invoke(values);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw new ZenjectException("Constructor of " + type + " threw: " + e.InnerException?.Message, e.InnerException);
                    }
                }
            }
            finally
            {
                constructing.Remove(type);
            }
            register?.Invoke(instance);
            InjectMembers(instance, extraArgs, used);
            return instance;
        }

        void InjectMembers(object target, object[] extraArgs, bool[] used = null)
        {
            if (target == null)
            {
                throw new ZenjectException("Inject: the object to inject is null.");
            }
            used ??= new bool[extraArgs?.Length ?? 0];
            var type = target.GetType();
            var info = GetTypeInfo(type);
            if (++depth > MaxDepth)
            {
                depth = 0;
                throw new ZenjectException("Injection nested deeper than " + MaxDepth + " levels while injecting " + type + ": probably a circular dependency between transient bindings.");
            }
            try
            {
                foreach (var field in info.Fields)
                {
                    var attribute = field.GetCustomAttribute<InjectAttributeBase>();
                    var value = ResolveMember(field.FieldType, attribute, target, field.Name, extraArgs, used);
                    if (value != null || !attribute.Optional)
                    {
                        field.SetValue(target, value);
                    }
                }
                foreach (var property in info.Properties)
                {
                    var attribute = property.GetCustomAttribute<InjectAttributeBase>();
                    var value = ResolveMember(property.PropertyType, attribute, target, property.Name, extraArgs, used);
                    if (value == null && attribute.Optional)
                    {
                        continue;
                    }
                    if (property.SetMethod != null)
                    {
                        property.SetValue(target, value);
                    }
                    else
                    {
                        var backing = property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (backing == null)
                        {
                            throw new ZenjectException("Cannot inject property " + type + "." + property.Name + ": it has no setter.");
                        }
                        backing.SetValue(target, value);
                    }
                }
                foreach (var method in info.Methods)
                {
                    var parameters = method.GetParameters();
                    var values = new object[parameters.Length];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        values[i] = ResolveParameter(parameters[i], type, target, extraArgs, used);
                    }
                    try
                    {
                        method.Invoke(target, values);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw new ZenjectException("[Inject] method " + type + "." + method.Name + " threw: " + e.InnerException?.Message, e.InnerException);
                    }
                }
            }
            finally
            {
                if (depth > 0)
                {
                    depth--;
                }
            }
        }

        object ResolveParameter(ParameterInfo parameter, Type ownerType, object owner, object[] extraArgs, bool[] used)
        {
            var attribute = parameter.GetCustomAttribute<InjectAttributeBase>();
            if (TakeExtraArg(parameter.ParameterType, extraArgs, used, out var extra))
            {
                return extra;
            }
            var context = new InjectContext
            {
                Container = this,
                MemberType = parameter.ParameterType,
                Identifier = attribute?.Id,
                Optional = (attribute != null && attribute.Optional) || parameter.HasDefaultValue,
                ObjectType = ownerType,
                ObjectInstance = owner,
                MemberName = parameter.Name,
            };
            var value = ResolveContext(context);
            if (value == null && parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return value;
        }

        object ResolveMember(Type memberType, InjectAttributeBase attribute, object owner, string name, object[] extraArgs, bool[] used)
        {
            if (TakeExtraArg(memberType, extraArgs, used, out var extra))
            {
                return extra;
            }
            var context = new InjectContext
            {
                Container = this,
                MemberType = memberType,
                Identifier = attribute.Id,
                Optional = attribute.Optional,
                ObjectType = owner.GetType(),
                ObjectInstance = owner,
                MemberName = name,
            };
            return ResolveContext(context);
        }

        static bool TakeExtraArg(Type type, object[] extraArgs, bool[] used, out object value)
        {
            value = null;
            if (extraArgs == null)
            {
                return false;
            }
            for (int i = 0; i < extraArgs.Length; i++)
            {
                bool fits = extraArgs[i] == null ? !type.IsValueType : type.IsInstanceOfType(extraArgs[i]);
                if (!used[i] && fits)
                {
                    used[i] = true;
                    value = extraArgs[i];
                    return true;
                }
            }
            return false;
        }

        // ---- Reflection info -------------------------------------------------------------------

        class InjectTypeInfo
        {
            public ConstructorInfo Constructor;
            public readonly List<FieldInfo> Fields = new List<FieldInfo>();
            public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        static InjectTypeInfo GetTypeInfo(Type type)
        {
            if (typeInfos.TryGetValue(type, out var info))
            {
                return info;
            }
            info = new InjectTypeInfo();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var level in chain)
            {
                info.Fields.AddRange(level.GetFields(InstanceMembers).Where(f => f.IsDefined(typeof(InjectAttributeBase), true)));
                info.Properties.AddRange(level.GetProperties(InstanceMembers).Where(p => p.IsDefined(typeof(InjectAttributeBase), true)));
                foreach (var method in level.GetMethods(InstanceMembers).Where(m => m.IsDefined(typeof(InjectAttributeBase), true)))
                {
                    // An override of an [Inject] method already listed runs through the base entry.
                    var root = method.GetBaseDefinition();
                    if (root == method || !info.Methods.Any(m => m.GetBaseDefinition() == root))
                    {
                        info.Methods.Add(method);
                    }
                }
            }
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttributeBase), true))
                ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            typeInfos[type] = info;
            return info;
        }
    }
}
