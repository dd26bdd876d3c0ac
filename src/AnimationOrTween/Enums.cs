using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Playback direction.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The sign gives the playback direction. Toggle is zero.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// What to do with the collider when tweening.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    /// <summary>
    /// What to do with the game object that had it's animation disabled.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// These values use the same signs as Direction, matching the direction after which to
        /// disable.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
