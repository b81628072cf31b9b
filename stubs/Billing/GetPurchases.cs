// Stand-in for play.billing.v3's request for the items the account owns.
using System.Threading.Tasks;

namespace play.billing.v3
{
    public class GetPurchases : Request
    {
        public GetPurchases(string itemType, int requestId)
            : base(itemType, requestId)
        {
        }

        internal override Task<Response> Send(BillingService service)
        {
            return service.GetPurchases(ItemType);
        }
    }
}
