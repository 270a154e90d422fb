// Stand-in for the Unity engine: Animator, playing placeholder states by name (AddState) and sending a state's end message when it has run.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class State { public float length; public string endMessage; public System.Action lastKey; }

        readonly Dictionary<string, State> mStates = new Dictionary<string, State>();
        State mCurrent;
        float mTime;
        bool mEnded, mPlayed;
        int mLastFrame;

        public float speed { get; set; } = 1f;

        // Stand-in only: a placeholder clip of the given length; endMessage is sent to this object when it ends,
        // and lastKey sets what the clip's last keyframe leaves (a fade that ends hidden).
        public void AddState(string stateName, float length, string endMessage = null, System.Action lastKey = null)
        {
            mStates[stateName] = new State { length = length, endMessage = endMessage, lastKey = lastKey };
        }

        public void Play(string stateName)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Animator on " + name + " is not active: " + stateName + " not played"); return; }
            if (!mStates.TryGetValue(stateName, out State state)) { Debug.LogWarning("Animator on " + name + ": no state " + stateName); return; }
            mCurrent = state;
            mPlayed = true;
            mTime = 0f;
            mEnded = false;
        }

        // Parameters steer transitions between states; placeholder states have none, so nothing reads them.
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetFloat(string name, float value) { }

        internal override void EngineUpdate()
        {
            // An animator that was switched off for a while comes back in no state, the clip it played dropped.
            if (Time.frameCount > mLastFrame + 1 && !mPlayed) mCurrent = null;
            mLastFrame = Time.frameCount;
            mPlayed = false;
            if (mCurrent == null || mEnded) return;
            mTime += Time.deltaTime * speed;
            if (mTime < mCurrent.length) return;
            mEnded = true;
            mCurrent.lastKey?.Invoke();
            if (mCurrent.endMessage != null) gameObject.SendMessage(mCurrent.endMessage);
        }
    }
}
