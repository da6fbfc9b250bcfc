/*
 * Delegate signature for closing events, taking a sender and plain EventArgs.
 */
using System;

namespace beltaRia  {
    public delegate void ClosingEventHandler(object sender, EventArgs e);
}
