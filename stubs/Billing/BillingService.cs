// Stand-in for the play.billing.v3 in-app billing service: a store that takes no payment and owns only what a test gives it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace play.billing.v3
{
    public class BillingService
    {
        public const int BILLING_RESPONSE_RESULT_OK = 0;
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
        public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;

        public const string ITEM_TYPE_INAPP = "inapp";

        private static readonly List<string> s_owned = new List<string>();

        private readonly Activity m_activity;

        private readonly IPlayListener m_listener;

        private readonly Dictionary<int, TaskCompletionSource<Response>> m_pending = new Dictionary<int, TaskCompletionSource<Response>>();

        public BillingService(Activity activity, IPlayListener listener, string publicKey)
        {
            m_activity = activity;
            m_listener = listener;
        }

        public bool Connected { get; private set; }

        /// <summary>
        /// The in-app items the store's account owns. Only a test sets them; the store never sells any.
        /// </summary>
        public static void SetOwnedItems(params string[] skus)
        {
            lock (s_owned) {
                s_owned.Clear();
                s_owned.AddRange(skus);
            }
        }

        public Task<bool> Connect()
        {
            return Task.Run(() => {
                Connected = true;
                m_listener.Connected();
                return true;
            });
        }

        public Task<Response> SendRequest(Request request)
        {
            return request.Send(this);
        }

        /// <summary>
        /// A purchase screen's result completes its Buy. The store takes no payment, so every
        /// result is a refusal.
        /// </summary>
        public bool HandleActivityResult(int requestCode, int resultCode, Intent data)
        {
            TaskCompletionSource<Response> pending;
            lock (m_pending) {
                if (!m_pending.Remove(requestCode, out pending)) {
                    return false;
                }
            }
            pending.SetResult(new Response(BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled", null));
            return true;
        }

        internal Task<Response> GetPurchases(string type)
        {
            return Task.Run(() => {
                List<Purchase> items;
                lock (s_owned) {
                    items = type == ITEM_TYPE_INAPP ? s_owned.Select(s => new Purchase(s)).ToList() : new List<Purchase>();
                }
                return new Response(BILLING_RESPONSE_RESULT_OK, "OK", items);
            });
        }

        /// <summary>
        /// An owned item is refused at once as already owned; any other opens the store's purchase
        /// screen, whose result comes back through HandleActivityResult.
        /// </summary>
        internal Task<Response> Buy(string sku, int requestId, string type)
        {
            lock (s_owned) {
                if (s_owned.Contains(sku)) {
                    return Task.FromResult(new Response(BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "Item Already Owned", null));
                }
            }
            var pending = new TaskCompletionSource<Response>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (m_pending) {
                m_pending[requestId] = pending;
            }
            m_activity.StartActivityForResult(new Intent { Action = "com.android.vending.billing.PURCHASE", Data = Android.Net.Uri.Parse("sku:" + sku) }, requestId);
            return pending.Task;
        }
    }
}
