// Stand-in for Unity's animation (not Unity's code): Animation, AnimationClip and Animator. Nothing
// moves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    // No clips are loaded: Animation knows only its default clip, and Play answers whether it is that one.
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }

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
            return true;
        }

        public void Stop()
        {
        }

        public void Rewind()
        {
        }
    }

    // No state machine runs, and the scripts never read its parameters or state back, so setting them
    // changes nothing.
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void ResetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        public void Play(string stateName)
        {
        }
    }
}
