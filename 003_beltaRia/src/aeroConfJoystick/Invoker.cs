using System;

namespace beltaRia.aeroConfJoystick
{
    /// <summary>
    /// Parameterless delegate for this namespace, separate from the beltaRia Invoker of the same
    /// name.
    /// </summary>
    [Serializable]
    internal delegate void Invoker();

}
