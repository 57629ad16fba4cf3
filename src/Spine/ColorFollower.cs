/*
 * Each frame, copies the normal colour, or the over colour while over is set, onto whichever of
 * the sprite renderer and text mesh exist. The separate alpha replaces the colour's own.
 */
using System;
using UnityEngine;

namespace Spine
{
    public class ColorFollower : BaseClass
    {
        [Serializable]
        public class ColorInfo
        {
            public Color color = Color.white;
            public float alpha = 1;
        }

        public ColorInfo color = new ColorInfo();
        public ColorInfo colorOver = new ColorInfo();
        public bool over;

        void Update()
        {
            ColorInfo info = over ? colorOver : color;
            Color c = new Color(info.color.r, info.color.g, info.color.b, info.alpha);
            if(sc != null) sc.color = c;
            if(txt != null) txt.color = c;
        }
    }
}
