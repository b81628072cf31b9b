// Stand-in for the RunMobile engine's window (not the real engine).
namespace RunMobile.UI
{
    /// <summary>A window object that belongs to a controller: a screen of its own in
    /// controller.Windows, or a layer inside another window.</summary>
    public class Window : WindowObject
    {
        public Window(IWindowController controller, SpriteBase sprite)
            : this(controller, sprite, WindowFlags.Default)
        {
        }

        public Window(IWindowController controller, SpriteBase sprite, WindowFlags flags)
            : base(null, sprite)
        {
            Controller = controller;
            Flags = flags;
            Controlling = true;
            Scale = controller.ScreenScale;
        }

        public IWindowController Controller { get; private set; }

        public WindowFlags Flags { get; private set; }

        public bool Modal { get { return (Flags & (WindowFlags.Modal | WindowFlags.CloseButton)) != 0; } }

        /// <summary>While false the window's children take no touches.</summary>
        public bool Controlling { get; set; }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            return Controlling && base.Touch(x, y, press, unpress, pointer);
        }

        /// <summary>Takes the window out of the controller's windows, and out of its parent.</summary>
        public override void Remove()
        {
            Controller.Windows.Remove(this);
            base.Remove();
        }
    }
}
