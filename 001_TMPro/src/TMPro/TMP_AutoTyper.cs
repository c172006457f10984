/*
 * Reveals TextMesh Pro text one character at a time by raising maxVisibleCharacters from a
 * coroutine, on a single text or across a list of texts in turn. AutoTypeText adds the component
 * and hands over timing and callbacks. Start then runs AutoType, which steps through Next and, at
 * the end of each text, NextUIText. Pause, Continue and Finish set flags that the coroutine checks
 * each step, and Finish reveals all text, fires callbacks and removes the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_AutoTyper : MonoBehaviour
    {
        // EVENTS
        public delegate void OnUpdateText();
        public delegate void OnFinished();
        public delegate void OnNext();

        /// <summary>
        /// These callbacks are optional and skipped when null. The update one fires only from
        /// Finish, the next one after each revealed character, and the finished one once at the
        /// end.
        /// </summary>
        private OnUpdateText m_onUpdateTextEvent;
        private OnFinished m_onFinishedEvent;
        private OnNext m_onNextEvent;

        // FIELDS
        [SerializeField]
        private float m_timeBetweenCharacters = 0.05f;

        private bool m_paused;
        private bool m_finished;

        /// <summary>
        /// List mode uses m_uiTexts and m_currentTextIndex, while single mode uses m_uiText.
        /// m_currentCharacterIndex is how many characters of the current text are visible.
        /// </summary>
        private List<TextMeshProUGUI> m_uiTexts;
        private TextMeshProUGUI m_uiText;
        private int m_currentTextIndex;
        private int m_currentCharacterIndex;

        // PROPERTIES
        private TextMeshProUGUI UIText
        {
            // Past the end of the list this falls back to m_uiText, which list mode leaves null,
            // so the loop in AutoType then stops.
            get
            {
                if (this.m_uiTexts != null && this.m_currentTextIndex >= 0 && this.m_currentTextIndex < this.m_uiTexts.Count) {
                    return this.m_uiTexts[this.m_currentTextIndex];
                }
                return this.m_uiText;
            }
        }

        // STATIC CALLS
        public static TMP_AutoTyper AutoTypeText(TextMeshProUGUI uiText, float timeBetweenCharacters,
            OnUpdateText updateTextHandler = null, OnFinished finishedHandler = null, OnNext nextHandler = null)
        {
            // Unity runs Start after AddComponent has returned, so Init has filled the fields
            // before Start launches the coroutine.
            TMP_AutoTyper autoTyper = uiText.gameObject.AddComponent<TMP_AutoTyper>();
            autoTyper.Init(uiText, timeBetweenCharacters, updateTextHandler, finishedHandler, nextHandler);

            return autoTyper;
        }

        public static TMP_AutoTyper AutoTypeText(List<TextMeshProUGUI> uiTexts, float timeBetweenCharacters,
            OnUpdateText updateTextHandler = null, OnFinished finishedHandler = null, OnNext nextHandler = null)
        {
            // The component sits on the first text's GameObject, so uiTexts must not be empty.
            TMP_AutoTyper autoTyper = uiTexts[0].gameObject.AddComponent<TMP_AutoTyper>();
            autoTyper.Init(uiTexts, timeBetweenCharacters, updateTextHandler, finishedHandler, nextHandler);

            return autoTyper;
        }

        // METHODS
        private void Init(TextMeshProUGUI uiText, float timeBetweenCharacters,
            OnUpdateText updateTextHandler, OnFinished finishedHandler, OnNext nextHandler)
        {
            this.m_uiText = uiText;
            this.m_uiText.maxVisibleCharacters = 0;

            this.Init(timeBetweenCharacters, updateTextHandler, finishedHandler, nextHandler);
        }

        private void Init(List<TextMeshProUGUI> uiTexts, float timeBetweenCharacters,
            OnUpdateText updateTextHandler, OnFinished finishedHandler, OnNext nextHandler)
        {
            this.m_uiTexts = uiTexts;

            for (int i = 0; i < this.m_uiTexts.Count; i++) {
                this.m_uiTexts[i].maxVisibleCharacters = 0;
            }

            this.Init(timeBetweenCharacters, updateTextHandler, finishedHandler, nextHandler);
        }

        private void Init(float timeBetweenCharacters,
            OnUpdateText updateTextHandler, OnFinished finishedHandler, OnNext nextHandler)
        {
            this.m_timeBetweenCharacters = timeBetweenCharacters;

            this.m_onUpdateTextEvent = updateTextHandler;
            this.m_onFinishedEvent = finishedHandler;
            this.m_onNextEvent = nextHandler;
        }

        void Start()
        {
            this.m_currentCharacterIndex = 0;
            this.m_currentTextIndex = 0;

            // Begin to new type
            this.StartCoroutine(this.AutoType());
        }

        public void Pause()
        {
            this.m_paused = true;
        }

        public void Continue()
        {
            this.m_paused = false;
        }

        public void Finish()
        {
            // The flag makes Finish act only once. Calling it early skips the rest of the typing,
            // and a later call, such as the one at the end of AutoType, does nothing.
            if (!this.m_finished) {
                this.m_finished = true;

                if (this.m_uiTexts != null) {
                    for (int i = 0; i < this.m_uiTexts.Count; i++) {
                        this.m_uiTexts[i].maxVisibleCharacters = int.MaxValue;
                    }

                    this.UpdateText();
                }
                else if (this.m_uiText != null) {
                    this.m_uiText.maxVisibleCharacters = int.MaxValue;

                    this.UpdateText();
                }

                // Unity defers Destroy, so the finished callback below still runs.
                this.Stop();

                if (this.m_onFinishedEvent != null) {
                    this.m_onFinishedEvent();
                }
            }
        }

        private void Stop()
        {
            // Destroy the autotyper
            if (this != null) {
                Destroy(this);
            }
        }

        IEnumerator AutoType()
        {
            if (this.UIText != null) {
                // Rebuilding the mesh fills textInfo, so characterCount is current before the loop
                // reads it.
                this.UIText.ForceMeshUpdate();

                while (!this.m_finished && this.UIText != null && this.m_currentCharacterIndex < this.UIText.textInfo.characterCount) {
                    // While paused, the loop waits one frame at a time; a character delay that has
                    // already started still runs out.
                    if (this.m_paused) {
                        yield return new WaitForEndOfFrame();
                    }
                    else {
                        if (!this.m_finished && this.Next()) {
                            yield return new WaitForSeconds(this.m_timeBetweenCharacters);
                        }
                    }
                }
            }

            this.Finish();
        }

        private bool Next()
        {
            // Example with "Hi you": after "Hi" the index is 2 and character 2 is a space, so Next
            // returns false and AutoType shows the space without waiting. That step moves the
            // index to 3, where 'y' is not a space, so the delay follows.
            this.m_currentCharacterIndex += 1;

            this.UIText.maxVisibleCharacters = this.m_currentCharacterIndex;
            
            if (this.m_onNextEvent != null) {
                this.m_onNextEvent();
            }

            if (this.m_currentCharacterIndex < this.UIText.textInfo.characterCount) {
                if (this.UIText.textInfo.characterInfo[this.m_currentCharacterIndex].character == ' ') {
                    return false;
                }

                return true;
            }

            // NextUIText returns true, with the character index reset, only when another active
            // text follows. In single mode it returns false and leaves the index equal to
            // characterCount, which ends the loop.
            return this.NextUIText();
        }

        private bool NextUIText()
        {
            if (this.m_uiTexts != null) {
                this.m_currentTextIndex += 1;

                // Inactive texts are skipped and stay hidden until Finish reveals every text.
                for (int i = this.m_currentTextIndex; i < this.m_uiTexts.Count; i++) {
                    if (this.m_uiTexts[i].gameObject.activeInHierarchy) {
                        this.m_currentTextIndex = i;
                        this.m_currentCharacterIndex = 0;
                        return true;
                    }
                }
            }

            return false;
        }

        private void UpdateText()
        {
            if (this.m_onUpdateTextEvent != null) {
                this.m_onUpdateTextEvent();
            }
        }

    }
}
