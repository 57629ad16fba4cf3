/*
 * Drags a row of pages sideways and snaps to the nearest page on release. While dragging, position
 * is the start position plus the pointer's x offset from the press. After release, Update eases it
 * toward -page × pageSize. With pageSize 10, a release at -14 rounds to page 1, clamped to the
 * child count, and eases to -10.
 */
using UnityEngine;

namespace Spine
{
    public class PageScroller : BaseClass
    {
        public float pageSize = 1;
        public int page;
        public float position;
        public bool scrolling;
        private float dragStart;
        private float positionStart;

        void OnMouseDown()
        {
            scrolling = true;
            dragStart = Input.mousePosition.x;
            positionStart = position;
        }

        void OnMouseDrag()
        {
            position = positionStart + Input.mousePosition.x - dragStart;
        }

        void OnMouseUp()
        {
            scrolling = false;
            page = Mathf.Clamp(Mathf.RoundToInt(-position / pageSize), 0, tc.children.Count - 1);
        }

        void Update()
        {
            if(!scrolling) position = Mathf.Lerp(position, -page * pageSize, BackBone.deltaTime * 10);
            tc.localPosition = new Vector3(position, tc.localPosition.y, tc.localPosition.z);
        }
    }
}
