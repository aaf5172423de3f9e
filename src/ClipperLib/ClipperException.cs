/*
 * Internal exception carrying only a message, usable only inside this assembly.
 */
using System;

namespace ClipperLib
{
    internal class ClipperException : System.Exception
    {
        public ClipperException(string description) : base(description) {}
    }
}
