// Stand-in for play.billing.v3's listener of the service connection.
namespace play.billing.v3
{
    public interface IPlayListener
    {
        void Connected();

        void Disconnected();
    }
}
