// Part of the stand-in for Unity's UnityEngine.UI (not Unity's code).
namespace UnityEngine.UI
{
    // Unity does not carry runtime listeners over to a copy made by Instantiate, but the stand-in's
    // Instantiate copies every field: an event remembers the component that made it, and a copy makes
    // its own on first use.
    internal struct EventSlot<T> where T : class, new()
    {
        private T _event;
        private int _owner;

        public T Get(Object owner)
        {
            // A field copied by Instantiate carries another instance's ID.
            if (_event == null || _owner != owner.GetInstanceID())
            {
                _event = new T();
                _owner = owner.GetInstanceID();
            }
            return _event;
        }

        public void Set(Object owner, T value)
        {
            _event = value;
            _owner = owner.GetInstanceID();
        }
    }
}
