using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Where the player jacks in: starts the puzzle set unless the point is locked or complete.
    /// </summary>
    public class JackInPoint : MonoBehaviour
    {
        [SerializeField]
        private PuzzleSet _puzzleSet;

        public bool Locked { get; set; }
        public bool IsComplete { get; private set; }

        public void JackIn()
        {
            if (!Locked && !IsComplete)
            {
                _puzzleSet.gameObject.SetActive(true);
            }
        }

        // A point that the countdown has locked stays failed, even if its last puzzle is solved after.
        public void SetComplete()
        {
            IsComplete = !Locked;
        }
    }
}
