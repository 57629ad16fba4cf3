/*
 * Describes groups of unlockable items loaded from settings, and the conditions that unlock them.
 * Initialize registers a group by name in the static lookup and gives each item its index and
 * owner. The selected index is read from storage under the group's id when first needed, and saved
 * only when it points at an unlocked item. A requirement compares a statistic or mission progress
 * with a threshold using its sign.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Unlockable : SettingsBase
    {
        public static Dictionary<string, Unlockable> lookup = new Dictionary<string, Unlockable>();
        [Setting("name")] public string name;
        [Setting("items")] public UnlockableItem[] items;
        public int id;
        /// <summary>
        /// -1 marks that the stored selection has not been read yet.
        /// </summary>
        private int _selected = -1;

        public int selected
        {
            get { 
                if(_selected == -1) _selected = EncryptedPlayerPrefs.GetInt("unlockable_selection_" + id, 0); 
                return _selected;
            }
            set { 
                // The index is used without a range check, so a value outside items throws.
                if(items[value].unlocked)
                {
                    EncryptedPlayerPrefs.SetInt("unlockable_selection_" + id, value); 
                }
                _selected = value;
            }
        }

        public UnlockableItem current { get { return items[selected]; } }

        public static void CheckAll()
        {
            foreach(KeyValuePair<string, Unlockable> pair in lookup)
                for(int i = 0; i < pair.Value.items.Length; i++)
                    pair.Value.items[i].Check();
        }

        public Unlockable(Dictionary<string, object> source) : base(source) {}

        public void Initialize(int id)
        {
            this.id = id;
            // Dictionary.Add throws if a group with the same name is already registered.
            lookup.Add(name, this);
            for(int i = 0; i < items.Length; i++) items[i].Initialize(i, this);
        }
    }

    public class UnlockableRequirement : SettingsBase
    {
        [Setting("var")] public string type;
        [Setting("special")] public string special;
        [Setting("sign")] public string sign;
        [Setting("requirement")] public int requirement;
        [Setting("single_game")] public bool singleGame;
        [Setting("single_session")] public bool singleSession;

        public UnlockableRequirement(Dictionary<string, object> source) : base(source) {}

        public bool fullFilled
        {
            get
            {
                int value = 0;
                // An empty special reads the named Var's all-time total, and "missions" reads
                // Mission.index. Any other special leaves the value at 0.
                if(string.IsNullOrEmpty(special))
                {
                    Var v = VarManager.lookup[type];
                    value = v.totalValue;
                }
                else if(special == "missions") value = Mission.index;
                // Sign ">=" with requirement 100 and a total of 120 is met. A sign not listed here
                // is never met.
                if(sign == ">=") return value >= requirement;
                if(sign == "==") return value == requirement;
                if(sign == ">") return value > requirement;
                if(sign == "<") return value < requirement;
                if(sign == "<=") return value <= requirement;
                return false;
            }
        }
    }
}
