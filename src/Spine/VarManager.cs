/*
 * Tracks game statistics marked with VarAttribute on public static fields or properties anywhere
 * in the assembly. Initialize finds them once by reflection and wraps each in a Var keyed by its
 * name. A Var reads and writes the live value through reflection. It also keeps a persisted
 * history of the last, previous, total, count and highest values, plus totals, counts and highs
 * for each calendar day. Per-game variables are stored at game over and reset for a new play; the
 * rest are stored on pause and reset on resume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

namespace Spine
{
    public class VarManager
    {
        public static bool initialized;
        public static Dictionary<string, Var> lookup = new Dictionary<string, Var>();

        public static void Initialize()
        {
            // The guard keeps the scan to a single run; a second run would try to add every name
            // again.
            if(initialized) return;
            initialized = true;

            Assembly asm = typeof(VarManager).Assembly;
            foreach(Type type in asm.GetTypes())
            {
                foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public))
                {
                    object[] attribs = field.GetCustomAttributes(false);
                    for(int i = 0; i < attribs.Length; i++)
                        if(attribs[i] is VarAttribute)
                        {
                            VarAttribute v = (VarAttribute)attribs[i];
                            // Names must be unique across all fields and properties, because
                            // Dictionary.Add throws on a repeated name.
                            lookup.Add(v.name, new Var(v, field));
                        }
                }
                foreach(PropertyInfo property in type.GetProperties(BindingFlags.Static | BindingFlags.Public))
                {
                    object[] attribs = property.GetCustomAttributes(false);
                    for(int i = 0; i < attribs.Length; i++)
                        if(attribs[i] is VarAttribute)
                        {
                            VarAttribute v = (VarAttribute)attribs[i];
                            lookup.Add(v.name, new Var(v, property));
                        }
                }
            }
        }

        /// <summary>
        /// Only per-game variables are recorded here; the others are recorded by StoreValuesPaused.
        /// </summary>
        public static void StoreValuesGameOver()
        {
            foreach(KeyValuePair<string, Var> pair in lookup)
            {
                Var var = pair.Value;
                if(var.attribute.perGame) var.Store();
            }
        }

        public static void StoreValuesPaused()
        {
            foreach(KeyValuePair<string, Var> pair in lookup)
            {
                Var var = pair.Value;
                if(!var.attribute.perGame) var.Store();
            }
        }

        /// <summary>
        /// Per-game variables go back to their declared defaults when a new game starts.
        /// ResetResume does the same for the others.
        /// </summary>
        public static void ResetPlay()
        {
            foreach(KeyValuePair<string, Var> pair in lookup)
            {
                Var var = pair.Value;
                if(var.attribute.perGame) var.currentValue = var.attribute.defaultValue;
            }
        }

        public static void ResetResume()
        {
            foreach(KeyValuePair<string, Var> pair in lookup)
            {
                Var var = pair.Value;
                if(!var.attribute.perGame) var.currentValue = var.attribute.defaultValue;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VarAttribute : Attribute
    {
        public static Dictionary<string, VarAttribute> variables = new Dictionary<string, VarAttribute>();
        public string name;
        public string description;
        /// <summary>
        /// True for values recorded at game over and reset on each play; false for values recorded
        /// on pause and reset on resume.
        /// </summary>
        public bool perGame;
        public int defaultValue;
        public string format;

        public VarAttribute(string name, string description, bool perGame, int defaultValue, string format = null)
        {
            this.name = name;
            this.description = description;
            this.perGame = perGame;
            this.defaultValue = defaultValue;
            this.format = format;
        }
    }

    public class Var
    {
        public string name;
        public VarAttribute attribute;
        public FieldInfo field;
        public PropertyInfo property;
        public int divide;

        public int lastValue;
        public int prevValue;
        public int totalValue;
        public int valueCount;
        public int highestValue;

        public Var(VarAttribute a, FieldInfo field)
        {
            attribute = a;
            name = a.name;
            this.field = field;

            // Keys follow "var_<name>_<suffix>", so a variable that was never stored starts at 0
            // for each.
            lastValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_last", 0);
            prevValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_prev", 0);
            totalValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_total", 0);
            valueCount = EncryptedPlayerPrefs.GetInt("var_" + name + "_count", 0);
            highestValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_highest", 0);
        }

        public Var(VarAttribute a, PropertyInfo property)
        {
            attribute = a;
            name = a.name;
            this.property = property;

            lastValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_last", 0);
            prevValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_prev", 0);
            totalValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_total", 0);
            valueCount = EncryptedPlayerPrefs.GetInt("var_" + name + "_count", 0);
            highestValue = EncryptedPlayerPrefs.GetInt("var_" + name + "_highest", 0);
        }

        public int currentValue 
        { 
            get {
                // The cast unboxes, so the member must be an int; any other type throws
                // InvalidCastException. With no member set, the value reads as 0.
                if(field != null) return (int) field.GetValue(null);
                else if(property != null) return (int) property.GetValue(null, null);
                return 0;
            }
            set {
                if(field != null) field.SetValue(null, value);
                else if(property != null) property.SetValue(null, value, null);
            }
        }
            
        /// <summary>
        /// Mean of all recorded values: a total of 30 over 4 records gives 7.5. With no records it
        /// is 0, so there is no division by zero.
        /// </summary>
        public float averageValue { get { return valueCount == 0 ? 0 : totalValue / (float) valueCount; } }

        public int highestValueToday {get{ 
            // Daily keys end in year and day of year, so the 32nd day of a year ends in "_32". A
            // day with nothing stored reads 0.
            string d = DateTime.Now.Year + "_" + DateTime.Now.DayOfYear;
            return EncryptedPlayerPrefs.GetInt("var_" + name + "_highest_" + d, 0); 
        }}

        public int totalValueToday {get{ 
            string d = DateTime.Now.Year + "_" + DateTime.Now.DayOfYear;
            return EncryptedPlayerPrefs.GetInt("var_" + name + "_total_" + d, 0); 
        }}

        public int valueCountToday {get{ 
            string d = DateTime.Now.Year + "_" + DateTime.Now.DayOfYear;
            return EncryptedPlayerPrefs.GetInt("var_" + name + "_count_" + d, 0); 
        }}

        public float averageValueToday { get { return valueCountToday == 0 ? 0 : totalValueToday / (float) valueCountToday; } }

        /// <summary>
        /// Covers today and the six days before it. AddDays crosses year ends, so early January
        /// also reads the last days of the previous year. Days with no records count as 0.
        /// </summary>
        public int highestValue7Days {get {
            int highest = 0;
            for(int i = 0; i < 7; i++)
            {
                DateTime dt = DateTime.Now.AddDays(-i);
                string d = dt.Year + "_" + dt.DayOfYear;
                int value = EncryptedPlayerPrefs.GetInt("var_" + name + "_highest_" + d, 0);
                if(value > highest) highest = value;
            }
            return highest; 
        }}

        public int totalValue7Days {get {
            int total = 0;
            for(int i = 0; i < 7; i++)
            {
                DateTime dt = DateTime.Now.AddDays(-i);
                string d = dt.Year + "_" + dt.DayOfYear;
                total += EncryptedPlayerPrefs.GetInt("var_" + name + "_total_" + d, 0);
            }
            return total; 
        }}

        public int valueCount7Days {get {
            int count = 0;
            for(int i = 0; i < 7; i++)
            {
                DateTime dt = DateTime.Now.AddDays(-i);
                string d = dt.Year + "_" + dt.DayOfYear;
                count += EncryptedPlayerPrefs.GetInt("var_" + name + "_count_" + d, 0);
            }
            return count; 
        }}

        /// <summary>
        /// This is the ratio of the summed totals to the summed counts, not a mean of daily
        /// averages. One day with 10 from 1 record and another with 30 from 3 records give 40 over
        /// 4, which is 10.
        /// </summary>
        public float averageValue7Days { get { return valueCount7Days == 0 ? 0 : totalValue7Days / (float) valueCount7Days; } }

        /// <summary>
        /// prevValue must take the old lastValue before lastValue is overwritten. With last 5 and
        /// current 8, the result is prev 5, last 8, the total raised by 8 and the count raised by
        /// 1.
        /// </summary>
        public void Store()
        {
            int value = currentValue;
            prevValue = lastValue;
            lastValue = value;
            // int addition is unchecked by default, so a total past int.MaxValue wraps to a
            // negative number.
            totalValue += value;
            valueCount++;
            EncryptedPlayerPrefs.SetInt("var_" + name + "_prev", prevValue);
            EncryptedPlayerPrefs.SetInt("var_" + name + "_last", value);
            EncryptedPlayerPrefs.SetInt("var_" + name + "_total", totalValue);
            EncryptedPlayerPrefs.SetInt("var_" + name + "_count", valueCount);
            // The all-time high changes only for a strictly greater value, so storing 0 or less
            // leaves it at 0.
            if(value > highestValue) 
            {
                highestValue = value;
                EncryptedPlayerPrefs.SetInt("var_" + name + "_highest", highestValue);
            }

            // The daily properties read today's stored values before the new ones are written.
            // Each call therefore adds 1 to today's count and the value to today's total.
            string d = DateTime.Now.Year + "_" + DateTime.Now.DayOfYear;
            EncryptedPlayerPrefs.SetInt("var_" + name + "_count_" + d, valueCountToday + 1);
            EncryptedPlayerPrefs.SetInt("var_" + name + "_total_" + d, totalValueToday + value);
            if(value > highestValueToday) EncryptedPlayerPrefs.SetInt("var_" + name + "_highest_" + d, value);
        }
    }

}
