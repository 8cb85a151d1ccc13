/*
 * Reflection helpers that detect collections and nullable wrappers, find constructors and default
 * values, convert loose values to a target type, copy matching properties between objects, and
 * read property values or attributes by name. The methods are independent apart from GetValue,
 * which calls GetUnderlyingType to unwrap a nullable target before converting. Several of them
 * catch exceptions and report failure as null or a skipped property instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Utilities
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// True for arrays and for generic types that implement IEnumerable, e.g. List&lt;int&gt;;
        /// a string gives false because it is neither an array nor generic.
        /// </summary>
        public static bool IsCollection(this Type type)
        {
            return (type.IsArray || type.GetTypeInfo().IsGenericType) && typeof(IEnumerable).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo());
        }


        /// <summary>
        /// Only the Type.Missing sentinel, compared by reference, is acted on: it yields the first
        /// entry of DeclaredConstructors, or null if there is none, and any other flags value gives
        /// null.
        /// </summary>
        public static ConstructorInfo GetConstructor(this TypeInfo type, object flags)
        {
            if (flags == Type.Missing)
            {
                foreach (ConstructorInfo ci in type.DeclaredConstructors)
                {
                    return ci;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies each source property onto the destination property whose name matches ignoring
        /// case, but only when both types are exactly equal and the destination is writable, so
        /// Age:int to age:int is copied while Age:int to Age:long is skipped. A property that
        /// throws on get or set is skipped and the loop goes on.
        /// </summary>
        public static void FillPropertyValuesFrom<T1, T2>(T1 source, T2 dest) where T1 : class where T2 : class
        {

            IEnumerable<PropertyInfo> srcProps = source.GetType().GetRuntimeProperties();

            IEnumerable<PropertyInfo> destProps = dest.GetType().GetRuntimeProperties();


            if (destProps == null || srcProps == null)
            {

                return;
            }

            foreach (var sourceProp in srcProps)
            {
                try
                {
                    var destProperty = destProps
                        .FirstOrDefault(p => string.Equals(p.Name, sourceProp.Name,
                            StringComparison.OrdinalIgnoreCase));

                    if (destProperty != null && sourceProp.PropertyType == destProperty.PropertyType &&
                        destProperty.CanWrite)
                    {
                        destProperty.SetValue(dest, sourceProp.GetValue(source));
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }


        /// <summary>
        /// Prefers a DefaultValueAttribute's value; otherwise a value type gets its zeroed instance
        /// from Activator (0 for int, false for bool) and a reference type gets null.
        /// </summary>
        public static object GetDefaultValue(this PropertyInfo prop)
        {
            dynamic def = prop.GetCustomAttributes(typeof(DefaultValueAttribute), true);

            if (def != null && def.Length > 0)
            {
                return def[0].Value;
            }

            if (prop.PropertyType.GetTypeInfo().IsValueType)
            {
                return Activator.CreateInstance(prop.PropertyType);
            }

            return null;
        }


        /// <summary>
        /// Value types always count. Other types count if they declare an instance constructor
        /// without parameters.
        /// </summary>
        public static bool HasDefaultConstructor(this Type t)
        {
            return t.GetTypeInfo().IsValueType ||
                   t.GetTypeInfo().DeclaredConstructors.Any(c => !c.IsStatic && c.GetParameters().Length == 0);
        }


        /// <summary>
        /// Unwraps Nullable&lt;T&gt; to T, so int? gives int; every other type comes back
        /// unchanged.
        /// </summary>
        public static Type GetUnderlyingType(this Type type)
        {
            if (type.GetTypeInfo().IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return Nullable.GetUnderlyingType(type);
            }

            return type;
        }

        /// <summary>
        /// Converts value to tp and returns null instead of throwing when conversion fails. A null
        /// value gives null for nullable or reference targets but zero for primitive or decimal
        /// targets (false for bool). For bool, the text is tried as true/false and then as an
        /// integer, so "1" gives true and "yes" gives null; tp int? with "42" unwraps to int and
        /// yields 42.
        /// </summary>
        public static object GetValue(this Type tp, object value)
        {
            try
            {
                if (tp.GetTypeInfo().IsGenericType && tp.GetGenericTypeDefinition() == typeof(Nullable<>) &&
                    value == null)
                {
                    return null;
                }

                tp = tp.GetUnderlyingType();

                if (tp.GetTypeInfo().IsPrimitive || tp.Equals(typeof(decimal)))
                {
                    if (value == null)
                    {
                        return Convert.ChangeType(0, tp);
                    }
                }

                if (value == null)
                    return null;

                if (tp == typeof(bool))
                {
                    bool result = false;
                    if (bool.TryParse(value.ToString(), out result))
                    {
                        return result;
                    }
                    int resultI = 0;
                    if (int.TryParse(value.ToString(), out resultI))
                    {
                        return Convert.ChangeType(resultI, tp);
                    }
                }
                else
                {
                    return Convert.ChangeType(value, tp);
                }
            }

            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Looks in src's own declared properties first. Otherwise it recurses only into the first
        /// non-primitive, non-string property not of src's own type (a DateTimeOffset's UtcNow,
        /// say) and returns whatever that gives. A null or failure along the way gives null.
        /// </summary>
        public static object GetNestedPropertyValue(object src, string propertyName)
        {
            // This lookup is outside the try, so the top-level src must not be null; a null
            // reached by recursion throws here and the caller's catch turns it into null.
            var prop = src.GetType().GetTypeInfo().GetDeclaredProperty(propertyName);
            try
            {
                if (prop != null)
                {
                    return prop.GetValue(src);
                }
                else
                {
                    foreach (var p in src.GetType().GetRuntimeProperties())
                    {
                        // Skipping src's own type keeps a property of the same class from
                        // recursing straight back into that type.
                        if (!p.PropertyType.GetTypeInfo().IsPrimitive && !p.PropertyType.Equals(typeof(string)) && !p.PropertyType.Equals(src.GetType()))
                        {
                            return GetNestedPropertyValue(p.GetValue(src), propertyName);
                        }
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// An unknown property name gives null rather than an empty list.
        /// </summary>
        public static List<Attribute> GetAttributes(this object instance, string propertyName)
        {
            var prop = instance.GetType().GetRuntimeProperty(propertyName);

            if (prop == null)
                return null;


            return prop.GetCustomAttributes()?.ToList();
        }
    }
}
