/*
 * Persists the mission count under a single prefs key; it reads 0 until it is first set.
 */
namespace Spine
{
    public class Mission
    {
        // How many missions are done.
        public static int index
        {
            get { return EncryptedPlayerPrefs.GetInt("mission_index", 0); }
            set { EncryptedPlayerPrefs.SetInt("mission_index", value); }
        }
    }
}
