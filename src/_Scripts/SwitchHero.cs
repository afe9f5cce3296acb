/*
 * Declares an empty component with no fields and a constructor that does nothing.
 */
using UnityEngine;

public class SwitchHero : MonoBehaviour
{
    public SwitchHero()
    {

    }
}
