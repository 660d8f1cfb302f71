// Stand-in for the NuGet package FastDeepCloner, which the package registry here does not serve.
// Only the members the project calls: DeepCloner.Clone, a deep copy of an object graph that skips the
// members marked [FastDeepClonerIgnore] and leaves events without subscribers, and that attribute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FastDeepCloner
{
    /// <summary>Marks a field or property that the deep copy leaves at its default value.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FastDeepClonerIgnore : Attribute { }

    public static class DeepCloner
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Returns an independent copy of the object and of everything it references.</summary>
        public static T Clone<T>(T objectToBeCloned) =>
            (T)Copy(objectToBeCloned, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (IsShared(type)) return source;
            if (copies.TryGetValue(source, out var done)) return done;

            if (type.IsArray)
            {
                var array = (Array)source;
                var copy = (Array)array.Clone();
                copies[source] = copy;
                if (!IsShared(type.GetElementType()))
                    CopyArrayItems(array, copy, copies);
                return copy;
            }

            var target = RuntimeHelpers.GetUninitializedObject(type);
            copies[source] = target;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var skipped = SkippedFields(t);
                foreach (var field in t.GetFields(Instance))
                {
                    if (skipped.Contains(field.Name)) continue;
                    field.SetValue(target, Copy(field.GetValue(source), copies));
                }
            }
            return target;
        }

        private static void CopyArrayItems(Array source, Array copy, Dictionary<object, object> copies)
        {
            var index = new int[source.Rank];
            for (long n = 0; n < source.LongLength; n++)
            {
                long rest = n;
                for (int d = source.Rank - 1; d >= 0; d--)
                {
                    int len = source.GetLength(d);
                    index[d] = source.GetLowerBound(d) + (int)(rest % len);
                    rest /= len;
                }
                copy.SetValue(Copy(source.GetValue(index), copies), index);
            }
        }

        // Values copied as they are: immutable values, types, reflection data and delegates (a delegate that
        // backs an event is dropped in SkippedFields, so subscribers never move to the copy).
        private static bool IsShared(Type type) =>
            type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal)
            || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid)
            || typeof(MemberInfo).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
            || type.IsCOMObject || typeof(System.Threading.Thread).IsAssignableFrom(type);

        // Fields of one declaring type that keep their default value in the copy: those marked with the
        // attribute, the backing fields of marked properties, and the fields behind events.
        private static HashSet<string> SkippedFields(Type t)
        {
            var skipped = new HashSet<string>();
            foreach (var f in t.GetFields(Instance))
                if (f.IsDefined(typeof(FastDeepClonerIgnore), true)) skipped.Add(f.Name);
            foreach (var p in t.GetProperties(Instance))
                if (p.IsDefined(typeof(FastDeepClonerIgnore), true)) skipped.Add($"<{p.Name}>k__BackingField");
            foreach (var e in t.GetEvents(Instance))
                skipped.Add(e.Name);
            return skipped;
        }
    }
}
