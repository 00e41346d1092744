using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Has no members. PuzzleSet only switches it off while the player is jacked in.
    /// </summary>
    public class BeaconLocator : MonoBehaviour
    {
    }
}
