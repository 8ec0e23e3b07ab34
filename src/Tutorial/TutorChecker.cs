/*
 * Raises TutorDone or TutorUndone from CheckTutor, depending on whether the tutorial counts as
 * finished.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{


    public class TutorChecker : MonoBehaviour
    {
        [SerializeField]
        bool _checkTutor;
        public UnityEvent TutorDone;
        public UnityEvent TutorUndone;

        [ContextMenu("Set to default")]
        public void SetToDefault()
        {
            PlayerPrefs.SetInt("Tutor", 0);
        }

        public void CheckTutor()
        {
            // With checking turned off, the tutorial always counts as done.
            if (!_checkTutor)
            {
                TutorDone.Invoke();
                return;
            }
            // A missing or zero Tutor key means not done; TutorManager sets the key to 1 when the
            // tutorial ends.
            if (PlayerPrefs.GetInt("Tutor", 0) == 0)
            {
                TutorUndone.Invoke();
            }
            else
            {
                TutorDone.Invoke();
            }
        }
    }
}
