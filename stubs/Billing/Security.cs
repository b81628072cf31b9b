// Stand-in for play.billing.v3's signature settings.
namespace play.billing.v3
{
    public static class Security
    {
        /// <summary>
        /// Whether replies must be signed with the app's key. The stand-in's store signs nothing and
        /// takes no payment, so there is nothing to verify.
        /// </summary>
        public static bool ExpectSignature { get; set; }
    }
}
