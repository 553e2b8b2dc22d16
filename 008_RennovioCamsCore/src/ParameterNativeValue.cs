using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// In CAMS3 we have a number of data structures that need to be transferred between 
    /// the Engine and an other CAMS3 program (Scr). There are two levels of serialization
    /// of this data in CAMS3
    /// 
    /// - One level is used when the programs run on the same machine. In this case we
    /// need to serialize the data correctly but it is not necessary to make this serialization
    /// culture independent. On this level all data is serialized with ToString() and 
    /// deserialized back from strings with Parse. 
    /// 
    /// - The second level is used when the programs are on two different machines
    /// or possibly two different cultures. In this case we need to make sure that the data 
    /// is serialized in a way that can be parsed regardless of the languge used in the system.
    /// In most cases here ToString("F3", NumberFormatInfo.InvariantInfo) and Parse(string, NumberFormatInfo.InvariantInfo)
    /// must be used for all basic types we have. Everything that has built-in language dependence in 
    /// .NET must be serialized separately. This news we to know which ones.
    /// 
    /// This class provides an interface for all CAMS3 variable types to satisfy the requirements above.
    /// For parameters (objects) we have LocalValue string and NativeValue string. Locals value can be 
    /// different in different languages. NativeValue are always identical
    /// </summary>
    public class ParameterNativeValue
    {
        private CultureInfo currentCulture = null;

        private Dictionary<Type, INativeValueResolver> resolvers = new Dictionary<Type, INativeValueResolver>();

        public ParameterNativeValue(CultureInfo ci)
        {
            currentCulture = ci;

            AddResolver(new DateTimeNativeValueResolver());
            AddResolver(new CoordinateNativeValueResolver());
        }

        public void AddResolver(INativeValueResolver resolver)
        {
            // The first resolver registered for a type wins; later ones for that type are ignored.
            if (!resolvers.ContainsKey(resolver.MyType))
            {
                resolvers.Add(resolver.MyType, resolver);
            }
        }


        /// <summary>
        /// Returns null for types without a resolver; callers then fall back to the local string.
        /// </summary>
        public string GetNativeValueString(object obj)
        {
            if (resolvers.ContainsKey(obj.GetType()))
            {
                return resolvers[obj.GetType()].GetNativeValueString(obj);
            }
            return null;
        }

        public string GetLocalValueString(object obj)
        {
            if (resolvers.ContainsKey(obj.GetType()))
            {
                return resolvers[obj.GetType()].GetLocalValueString(obj, currentCulture);
            }

            // Without a resolver the local value is plain ToString, which follows the current
            // thread culture.
            return obj.ToString();
        }

        public object FromString(string valueTypeStr, string nativeValueStr)
        {
            Type valueType = LogParameters.ResolveType(valueTypeStr);
            return FromString(valueType, nativeValueStr);
        }

        public object FromString(Type paramType, string nativeValueStr)
        {
            if (resolvers.ContainsKey(paramType))
            {
                return resolvers[paramType].FromString(nativeValueStr);
            }

            try
            {
                // Uses the type's static Parse(string); types without one, or parse failures, give
                // null.
                System.Reflection.MethodInfo method = paramType.GetMethod("Parse", new Type[] { typeof(string) });
                return method.Invoke(null, new object[] { nativeValueStr });
            }
            catch
            { ;}

            return null;
        }
    }

    public class DateTimeNativeValueResolver : INativeValueResolver
    {
        public System.Type MyType
        {
            get { return typeof(DateTime); }
        }

        public object FromString(String nativeValueStr)
        {
            // FILETIME ticks in UTC, e.g. "0" becomes 1601-01-01, so the value is the same in any
            // culture.
            return DateTime.FromFileTimeUtc(Convert.ToInt64(nativeValueStr));
        }

        public String GetNativeValueString(object obj)
        {
            return ((DateTime)obj).ToFileTimeUtc().ToString();
        }

        public String GetLocalValueString(object obj, System.Globalization.CultureInfo ci)
        {
            // Only the displayed text depends on the culture; the native value does not.
            return ((DateTime)obj).ToString(ci);
        }
    }

    public class CoordinateNativeValueResolver : INativeValueResolver
    {
        public System.Type MyType
        {
            get { return typeof(Coordinate); }
        }

        public object FromString(String nativeValueStr)
        {
            return Coordinate.Parse(nativeValueStr);
        }

        public String GetNativeValueString(object obj)
        {
            return ((Coordinate)obj).ToString();
        }

        public String GetLocalValueString(object obj, System.Globalization.CultureInfo ci)
        {
            return ((Coordinate)obj).ToString();
        }
    }

}
