/*
 * Parameterless, void-returning delegate, internal to this assembly and marked Serializable.
 */
using System;

namespace beltaRia
{
    [Serializable]
    internal delegate void Invoker();

}
