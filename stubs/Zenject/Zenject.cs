// Stand-in for Zenject (Extenject): a small reflection-based container for the bindings the game uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        /// <summary>
        /// Zenject's attribute also has an Optional flag; this stub has none, so every injected
        /// member must resolve or Resolve throws.
        /// </summary>
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    // One binding; the fluent calls all configure it and return it.
    public class Binder
    {
        internal Type Contract, Factory;
        internal object Id, Instance;
        internal object[] Args = Array.Empty<object>();
        internal bool Single, Lazy = true, HasInstance, FromHierarchy, Building;
        internal object Cached;

        public Binder AsSingle()
        {
            Single = true;
            return this;
        }
        public Binder FromInstance(object instance)
        {
            Instance = instance;
            HasInstance = true;
            return this;
        }
        public Binder FromComponentInHierarchy()
        {
            FromHierarchy = true;
            return this;
        }
        public Binder WithArguments(params object[] args)
        {
            Args = args;
            return this;
        }
        // Keeps a lone array argument (TemplateData[]) whole instead of spreading it as the params array.
        public Binder WithArguments<T>(T arg) { return WithArguments(new object[] { arg }); }
        public Binder WithId(object id)
        {
            Id = id;
            return this;
        }
        public Binder NonLazy()
        {
            Lazy = false;
            return this;
        }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.DeclaredOnly;
        private readonly List<Binder> _bindings = new();
        private readonly HashSet<object> _injected = new(ReferenceEqualityComparer.Instance);
        private readonly Scene _scene;

        internal DiContainer(Scene scene)
        {
            _scene = scene;
        }

        public Binder Bind<T>()
        {
            var binder = new Binder { Contract = typeof(T) };
            _bindings.Add(binder);
            return binder;
        }

        public Binder BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
        {
            return BindFactory(typeof(TFactory));
        }

        public Binder BindFactory<TParam1, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TValue>
        {
            return BindFactory(typeof(TFactory));
        }

        private Binder BindFactory(Type factory)
        {
            var binder = new Binder { Contract = factory, Factory = factory, Single = true };
            _bindings.Add(binder);
            return binder;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null, "Resolve");
        }

        public object Instantiate(Type type, params object[] extraArgs)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)));
            if (ctor == null)
            {
                var pub = ctors.Where(c => c.IsPublic).ToArray();
                ctor = (pub.Length > 0 ? pub : ctors).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            }
            var args = new List<object>(extraArgs ?? Array.Empty<object>());
            object obj = ctor == null
                ? Activator.CreateInstance(type)
                : ctor.Invoke(Arguments(ctor, args, type.Name));
            Inject(obj, args);
            return obj;
        }

        public void Inject(object obj)
        {
            Inject(obj, new List<object>());
        }

        // Fields and properties, then methods, base classes first; each object only once.
        private void Inject(object obj, List<object> args)
        {
            if (obj == null || !_injected.Add(obj))
            {
                return;
            }
            var chain = new List<Type>();
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Members))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>();
                    if (a != null)
                    {
                        f.SetValue(obj, Take(f.FieldType, a.Id, args, $"{t.Name}.{f.Name}"));
                    }
                }
                foreach (var p in t.GetProperties(Members))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a != null)
                    {
                        p.SetValue(obj, Take(p.PropertyType, a.Id, args, $"{t.Name}.{p.Name}"));
                    }
                }
            }
            foreach (var t in chain)
            {
                foreach (var m in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    m.Invoke(obj, Arguments(m, args, $"{t.Name}.{m.Name}"));
                }
            }
        }

        private object[] Arguments(MethodBase method, List<object> args, string who)
        {
            return method.GetParameters()
                .Select(p => Take(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.Id, args, who))
                .ToArray();
        }

        // The first unused extra argument whose runtime type fits, else the container.
        private object Take(Type type, object id, List<object> args, string who)
        {
            int i = args.FindIndex(a => a == null ? !type.IsValueType : type.IsInstanceOfType(a));
            if (i < 0)
            {
                return Resolve(type, id, who);
            }
            var arg = args[i];
            args.RemoveAt(i);
            return arg;
        }

        private object Resolve(Type type, object id, string who)
        {
            if (type == typeof(DiContainer))
            {
                return this;
            }
            var found = _bindings.Where(b => b.Contract == type && Equals(b.Id, id)).ToList();
            string name = type.Name + (id == null ? "" : $" (id \"{id}\")");
            if (found.Count != 1)
            {
                throw new ZenjectException(found.Count == 0
                    ? $"No binding for {name}, needed by {who}"
                    : $"{found.Count} bindings for {name}, needed by {who}");
            }
            return Get(found[0], name);
        }

        private object Get(Binder b, string name)
        {
            // Zenject injects a FromInstance object before handing it out; this stub returns the
            // instance as given, without injecting it.
            if (b.HasInstance)
            {
                return b.Instance;
            }
            if (b.Cached != null)
            {
                return b.Cached;
            }
            if (b.Building)
            {
                throw new ZenjectException($"Circular dependency while building {name}");
            }
            b.Building = true;
            try
            {
                object obj;
                if (b.Factory != null)
                {
                    obj = Activator.CreateInstance(b.Factory);
                    ((IFactory)obj).Container = this;
                }
                else if (b.FromHierarchy)
                {
                    obj = FindInScene(b.Contract) ?? throw new ZenjectException($"No {name} in the scene hierarchy");
                    Inject(obj);
                }
                else
                {
                    obj = Instantiate(b.Contract, b.Args);
                }
                if (b.Single || b.FromHierarchy)
                {
                    b.Cached = obj;
                }
                return obj;
            }
            finally
            {
                b.Building = false;
            }
        }

        private Component FindInScene(Type type)
        {
            return _scene.GetRootGameObjects()
                .SelectMany(g => g.GetComponentsInChildren<Component>(true))
                .FirstOrDefault(type.IsInstanceOfType);
        }

        internal void ResolveNonLazy()
        {
            foreach (var b in _bindings.Where(b => !b.Lazy).ToList())
            {
                Get(b, b.Contract.Name);
            }
        }
    }

    internal interface IFactory
    {
        DiContainer Container { get; set; }
    }

    public class PlaceholderFactory<TValue> : IFactory
    {
        DiContainer IFactory.Container { get; set; }

        public virtual TValue Create()
        {
            return (TValue)((IFactory)this).Container.Instantiate(typeof(TValue));
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : IFactory
    {
        DiContainer IFactory.Container { get; set; }

        public virtual TValue Create(TParam1 param1)
        {
            return (TValue)((IFactory)this).Container.Instantiate(typeof(TValue), new object[] { param1 });
        }
    }

    public class MonoInstaller : MonoBehaviour
    {
        internal DiContainer _container;

        protected DiContainer Container => _container;

        public virtual void InstallBindings() { }
    }

    // Installs, then injects every MonoBehaviour of its scene (active or not) before any other Awake.
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            var scene = gameObject.scene;
            Container = new DiContainer(scene);
            foreach (var installer in Installers)
            {
                installer._container = Container;
                installer.InstallBindings();
            }
            foreach (var root in scene.GetRootGameObjects())
            {
                foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Container.Inject(behaviour);
                }
            }
            Container.ResolveNonLazy();
        }
    }
}
