namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Figure codes of the chess puzzle, in the order of Chess.s_chessSmall: 0 is an empty cell,
    /// 1-6 black and 7-12 white.
    /// </summary>
    public enum ChessFigures
    {
        None,
        Pawn_Black,
        Rook_Black,
        Knight_Black,
        Bishop_Black,
        Queen_Black,
        King_Black,
        Pawn_White,
        Rook_White,
        Knight_White,
        Bishop_White,
        Queen_White,
        King_White,
    }
}
