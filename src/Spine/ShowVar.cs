/*
 * Writes one statistic of a named Var into txt, after a prefix. OnEnable picks the value for the
 * chosen mode. It then either shows the value at once or starts a count from 0 that Update eases
 * toward the value each frame.
 */
using UnityEngine;

namespace Spine
{
public class ShowVar : BaseClass
{
    public enum Mode { CURRENT, LAST, PREV, HIGHEST, TOTAL, AVERAGE, HIGHEST_TODAY, TOTAL_TODAY, AVERAGE_TODAY, HIGHEST_7DAYS, TOTAL_7DAYS, AVERAGE_7DAYS };
    public string prefix;
    public string var;
    public bool lerp;
    public bool decimals;
    private float value;
    private float displayed;
    public Mode mode;

    void OnEnable()
    {
        // Before VarManager has run, nothing is set. A var name missing from the lookup throws.
        if(!VarManager.initialized) return;
        Var v = VarManager.lookup[var];
        switch(mode)
        {
            case Mode.CURRENT: value = v.currentValue; break;
            case Mode.LAST: value = v.lastValue; break;
            case Mode.PREV: value = v.prevValue; break;
            case Mode.HIGHEST: value = v.highestValue; break;
            case Mode.TOTAL: value = v.totalValue; break;
            // Averages are cut, not rounded, to two decimals: 3.456 becomes 345.6, which floors to
            // 345 and gives 3.45.
            case Mode.AVERAGE: value = Mathf.Floor(v.averageValue * 100) / 100; break;
            case Mode.HIGHEST_TODAY: value = v.highestValueToday; break;
            case Mode.TOTAL_TODAY: value = v.totalValueToday; break;
            case Mode.AVERAGE_TODAY: value = Mathf.Floor(v.averageValueToday * 100) / 100; break;
            case Mode.HIGHEST_7DAYS: value = v.highestValue7Days; break;
            case Mode.TOTAL_7DAYS: value = v.totalValue7Days; break;
            case Mode.AVERAGE_7DAYS: value = Mathf.Floor(v.averageValue7Days * 100) / 100; break;
        }

        if(lerp)
        {
            displayed = 0;
            txt.text = prefix + 0;
        }
        else
        {
            if(!decimals) value = Mathf.Floor(value);
            txt.text = prefix + value;
        }
    }

    void Update()
    {
        if(lerp)
        {
            // Without decimals the count stops once the whole parts agree, because easing nears
            // the target slowly. With value 10.3, displayed 9.9 keeps going and 10.0 stops.
            if(decimals && displayed != value || !decimals && Mathf.Floor(displayed) != Mathf.Floor(value))
            {
                // Each frame closes deltaTime times 10 of the remaining gap, about 16% at 0.016
                // seconds per frame.
                displayed = Mathf.Lerp(displayed, value, BackBone.deltaTime * 10);
                if(!decimals) txt.text = prefix + Mathf.Round(displayed);
                else txt.text = prefix + displayed;
            }
        }
    }
}

}
