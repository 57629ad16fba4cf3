/*
 * Mutes or unmutes all enabled Sfx components together. Each enabled component joins the static
 * list and takes on the persisted mute state, which is read once and then cached. Setting muted
 * saves the state and applies it to every component in the list.
 */
using System.Collections.Generic;

namespace Spine
{
    public class Sfx : BaseClass
    {
        public static List<Sfx> list = new List<Sfx>();

        private static bool? _muted;
        public static bool muted {
            get {
                if(_muted == null) _muted = EncryptedPlayerPrefs.GetInt("sfx_muted", 0) == 1;
                return _muted.Value;
            }
            set
            {
                EncryptedPlayerPrefs.SetInt("sfx_muted", value ? 1 : 0);
                _muted = value;
                for(int i = 0; i < list.Count; i++) list[i].ac.mute = value;
            }
        }

        private void OnEnable()
        {
            list.Add(this);
            ac.mute = muted;
        }

        private void OnDisable()
        {
            list.Remove(this);
        }
    }
}
