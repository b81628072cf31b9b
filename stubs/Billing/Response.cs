// Stand-in for play.billing.v3's reply to a request.
using System.Collections.Generic;

namespace play.billing.v3
{
    public class Response
    {
        public Response(int responseCode, string message, List<Purchase> purchasedItems)
        {
            ResponseCode = responseCode;
            Message = message;
            PurchasedItems = purchasedItems ?? new List<Purchase>();
        }

        public bool Success
        {
            get { return ResponseCode == BillingService.BILLING_RESPONSE_RESULT_OK; }
        }

        public int ResponseCode { get; private set; }

        public string Message { get; private set; }

        public List<Purchase> PurchasedItems { get; private set; }
    }
}
