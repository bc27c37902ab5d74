using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// iGUIAction
/// </summary>
namespace iGUI
{
    /// <summary>
    /// iGUI action class
    /// </summary>
    [RequireComponent(typeof(iGUIElement))]
    public abstract class iGUIAction : MonoBehaviour
    {
        /// <summary>
        /// Delay of action
        /// </summary>
        [SerializeField]
        public float delay;

        /// <summary>
        /// Caller of action
        /// </summary>
        [HideInInspector]
        public iGUIElement caller;

        /// <summary>
        /// Play the action in editor or input caller callback.
        /// </summary>
        /// <param name="caller">Caller callback</param>
        public abstract void act(iGUIElement caller);

        /// <summary>
        /// Targets of action
        /// </summary>
        [SerializeField]
        public iGUIElement[] targets = new iGUIElement[0];

        /// <summary>
        /// Init action.
        /// </summary>
        /// <param name="caller">Caller element.</param>
        public virtual void init(iGUIElement caller)
        {
            // Stores the element this action is attached to; startActRoutine passes its own caller
            // to act and does not use this field.
            this.caller = caller;
        }

        //Act routine.
        private IEnumerator actRoutine(iGUIElement caller)
        {
            // The wait uses real time, so the delay still runs out when Time.timeScale is zero or
            // scaled; with a delay of 0.5 the action fires on the first frame at least half a
            // second after the start.
            float timer = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < timer)
            {
                // Waits one frame per check, so the action fires on a frame boundary at or just
                // after the delay ends.
                yield return null;
            }
            act(caller);
        }

        /// <summary>
        /// Start routine to play action.
        /// </summary>
        /// <param name="caller">Caller callback</param>
        public void startActRoutine(iGUIElement caller)
        {
            // Coroutines only run in play mode, so in the editor the action is played at once and
            // the delay is skipped.
            if (Application.isPlaying)
            {
                // StartCoroutine cannot run on an inactive object, so an action on an inactive
                // object is not started at all and is not queued.
                if (gameObject.active)
                {
                    StartCoroutine(actRoutine(caller));
                }
            }
            else
            {
                act(caller);
            }
        }

        /// <summary>
        /// Refresh this instance.
        /// </summary>
        /// <param name="caller">Caller.</param>
        public void refresh(iGUIElement caller) { init(caller); }
    }
}
