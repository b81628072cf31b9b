/*
 * Runs the aquarium mini-game: fish swim across three depth layers while the player puts a magnet
 * on its rope, drags it sideways, drops it to hook a gear off the floor and taps the lifted gear
 * to receive it. Update spawns fish at most every 500 ms and, while a gear is hooked, lets a fish
 * passing within 200 px knock it back to the floor. Touch drives a chain of moves: StartMagnetMove
 * lowers the magnet, StartMagnetReturn raises it and tests the hook, and EndMagnetReturn sets the
 * win flag. Progress is kept in Player.Data under "aquarium_magnet_put" and "aquarium_win", which
 * the constructor reads to choose what to build.
 */
using System;
using System.Collections.Generic;
using RunMobile.UI;
using RunMobile.Utility;
using System.Linq;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Aquarium : BaseMiniGame
    {
        /// <summary>
        /// A fish sprite plus `split` hidden slices, each showing one animation frame, placed
        /// `step` apart so they tile the sprite horizontally; slices stand in for the whole sprite
        /// while the fish crosses a tank wall.
        /// </summary>
        class FishObject : Window
        {
            /// <summary>
            /// Horizontal speed in pixels per millisecond, (end - start) / time from StartFish;
            /// e.g. start -360, end 1880, time 10000 gives 0.224.
            /// </summary>
            float m_impulse;

            public FishObject(IWindowController controller, Vector2 position, string spriteName, int split, int step, int colorTint, float impulse)
                : base(controller, controller.CreateSprite(spriteName, position))
            {
                m_impulse = impulse;
                Vector2 p = new Vector2(0, 0);
                Sprite.ColorTint(colorTint);
                for (int i = 0; i < split; i++)
                {
                    WindowObject slice = new WindowObject(this, controller.CreateSprite(spriteName, p));
                    slice.Visible = false;
                    slice.Sprite.ColorTint(colorTint);
                    slice.Sprite.SetIdleAnimation(1);
                    slice.Sprite.Frame = i;
                    AddChild(slice);
                    p.X += step;
                }
            }

            public float Impulse
            {
                get { return m_impulse; }
            }

            /// <summary>
            /// A slice is shown only while its X lies strictly between 31 and 1899 divided by the
            /// layer scale; at scale 0.5 that is 62 to 3798 in layer units. If any slice is out,
            /// the fish's own Visible is cleared and the in-bounds slices stay shown; otherwise the
            /// fish is shown and every slice hidden.
            /// </summary>
            public override bool Update()
            {
                bool ret = base.Update();
                bool crossingEdge = false;
                foreach (var o in Children)
                {
                    o.Visible = Position.X + o.Position.X > 31 / Parent.Scale && 
                        Position.X + o.Position.X < 1899 / Parent.Scale;
                    if (!o.Visible)
                    {
                        crossingEdge = true;
                    }
                }

                Visible = !crossingEdge;
                if (Visible)
                {
                    foreach (var o in Children)
                    {
                        o.Visible = false;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// A rope sprite with hidden segments below it, step apart, revealed down to the magnet's
        /// current height.
        /// </summary>
        class RopeObject : Window
        {
            readonly WindowObject m_magnet;

            public RopeObject(IWindowController controller, Vector2 position, string spriteName, int step, int maxLength, WindowObject magnet)
                : base(controller, controller.CreateSprite(spriteName, position))
            {
                m_magnet = magnet;
                Vector2 p = new Vector2(0, step);
                // Segment count is ceil(maxLength / step) - 1; for 750 and 46 that is 16 + 1 - 1 =
                // 16 segments at Y 46 to 736.
                int count = maxLength / step;
                if (maxLength % step != 0)
                    count++;
                count--;
                for (int i = 0; i < count; i++)
                {
                    WindowObject segment = new WindowObject(this, controller.CreateSprite(spriteName, p));
                    segment.Visible = false;
                    AddChild(segment);
                    p.Y += step;
                }
            }

            /// <summary>
            /// A segment is visible only while the magnet's Y is strictly greater than the
            /// segment's own Y, so the rope grows as the magnet drops.
            /// </summary>
            public void UpdateVisible()
            {
                foreach (var o in Children)
                {
                    o.Visible = m_magnet.Position.Y > o.Position.Y;
                }
            }
        }

        /// <summary>
        /// A bubble sprite that fades in, starts fading out after half of `time`, and either
        /// restarts every `interval` ms or, with interval -1, reports true once `time` has passed.
        /// </summary>
        class BubbleObject : WindowObject
        {
            int m_time;
            int m_interval;
            long m_start;
            bool m_fading;

            public BubbleObject(WindowObject parent, SpriteBase sprite, int time, int interval)
                : base(parent, sprite)
            {
                m_time = time;
                m_interval = interval;
                Restart();
            }

            void Restart()
            {
                m_fading = false;
                m_start = GameTime.Now;
                Sprite.FadeIn(1);
                Sprite.Frame = 0;
            }

            public override bool Update()
            {
                // With time 2000 the fade-out starts after 1000 ms and lasts 1000 ms; m_fading
                // keeps Fade from being called again each frame.
                if (!m_fading && GameTime.Now - m_start > m_time / 2)
                {
                    m_fading = true;
                    Sprite.Fade(m_time / 2);
                }
                // One-shot bubbles return true here instead of calling base.Update.
                if (m_interval == -1 && GameTime.Now - m_start > m_time)
                    return true;
                if (m_interval != -1 && GameTime.Now - m_start > m_interval)
                    Restart();
                return base.Update();
            }
        }

        /// <summary>
        /// s_fishes, s_fishesSplit and s_fishesSize are parallel arrays indexed by fish id; ids 0-4
        /// swim left to right and 5-9 right to left.
        /// </summary>
        static readonly string[] s_fishes = new string[]
        {
            "fish_1",
            "fish_2",
            "fish_3",
            "fish_4",
            "fish_5",
            "fish_6",
            "fish_7",
            "fish_8",
            "fish_9",
            "fish_10"
        };

        static readonly int[] s_fishesSplit = new int[]
        {
            20, 20, 20, 20, 20,
            20, 20, 20, 20, 20
        };

        static readonly int[] s_fishesSize = new int[]
        {
            360, 320, 300, 340, 320,
            360, 320, 300, 340, 320
        };

        static readonly int s_magnetDownDuration = 3000;
        static readonly int s_magnetUpDuration = 4000;
        static readonly float s_gearDropSpeed = 0.5f;
        static readonly float s_gearRotateSpeed = 0.1f;

        /// <summary>
        /// Fish layers at scales 0.5, 0.75 and 1, added in the constructor between the scenery
        /// children.
        /// </summary>
        Window[] m_layers;
        /// <summary>
        /// m_activeFishes counts fish in layers 1 and 2, the only ones that can knock the gear;
        /// m_totalFishes counts fish in all layers.
        /// </summary>
        int m_activeFishes;
        int m_totalFishes;

        WindowObject m_magnet;
        WindowObject m_gear;
        RopeObject m_rope;
        WindowObject m_ropeCap;

        bool m_magnetMove;
        bool m_drag;
        bool m_gearHooked;
        bool m_gearWin;
        /// <summary>
        /// Horizontal offset from magnet to gear, kept so a hooked gear follows the dragged magnet.
        /// </summary>
        float m_gearShift;
        /// <summary>
        /// Game time before which no new fish may be requested.
        /// </summary>
        long m_fishDelay;

        public Aquarium(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("aquarium_back", startPosition), player, "help_aquarium", 3)
        {
            Visible = false;

            m_layers = new Window[3];
            WindowObject backLayer = new WindowObject(this,
                controller.CreateSprite("auqarium_background", new Vector2(34, 7)));
            backLayer.Scale = 2;
            AddChild(backLayer);

            m_layers[0] = new Window(controller, new DummyObject.DummySprite(new Vector2(0, 0), Sprite.Size));
            m_layers[0].Scale = 0.5f;
            AddChild(m_layers[0]);

            WindowObject midLayer = new WindowObject(this,
                controller.CreateSprite("aquarium_back", new Vector2(0, 0)));
            AddChild(midLayer);

            BubbleObject bubbles = new BubbleObject(this,
                controller.CreateSprite("aquarium_bubbles", new Vector2(1617, 560)), 2000, 10000);
            bubbles.Scale = 0.75f;
            AddChild(bubbles);

            m_layers[1] = new Window(controller, new DummyObject.DummySprite(new Vector2(0, 0), Sprite.Size));
            m_layers[1].Scale = 0.75f;
            AddChild(m_layers[1]);

            // Magnet, gear, rope and rope cap exist only until the game is won, so m_rope being
            // null marks a game already won when it was opened.
            if (!Player.Data.ContainsKey("aquarium_win"))
            {
                m_magnet = new WindowObject(this,
                    controller.CreateSprite("aquarium_magnet", new Vector2(950, 15)));
                m_magnet.Sprite.PivotShift = new Vector2(0.48f, 0);
                // The magnet shows only once it has been put; until then the rope cap shows in its
                // place.
                m_magnet.Visible = Player.Data.ContainsKey("aquarium_magnet_put");

                m_gear = new WindowObject(this,
                    controller.CreateSprite("aquarium_gear",
                    new Vector2(MathHelper.GetRandomInt(400, 1600), 985)));
                m_gear.Sprite.PivotShift = new Vector2(0.5f, 0.5f);

                m_rope = new RopeObject(controller, new Vector2(950, 6), "aquarium_rope", 46, 750, m_magnet);
                AddChild(m_rope);

                m_ropeCap = new WindowObject(this,
                    controller.CreateSprite("aquarium_rope_cap", new Vector2(953, 13)));
                m_ropeCap.Sprite.PivotShift = new Vector2(0.5f, 0);
                m_ropeCap.Visible = !Player.Data.ContainsKey("aquarium_magnet_put");

                AddChild(m_ropeCap);
                AddChild(m_magnet);
                AddChild(m_gear);
            }

            WindowObject cap4 = new WindowObject(this, controller.CreateSprite("aquarium_cap_4", new Vector2(27, 636)));
            AddChild(cap4);

            WindowObject cap3 = new WindowObject(this, controller.CreateSprite("aquarium_cap_3", new Vector2(1189, 627)));
            AddChild(cap3);

            BubbleObject bubbles2 = new BubbleObject(this,
                controller.CreateSprite("aquarium_bubbles", new Vector2(600, 810)), 1000, 8000);
            AddChild(bubbles2);

            m_layers[2] = new Window(controller, new DummyObject.DummySprite(new Vector2(0, 0), Sprite.Size));
            AddChild(m_layers[2]);
    
            WindowObject leftCap = new WindowObject(this, controller.CreateSprite("aquarium_left_cap_1", new Vector2(31, 60)));
            AddChild(leftCap);

            WindowObject leftCap2 = new WindowObject(this, controller.CreateSprite("aquarium_left_cap_2", new Vector2(31, 917)));
            AddChild(leftCap2);

            WindowObject rightCap = new WindowObject(this, controller.CreateSprite("aquarium_right_cap_1", new Vector2(1879, 61)));
            AddChild(rightCap);

            WindowObject rightCap2 = new WindowObject(this, controller.CreateSprite("aquarium_right_cap_2", new Vector2(1879, 935)));
            AddChild(rightCap2);

            WindowObject cap1 = new WindowObject(this, controller.CreateSprite("aquarium_cap_1", new Vector2(680, 1009)));
            AddChild(cap1);

            WindowObject cap2 = new WindowObject(this, controller.CreateSprite("aquarium_cap_2", new Vector2(971, 988)));
            AddChild(cap2);

            GameSound.PlaySound("aquarium");
        }

        protected override bool IsSkipButtonVisible()
        {
            return false;
        }

        /// <summary>
        /// Help is offered only between putting the magnet and winning.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (Player.Data.ContainsKey("aquarium_win"))
                return false;
            if (!Player.Data.ContainsKey("aquarium_magnet_put"))
                return false;
          return true;
        }

        private void StartFish(int fishId, int layer, int row, int time)
        {
            // Do not create fish at fog.
            if (layer == 0 && row > 15)
                return;

            // Check for concurrency.
            foreach (var obj in m_layers[layer].Children)
            {
                if (obj is FishObject)
                {
                    var pos = obj.Position;
                    if (pos.Y > (row - 2) * 50)
                    {
                        if (pos.Y < (row + 2) * 50)
                        {
                            return;
                        }
                    }
                }
            }

            // Start / end position.
            float start;
            float end;
            if (fishId >= 5)
            {
                end = -s_fishesSize[fishId];
                start = 1880;
            }
            else
            {
                start = -s_fishesSize[fishId];
                end = 1880;
            }

            // Fish color.
            int tint = 0xFFFFFF;
            // Fish in layer 1 get a slightly blue-grey tint; the other layers keep white.
            if (layer == 1)
            {
                tint = 0xDDDDEE;
            }

            // Start and end X are divided by the layer scale so fish enter and leave at the same
            // screen edges in every layer; slice width is size / split, e.g. 360 / 20 = 18.
            FishObject fish = new FishObject(Controller, new Vector2(start / m_layers[layer].Scale, row * 50), 
                s_fishes[fishId], s_fishesSplit[fishId], s_fishesSize[fishId] / s_fishesSplit[fishId], tint, 
                (end - start) / time);
            m_layers[layer].AddChild(fish);
            m_totalFishes++;
            if (layer != 0)
                m_activeFishes++;

            // Move fish, remove at the end.
            fish.Move(new Vector2(end / m_layers[layer].Scale, row * 50), time, () =>
            {
                fish.Remove();
                m_totalFishes--;
                if (layer != 0)
                    m_activeFishes--;
            });
        }

        public override bool Update()
        {
            bool ret = base.Update();

            // At most one fish request per 500 ms while fewer than 8 fish exist.
            if (m_totalFishes < 8 && m_fishDelay < GameTime.Now)
            {
                // Once 4 or more fish swim in layers 1 and 2, the range starts at 0 so the back
                // layer can be picked too; otherwise only layers 1 and 2 are picked.
                int layer = MathHelper.GetRandomInt(m_activeFishes >= 4 ? 0 : 1, m_layers.Length);
                // StartFish runs later as a queued action, with a random fish, row 2 upward, and a
                // duration from layer * 5000 + 3000 up to 15000 ms, so nearer layers get faster
                // lower bounds.
                Controller.AddAction(new SimpleAction(() =>
                {
                    StartFish(MathHelper.GetRandomInt(0, s_fishes.Length), layer, MathHelper.GetRandomInt(2, 18),
                        MathHelper.GetRandomInt(layer * 5000 + 3000, 15000));
                }, 1));
                m_fishDelay = GameTime.Now + 500;
            }

            if (m_rope != null)
            {
                m_rope.UpdateVisible();

                // Check unhook.
                FishObject fish;
                if (CheckGearUnhook(out fish))
                {
                    m_gearHooked = false;

                    // The fish's speed times 500 pushes the gear sideways, clamped to X 200-1680;
                    // e.g. gear at 900 and impulse 0.3 gives 1050.
                    float targetX = m_gear.Position.X + fish.Impulse * 500;
                    if (targetX < 200)
                        targetX = 200;
                    if (targetX > 1680)
                        targetX = 1680;
                    Vector2 target = new Vector2(targetX, 985);
                    float dist = target.Distance(m_gear.Position);
                    // Fall time is distance / 0.5; a 600 px fall lasts 1200 ms and adds 0.1 * 1200
                    // = 120 to the rotation in the fish's direction.
                    int time = (int)(dist / s_gearDropSpeed);
                    // m_gearHooked is already false, so the dropped gear no longer follows the
                    // magnet during a drag.
                    m_gear.Move(target, time, () =>
                    {
                        CreateBubbles(target);
                    });
                    m_gear.Rotate(m_gear.Rotation + s_gearRotateSpeed * Math.Sign(fish.Impulse) * time, time);

                    GameSound.PlaySound("error");
                }
            }

            return ret;
        }

        /// <summary>
        /// Finds the first fish in layers 1 or 2 whose centre, scaled by the layer scale into
        /// aquarium units, lies within 200 of the gear position; nothing can unhook a gear after
        /// the win flag is set.
        /// </summary>
        bool CheckGearUnhook(out FishObject fish)
        {
            fish = null;
            if (!m_gearHooked || m_gearWin)
                return false;

            Vector2 pos= m_gear.Position;
            
            // Check only 2 middle layer.
            for (int i = 1; i < m_layers.Length; i++)
            {
                foreach (var o in m_layers[i].Children)
                {
                    if (o is FishObject)
                    {
                        Vector2 center = new Vector2(o.Position.X + o.Sprite.Size.X / 2, o.Position.Y + o.Sprite.Size.Y / 2);
                        center *= o.Parent.Scale;
                        if (center.Distance(pos) < 200)
                        {
                            fish = (FishObject)o;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// After the base removal, every fish, each of its slices and each layer are hidden as
        /// well.
        /// </summary>
        public override void Remove()
        {
            GameSound.StopSound("aquarium");

            base.Remove();

            foreach (var layer in m_layers)
            {
                foreach (var o in layer.Children)
                {
                    if (o is FishObject)
                    {
                        o.Visible = false;
                        foreach (var wo in o.Children)
                        {
                            wo.Visible = false;
                        }
                    }
                }
                layer.Visible = false;
            }
        }

        /// <summary>
        /// Touch order: base handling, then nothing after a win, magnet placement before the magnet
        /// is put, no play while an item is held, gear pickup after the hook succeeds, and
        /// otherwise dragging the magnet.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            bool ret = base.Touch(x, y, press, unpress, pointer);
            if (ret)
                return true;

            if (Player.Data.ContainsKey("aquarium_win"))
                return false;

            if (!Player.Data.ContainsKey("aquarium_magnet_put"))
            {
                // The magnet is put on release over the magnet or the rope cap while the magnet
                // item is selected.
                if (Player.CurrentItem == "item_magnet")
                {
                    if (unpress)
                    {
                        if (m_magnet.Sprite.HitTest(x, y) || m_ropeCap.Sprite.HitTest(x, y))
                        {
                            PutMagnet();
                        }
                    }
                }
                return false;
            }

            if (Player.CurrentItem != null)
                return false;

            if (m_gearWin)
            {
                m_drag = false;
                if (m_gear.Sprite.HitTest(x, y))
                {
                    CompleteGame(x, y);
                }
                return false;
            }

            if (!m_drag)
            {
                // A press starts a drag on the magnet sprite, or anywhere while the magnet is
                // already moving.
                if (!m_magnetMove && m_magnet.Sprite.HitTest(x, y) || m_magnetMove)
                {
                    if (press)
                    {
                        m_drag = true;

                        return true;
                    }
                }
            }
            else
            {
                if (unpress)
                {
                    // Releasing a drag lowers the magnet unless it is already moving.
                    if (!m_magnetMove)
                    {
                        StartMagnetMove();
                    }
                    m_drag = false;
                    return true;
                }

                // Touch X is turned into aquarium units and clamped to 120-1800; the rope and a
                // hooked gear follow the magnet horizontally.
                float localX = (x - Position.X) / Scale;
                if (localX < 120)
                    localX = 120;
                if (localX > 1800)
                    localX = 1800;
                m_magnet.Position = new Vector2(localX, m_magnet.Position.Y);
                m_rope.Position = new Vector2(localX, m_rope.Position.Y);
                if (m_gearHooked)
                {
                    m_gear.Position = new Vector2(localX - m_gearShift, m_gear.Position.Y);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the win, removes the gear and gives the gear item at the touch point; m_gear is
        /// null from then on.
        /// </summary>
        void CompleteGame(float x, float y)
        {
            Player.Data["aquarium_win"] = true;
            m_gear.Visible = false;
            m_gear.Remove();
            m_gear = null;
            Player.AddItem("item_gear", x, y);
        }

        void PutMagnet()
        {
            // Consumes the magnet item, which Cage's CompleteGame hands out.
            Player.RemoveItem("item_magnet");
            Player.Data["aquarium_magnet_put"] = true;
            m_ropeCap.Visible = false;
            m_magnet.Visible = true;
            UpdateHelpVisibility();

            GameSound.PlaySound("set");
        }

        void StartMagnetMove()
        {
            m_magnetMove = true;
            // Lowers the magnet to Y 790 over 3000 ms, then StartMagnetReturn raises it.
            m_magnet.Move(new Vector2(m_magnet.Position.X, 790), s_magnetDownDuration, StartMagnetReturn);
            GameSound.PlaySound("magnet_water");
        }

        void StartMagnetReturn()
        {
            m_magnet.Move(new Vector2(m_magnet.Position.X, 20), s_magnetUpDuration, EndMagnetReturn);
            // The offset is measured before the hook test and used only if the gear gets hooked.
            m_gearShift = m_magnet.Position.X - m_gear.Position.X;

            // Check for hook ware.
            // Catch works if the gear is within 100 px of a point 110 px below the magnet pivot.
            if (m_gear.Position.Distance(m_magnet.Position + new Vector2(0, 110)) < 100)
            {
                m_gearHooked = true;

                CreateBubbles(m_gear.Position);
                // Limits the offset to ±70 and snaps the gear to it; e.g. 80 becomes 70.
                if (Math.Abs(m_gearShift) > 70)
                {
                    m_gearShift = Math.Sign(m_gearShift) * Math.Min(Math.Abs(m_gearShift), 70);
                    m_gear.Position = new Vector2(m_magnet.Position.X - m_gearShift, m_gear.Position.Y);
                }
                // The gear rises to 205 over the same 4000 ms as the magnet's ascent.
                m_gear.Move(new Vector2(m_gear.Position.X, 205), s_magnetUpDuration);

                GameSound.PlaySound("magnet_gear");
            }
        }

        void CreateBubbles(Vector2 pos)
        {
            BubbleObject bubbles = new BubbleObject(this,
                                       Controller.CreateSprite("aquarium_bubbles", pos), 2000, -1);
            AddChild(bubbles);
        }

        void EndMagnetReturn()
        {
            // The magnet is snapped to 15, which differs from its ascent target of 20.
            m_magnet.Position = new Vector2(m_magnet.Position.X, 15);
            m_magnetMove = false;
            if (m_gearHooked)
            {
                // A gear still hooked at the top is won and waits for a tap in Touch.
                m_gearWin = true;
                GameSound.PlaySound("set");
            }
        }
    }
}
