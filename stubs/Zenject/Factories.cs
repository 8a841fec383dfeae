// Stand-in for Zenject's factories: IFactory<...> and PlaceholderFactory<...>, whose Create forwards to what BindFactory set up.
using System;

namespace Zenject
{
    public interface IFactory<TValue>
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue>
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue>
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    internal interface IPlaceholderFactory
    {
        void SetCreator(Func<object[], object> creator);
    }

    /// <summary>
    /// Base of the placeholder factories. The container sets the creator when it builds the factory
    /// for a BindFactory binding; Create hands the arguments to it.
    /// </summary>
    public abstract class PlaceholderFactoryBase<TValue> : IPlaceholderFactory
    {
        Func<object[], object> Creator;

        void IPlaceholderFactory.SetCreator(Func<object[], object> creator)
        {
            Creator = creator;
        }

        protected TValue CreateInternal(object[] args)
        {
            if (Creator == null)
            {
                throw new ZenjectException("Factory " + GetType() + " was not made by a container through BindFactory, so it cannot create " + typeof(TValue) + ".");
            }
            return (TValue)Creator(args);
        }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateInternal(new object[0]);
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateInternal(new object[] { param });
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateInternal(new object[] { param1, param2 });
        }
    }
}
