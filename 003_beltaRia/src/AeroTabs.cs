/*
 * Enumerates two tabs, LIBRARY then COMMUNITY, with implicit values zero and one.
 */
namespace beltaRia  {
    public enum AeroTabs {
        LIBRARY,
        COMMUNITY,
    }
}
