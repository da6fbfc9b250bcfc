/*
 * Three message kinds; ERROR is zero, so it is the enum's default value.
 */
namespace beltaRia {
    public enum EMessageType {
        ERROR,
        INFO,
        WARNING
    }
}
