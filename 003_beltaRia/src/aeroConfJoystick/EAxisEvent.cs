/*
 * Joystick axis set events for ailerons, elevator, rudder and three throttle variants, plus UNDEF.
 */
namespace beltaRia.aeroConfJoystick {
    public enum EAxisEvent {
        AXIS_AILERONS_SET,
        AXIS_ELEVATOR_SET,
        AXIS_THROTTLE_SET,
        AXIS_THROTTLE1_SET,
        AXIS_THROTTLE2_SET,
        AXIS_RUDDER_SET,
        UNDEF
    }
}
