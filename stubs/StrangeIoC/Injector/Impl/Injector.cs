// Stands in for StrangeIoC's Injector: makes instances (shortest constructor, its arguments from the binder),
// sets [Inject] properties and fields, then calls [PostConstruct] methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class Injector : IInjector
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private class Point
        {
            public MemberInfo Member;
            public Type Type;
            public object Name;
        }

        private class Plan
        {
            public List<Point> Points = new List<Point>();
            public List<MethodInfo> PostConstructs = new List<MethodInfo>();
        }

        private static readonly Dictionary<Type, Plan> _plans = new Dictionary<Type, Plan>();

        public Injector(IInjectionBinder binder)
        {
            this.binder = binder;
        }

        public IInjectionBinder binder { get; }

        public object Inject(object target) { return Inject(target, true); }

        public object Inject(object target, bool attemptConstructorInjection)
        {
            // A null target gives null in this stub, unlike StrangeIoC, which throws an
            // InjectionException.
            if (target == null) return null;
            var plan = PlanFor(target.GetType());
            foreach (var point in plan.Points)
            {
                var value = binder.GetInstance(point.Type, point.Name);
                if (point.Member is PropertyInfo p) p.SetValue(target, value);
                else ((FieldInfo)point.Member).SetValue(target, value);
            }
            foreach (var m in plan.PostConstructs)
            {
                try { m.Invoke(target, null); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            return target;
        }

        internal object Create(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new InjectionException("Cannot make an instance of abstract type " + type + "; bind it To a concrete type.");
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            // Picks the public constructor with the fewest parameters and never looks at a
            // [Construct] attribute, unlike StrangeIoC, which prefers a constructor so tagged.
            var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) throw new InjectionException("Type " + type + " has no public constructor.");
            var args = ctor.GetParameters().Select(p => binder.GetInstance(p.ParameterType)).ToArray();
            return ctor.Invoke(args);
        }

        private static Plan PlanFor(Type type)
        {
            lock (_plans)
            {
                if (_plans.TryGetValue(type, out var plan)) return plan;
                plan = new Plan();
                var seenProperties = new HashSet<string>();
                var postConstructs = new List<(MethodInfo method, int priority)>();
                var seenMethods = new HashSet<MethodInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var p in t.GetProperties(Declared))
                    {
                        var attr = (Inject)Attribute.GetCustomAttribute(p, typeof(Inject), false);
                        if (attr == null || !seenProperties.Add(p.Name)) continue;
                        if (p.GetSetMethod(true) == null) throw new InjectionException("[Inject] property " + type + "." + p.Name + " has no setter.");
                        plan.Points.Add(new Point { Member = p, Type = p.PropertyType, Name = attr.name });
                    }
                    foreach (var f in t.GetFields(Declared))
                    {
                        var attr = (Inject)Attribute.GetCustomAttribute(f, typeof(Inject), false);
                        if (attr != null) plan.Points.Add(new Point { Member = f, Type = f.FieldType, Name = attr.name });
                    }
                    foreach (var m in t.GetMethods(Declared))
                    {
                        var attr = (PostConstruct)Attribute.GetCustomAttribute(m, typeof(PostConstruct), false);
                        if (attr == null || m.GetParameters().Length != 0) continue;
                        if (seenMethods.Add(m.GetBaseDefinition())) postConstructs.Add((m, attr.priority));
                    }
                }
                plan.PostConstructs = postConstructs.OrderBy(pc => pc.priority).Select(pc => pc.method).ToList();
                _plans[type] = plan;
                return plan;
            }
        }
    }
}
