/*
 * Sets the sprite by loading the Resources path at imageId from an unlockable item's images. On
 * enable it can instead use the current selection of type.
 */
using UnityEngine;

namespace Spine
{
    public class UnlockImage : BaseClass
    {
        public int imageId;
        public string type;
        public bool switchOnEnable;

        public void OnEnable()
        {
            if (switchOnEnable)
                sc.sprite = Resources.Load<Sprite>(Unlockable.lookup[type].current.images[imageId]);
        }

        public void Show(UnlockableItem item)
        {
            sc.sprite = Resources.Load<Sprite>(item.images[imageId]);
        }
    }
}
