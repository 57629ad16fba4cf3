/*
 * Lets the player browse one group of unlockable items as horizontally paged cells and pick one.
 * Show rebuilds one cell per item from the template, places them pageSize apart and scrolls to the
 * current selection. While the screen is open, Update makes the selection follow the scrolled
 * page, grows the nearest cell, and dims and disables the button on locked pages. Click confirms
 * or jumps to a page, and Exit restores the selection held when the screen opened.
 */
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class UnlockScreen : Screen
    {
        public string type;
        public UnlockItem template;
        public PageScroller container;
        public UnlockItem[] items;
        public Button btn;
        public ColorFollower btnText;
        private Unlockable unlockable;
        private int startIndex;

        public override void Show()
        {
            base.Show();

            unlockable = Unlockable.lookup[type];
            // Saved before anything changes, so Exit can undo the selections made while browsing.
            startIndex = unlockable.selected;

            Badge.Set("unlockable_" + type, 0);
            if(items != null) for(int i = 0; i < items.Length; i++) Destroy(items[i].gc);
            unlockable = Unlockable.lookup[type];
            UnlockableItem[] unlockableItems = unlockable.items;
            items = new UnlockItem[unlockableItems.Length];

            for(int i = 0; i < unlockableItems.Length; i++)
            {
                UnlockItem item = Instantiate(template);
                // The index travels as text in the button action parameter, and Click parses it
                // back.
                item.button.actions[0].parameter = "Click," + i;
                item.Init(unlockableItems[i]);

                item.tc.parent = container.tc;
                item.tc.localPosition = new Vector3(container.pageSize * i, 0, 0);
                item.gc.SetActive(true);
                items[i] = item;
            }
            template.gc.SetActive(false);

            container.page = unlockable.selected;
            // The container moves left as the page number grows: page 2 with pageSize 10 sits at
            // -20.
            container.position = -container.page * container.pageSize;
            container.tc.position = new Vector3(container.position, container.tc.position.y, container.tc.position.z);
            items[container.page].Select();
        }

        void Select()
        {
            if(unlockable.items[container.page].unlocked)
                unlockable.selected = container.page;
        }

        void Click(string index)
        {
            if(int.Parse(index) == container.page)
            {
                if(unlockable.items[container.page].unlocked)
                {
                    Select();
                    BackBone.instance.Back();
                }
            }
            else
            {
                container.scrolling = false;
                container.page = int.Parse(index);
            }
        }

        void Exit()
        {
            unlockable.selected = startIndex;
            BackBone.instance.Back();
        }

        void Update()
        {
            if(unlockable.selected != container.page)
            {
                items[unlockable.selected].Deselect();
                // Following the page can point selected at a locked item. The Unlockable setter
                // then keeps it in memory without saving it.
                unlockable.selected = container.page;
                items[unlockable.selected].Select();
            }

            for(int i = 0; i < items.Length; i++)
            {
                // The nearest page comes from the scroll position: -23 over -10 is 2.3, so cell 2
                // grows to full size and the others ease to 0.7.
                items[i].tc.localScale = Vector3.Lerp(items[i].tc.localScale, Vector3.one * (i == Mathf.Round(container.position / -container.pageSize) ? 1 : 0.7f), BackBone.deltaTime * 10);
            }

            if(!items[container.page].item.unlocked)
            {
                btn.cf.color.alpha = 0.3f;
                btnText.color.alpha = 0.3f;
                btn.cf.colorOver.alpha = 0.3f;
                btn.cc2d.enabled = false;
            }
            else
            {
                btn.cf.color.alpha = 1;
                btnText.color.alpha = 1;
                btn.cf.colorOver.alpha = 1;
                btn.cc2d.enabled = true;
            }
        }
	}
}
