// Stand-in for Android's android.os.Bundle: the host starts activities without saved state.
namespace Android.OS
{
    public class Bundle
    {
    }
}
