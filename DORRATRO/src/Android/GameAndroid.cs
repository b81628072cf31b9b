/*
 * Android-specific game type that passes the player straight to the shared BaseGame constructor.
 */
using RunMobile;

namespace DORRATRO.Android
{
    public class GameAndroid : DORRATRO.BusinessLogic.BaseGame
    {
        public GameAndroid(DORRATRO.BusinessLogic.PlayerBase player) : base(player)
        {
        }
    }
}
