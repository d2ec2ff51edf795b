// Stand-in for Unity's UnityEngine.UnityException (not Unity's code).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!")
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
