// Stand-in for Unity's animation (not Unity's code): Animation, AnimationClip, Animator and
// RuntimeAnimatorController keep what callers set; Animator parameters read back what was set.
// Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    // No clips are loaded: Animation knows only its default clip, and plays it until Stop.
    public sealed class Animation : Behaviour
    {
        private bool _playing;

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return _playing; }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Unity plays an unknown name as nothing and answers false.
        public bool Play(string animation)
        {
            if (clip == null || clip.name != animation)
            {
                return false;
            }
            _playing = true;
            return true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Rewind()
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string _name;

        public bool IsName(string name)
        {
            return name == _name || name == "Base Layer." + _name;
        }
    }

    // No state machine runs: a trigger stays set until ResetTrigger; Play sets the current state.
    public class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        private string _stateName = "";

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            _parameters[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is int ? (int)value : 0;
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public void Play(string stateName)
        {
            _stateName = stateName ?? "";
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info._name = _stateName;
            return info;
        }
    }
}
