/*
 * CallTimeout runs an action after a delay as a coroutine started on the owner, and a null action
 * is skipped through Execute.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Mimenia.SDK.Tools {
    public static class Utility {
        /// <summary>Runs pAction pSeconds later, as a coroutine of pOwner.</summary>
        public static void CallTimeout(this MonoBehaviour pOwner, Action pAction, float pSeconds) {
            pOwner.StartCoroutine(Timeout(pAction, pSeconds));
        }

        private static IEnumerator Timeout(Action pAction, float pSeconds) {
            // WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(pSeconds);
            pAction.Execute();
        }
    }
}
