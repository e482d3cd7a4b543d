/*
 * Two enums whose values carry a sign: negative for reverse, zero for toggle or no disabling,
 * positive for forward.
 */
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction : int
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum DisableCondition : int
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
