// Stand-in for the RunMobile engine's UI contracts (not the real engine).
using RunMobile.Utility;

namespace RunMobile.UI
{
    public interface IGameUI
    {
    }

    /// <summary>What window code asks of the game it lives in.</summary>
    public interface IWindowController
    {
        int ScreenWidth { get; }

        int ScreenHeight { get; }

        float ScreenScale { get; }

        float ButtonScale { get; }

        int TopPadding { get; set; }

        int BottomPadding { get; set; }

        WindowObjectArray Windows { get; }

        void AddAction(ActionBase action);

        SpriteBase CreateSprite(string id, Vector2 position);
    }

    public delegate void TouchDelegate(float x, float y, bool press, bool unpress, int pointer);

    /// <summary>Only named by a using alias in the game.</summary>
    public struct Color
    {
    }

    /// <summary>Modal and CloseButton both make a window modal.</summary>
    [System.Flags]
    public enum WindowFlags
    {
        Default = 0,
        Modal = 2,
        CloseButton = 4,
        ShowHelpButton = 8,
        Fixed = 16,
        NoAnim = 32,
        Button = 64,
        DisableZoom = 128,
        RotationYDependent = 256,
    }
}
