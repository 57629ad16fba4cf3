/*
 * One item of an unlockable, filled from its settings entry. Initialize must run before unlocked
 * or Check, since the saved flag's key is built from the parent's id and this item's id. Check
 * unlocks the item once every requirement is fulfilled and, only on that change, sets a badge
 * named after the parent.
 */
using System.Collections.Generic;

namespace Spine
{
    public class UnlockableItem : SettingsBase
    {
        [Setting("name")] public string name;
        [Setting("images")] public string[] images;
        [Setting("requirements")] public UnlockableRequirement[] requirements;
        public int id;
        public Unlockable unlockable;

        public UnlockableItem(Dictionary<string, object> source) : base(source) {}

        public void Initialize(int id, Unlockable unlockable)
        {
            this.id = id;
            this.unlockable = unlockable;
        }

        public bool unlocked
        {
            get { return EncryptedPlayerPrefs.GetInt("unlockable_" + unlockable.id + "_" + id, 0) == 1; }
            set { EncryptedPlayerPrefs.SetInt("unlockable_" + unlockable.id + "_" + id, value ? 1 : 0); }
        }

        public void Check()
        {
            if(unlocked) return;
            // An empty requirements list unlocks the item at the first Check.
            for(int i = 0; i < requirements.Length; i++) if(!requirements[i].fullFilled) return;
            unlocked = true;
            Badge.Set("unlockable_" + unlockable.name, 1);
        }
    }
}
