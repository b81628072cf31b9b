// Stand-in for play.billing.v3's requests.
using System.Threading.Tasks;

namespace play.billing.v3
{
    public abstract class Request
    {
        protected Request(string itemType, int requestId)
        {
            ItemType = itemType;
            RequestId = requestId;
        }

        public string ItemType { get; private set; }

        public int RequestId { get; private set; }

        internal abstract Task<Response> Send(BillingService service);
    }
}
