/*
 * Stores a count under "badge_" plus the name, replacing any earlier count.
 */
namespace Spine
{
    public class Badge
    {
        public static void Set(string name, int count)
        {
            EncryptedPlayerPrefs.SetInt("badge_" + name, count);
        }
    }
}
