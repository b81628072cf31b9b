// Stand-in for play.billing.v3's purchase request.
using System.Threading.Tasks;

namespace play.billing.v3
{
    public class Buy : Request
    {
        /// <summary>
        /// The developer payload is dropped in this stub, whereas Play Billing v3 sends it with the
        /// purchase and returns it in the purchase data.
        /// </summary>
        public Buy(string sku, int requestId, string itemType, string developerPayload)
            : base(itemType, requestId)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }

        internal override Task<Response> Send(BillingService service)
        {
            return service.Buy(Sku, RequestId, ItemType);
        }
    }
}
