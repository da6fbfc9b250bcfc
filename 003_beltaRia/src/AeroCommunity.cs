/*
 * Lists four community channels (forum, Facebook, Twitter, YouTube) plus an UNDEF member.
 */
namespace beltaRia {

    public enum AeroCommunity {
        FORUM,
        FACEBOOK,
        TWITTER,
        YOUTUBE,
        UNDEF
    };


}
