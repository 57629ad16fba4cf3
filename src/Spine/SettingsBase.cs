/*
 * Fills a settings object from a parsed key-value map. All string entries are first copied into
 * dictionary. Then each public field tagged with Setting whose key is present gets its value:
 * strings pass through BackBone.Parse with that dictionary, arrays are built element by element,
 * ints come from boxed longs, floats come from boxed doubles, and any other value is assigned as
 * it is.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Spine
{
    [Serializable]
    public class SettingsBase
    {
        public Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public SettingsBase() { }
        public SettingsBase(Dictionary<string, object> source)
        {
            // The dictionary is filled before the field loop, so every string field is parsed
            // against all string entries of the source.
            foreach(KeyValuePair<string, object> s in source) {
                if(s.Value is string) dictionary.Add(s.Key, (string) s.Value);
            }
            FieldInfo[] fields = this.GetType().GetFields();
            for(int i = 0; i < fields.Length; i++)
            {
                var attribs = fields[i].GetCustomAttributes(true);
                for(int j = 0; j < attribs.Length; j++)
                {
                    if(attribs[j] is Setting)
                    {
                        Setting setting = (Setting) attribs[j];
                        if(setting.name == null) continue;
                        object value = null;

                        // A boxed number unboxes only to its exact type, so ints and floats are
                        // unboxed as long and double and then narrowed. A bool field needs a boxed
                        // bool in the source.
                        if(source.TryGetValue(setting.name, out value))
                        {
                            if(fields[i].FieldType == typeof(string)) fields[i].SetValue(this, BackBone.Parse((string) value, dictionary));
                            else if(fields[i].FieldType.IsArray)
                            {
                                Type elementType = fields[i].FieldType.GetElementType();
                                // Array values must arrive as List<object>. String elements are
                                // copied directly; any other element type needs a public
                                // constructor that takes the raw element, as Unlockable's does
                                // with a Dictionary<string, object>.
                                List<object> list = (List<object>) value;
                                Array array = Array.CreateInstance(elementType, list.Count);
                                for(int k = 0; k < array.Length; k++)
                                {
                                    object e;
                                    if(fields[i].FieldType.GetElementType() == typeof(string)) e = list[k];
                                    else e = Activator.CreateInstance(elementType, new object[]{list[k]});
                                    array.SetValue(e, k);
                                }
                                fields[i].SetValue(this, array);
                            }
                            else if(fields[i].FieldType == typeof(int)) fields[i].SetValue(this, (int) (long) value);
                            else if(fields[i].FieldType == typeof(float)) fields[i].SetValue(this, (float) (double) value);
                            else fields[i].SetValue(this, value);
                        }
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class Setting : Attribute
    {
        public string name;
        public Setting(string name) {
            this.name = name;
        }
        public Setting(string name, bool platform)
        {
            // With the platform flag the key gets the "ios-" prefix, so Setting("url", true) reads
            // the entry "ios-url".
            if(platform) this.name = "ios-" + name;
            else this.name = name;
        }
    }
}
