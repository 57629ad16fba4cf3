/*
 * Base screen: showing and hiding switch the object's active state.
 */
namespace Spine
{
    public class Screen : BaseClass
    {
        public virtual void Show()
        {
            gc.SetActive(true);
        }

        public virtual void Hide()
        {
            gc.SetActive(false);
        }
    }
}
