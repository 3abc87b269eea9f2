/*
 * Bootstraps the match result screen. Awake publishes the singleton, creates the model and
 * controller, takes the view from the same object, and starts polling for the match award. Start
 * then gives the view and controller their references and starts the controller's timed sequence.
 * DelayedInvoke runs callbacks after a delay using coroutines stored in a dictionary under ushort
 * ids, so each one can be cancelled individually.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Debug;
using GameClient.Managers;
using UnityEngine;

namespace GameClient.UI.MatchResult {
    public class MatchResultApplication : MonoBehaviour {

        public static MatchResultApplication Instance;

        [HideInInspector]
        public MatchResultModel Model;

        [HideInInspector]
        public MatchResultView View;

        [HideInInspector]
        public MatchResultController Controller;

        private ushort coroutinesCounter;
        private Dictionary<ushort, Coroutine> coroutines = new Dictionary<ushort, Coroutine>();

        public Action OnMatchAwardReceived; 

        private void Awake() {
            if (Instance == null) {
                // Only the first instance claims the singleton, but OnDestroy clears it from
                // whichever instance is destroyed.
                Instance = this;
            }

            InitElements();
            WaitForMatchResult();
        }

        private void Start() {
            // References are wired in Start, after every Awake has run, so the view and controller
            // can read Instance safely.
            InitReferences();
            Controller.Start();
        }

        private void InitReferences() {
            View.InitReferences();
            Controller.InitReferences();
        }

        private void InitElements() {
            Model = new MatchResultModel();
            Controller = new MatchResultController();
            View = GetComponent<MatchResultView>();
        }
        

        private void OnDestroy() {
            Instance = null;
        }

        public ushort DelayedInvoke(float time, Action callback) {
            coroutines[coroutinesCounter] = StartCoroutine(DelayedInvokeIEnumerator(time, callback, coroutinesCounter));
            // The returned id is the key that was just used, and the counter moves on after it, so
            // CancelLastInvoke finds it as counter minus one.
            return coroutinesCounter++;
        }

        private IEnumerator DelayedInvokeIEnumerator(float time, Action callback, ushort coroutineId) {
            // Each frame subtracts deltaTime. With 0.5 seconds and 0.2-second frames the remainder
            // goes 0.3, 0.1, then -0.1, and the callback runs on the third check.
            while ((time -= Time.deltaTime) > 0) {
                yield return null;
            }

            callback();
            coroutines.Remove(coroutineId);

        }

        public void CancelInvoke(ushort coroutineId) {
            if (coroutines.ContainsKey(coroutineId)) {
                StopCoroutine(coroutines[coroutineId]);
                coroutines.Remove(coroutineId);
            }
            else {
                ClientMonitor.logger.Warning(LogTag.UX, "There is not coroutine with id " + coroutineId, 0);
            }
        }

        public void CancelLastInvoke() {
            // If the last scheduled callback has already run, its id is no longer in the
            // dictionary, so CancelInvoke only logs a warning.
            CancelInvoke((ushort)(coroutinesCounter - 1));
        }

        private void WaitForMatchResult() {
            Invoke("CheckMatchResult", 0.5f);
        }

        /// <summary>
        /// Polls by method name every half second until the award for the last match is present. It
        /// then fires OnMatchAwardReceived once and stops rescheduling itself.
        /// </summary>
        private void CheckMatchResult() {
            if (AwardManager.Instance.NotShownMatchAward.ContainsKey(AwardManager.Instance.LastMatchId)) {
                if (OnMatchAwardReceived != null) {
                    OnMatchAwardReceived.Invoke();
                }
                
            }
            else {
                WaitForMatchResult();
            }
        }
        
        
        
    }
}
