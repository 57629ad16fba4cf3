/*
 * One cell of an unlock list. For an unlocked item, Init shows its name, images and unlocked-only
 * objects; for a locked item it shows the lock and the requirement text. Init always clears the
 * selection marker, which Select and Deselect then toggle.
 */
using UnityEngine;

namespace Spine
{
	public class UnlockItem : BaseClass
    {
        public UnlockableItem item;
        public BaseClass text;
        public BaseClass lockSprite;
        public Button button;
        public string requirement;
        public UnlockImage[] images;
        public BaseClass activeWhenSelected;
        public BaseClass activeWhenUnlocked;

        public void Init(UnlockableItem itm)
        {
            item = itm;

            if(itm.unlocked)
            {
                text.txt.text = itm.name;
                lockSprite.gc.SetActive(false);
                for(int i = 0; i < images.Length; i++)
                {
                    images[i].Show(itm);
                    images[i].gc.SetActive(true);
                }
                activeWhenUnlocked.gc.SetActive(true);
            }
            else
            {
                // A locked item shows its first requirement's threshold followed by this cell's
                // label, so 500 and "points" give "500 points". The item needs at least one
                // requirement.
                text.txt.text = itm.requirements[0].requirement + " " + requirement;
                lockSprite.gc.SetActive(true);
                for(int i = 0; i < images.Length; i++) images[i].gc.SetActive(false);
                activeWhenUnlocked.gc.SetActive(false);
            }
            if(activeWhenSelected != null) activeWhenSelected.gc.SetActive(false);
        }

        public void Select()
        {
            if(activeWhenSelected != null) activeWhenSelected.gc.SetActive(true);
        }
        public void Deselect()
        {
            if(activeWhenSelected != null) activeWhenSelected.gc.SetActive(false);
        }

	}
}
