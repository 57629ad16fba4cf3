/*
 * Serializable data for tweens set up in the inspector. A Tween has a length, a start delay and
 * items. Each item names a target, with source and destination colour and scale and a mode for
 * each of them. TweenSequence holds an ordered list of tweens and a started flag that its Start
 * sets.
 */
using UnityEngine;

namespace Spine
{

[System.Serializable]
public class Tween
{
    public float length = 1;
    public float delay;
    public TweenItem[] items;

    public void Start()
    {

    }

    public void Update()
    {
        
    }

    [System.Serializable]
    public class TweenItem
    {
        public enum SelectMode { NONE, SOURCE_TO_DEST, CURRENT_TO_DEST, SOURCE_TO_CURRENT, DEST_TO_SOURCE };
        public BaseClass target;
        public SelectMode colorMode;
        public ColorFollower.ColorInfo sourceColor;
        public ColorFollower.ColorInfo destinationColor;
        public SelectMode scaleMode;
        public Vector2 sourceScale;
        public Vector2 destinationScale;
    }
}

[System.Serializable]
public class TweenSequence
{
    public System.Collections.Generic.List<Tween> sequence;
    [HideInInspector] public bool started;
    private int index;

    public void Start()
    {
        started = true;
    }

    public void Update()
    {
        if(started)
        {

        }
    }
}

}
