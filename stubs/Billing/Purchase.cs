// Stand-in for play.billing.v3's owned item.
namespace play.billing.v3
{
    public class Purchase
    {
        public Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }
    }
}
