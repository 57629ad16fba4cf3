/*
 * Base for the game's behaviours. Each accessor fetches its object or component on first read and
 * keeps it in a private field, so later reads skip the lookup. A component that is missing gives
 * null and is looked up again on the next read.
 */
using UnityEngine;
using Spine;

public class BaseClass : MonoBehaviour
{
    private GameObject _gc;
    private Transform _tc;
    private TextMesh _txt;
    private SpriteRenderer _sc;
    private AudioSource _ac;
    private ColorFollower _cf;
    private Collider2D _cc2d;

    public GameObject gc { get { return _gc ?? (_gc = gameObject); } }
    public Transform tc { get { return _tc ?? (_tc = transform); } }
    public TextMesh txt { get { return _txt ?? (_txt = GetComponent<TextMesh>()); } }
    public SpriteRenderer sc { get { return _sc ?? (_sc = GetComponent<SpriteRenderer>()); } }
    public AudioSource ac { get { return _ac ?? (_ac = GetComponent<AudioSource>()); } }
    public ColorFollower cf { get { return _cf ?? (_cf = GetComponent<ColorFollower>()); } }
    public Collider2D cc2d { get { return _cc2d ?? (_cc2d = GetComponent<Collider2D>()); } }
}
