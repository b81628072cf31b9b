/*
 * A television scene that moves forward through Player.Data flags: "tv_insulated", "tv_knob_used",
 * "tv_knob_turned", "tv_tape_used" and finally "tv_win". The constructor rebuilds each layer's
 * visibility from these flags, so the scene reopens in the state it was left. Touch sends releases
 * to one handler per step. The tape and the knob turn can come in either order, and whichever is
 * done second starts PlayTape, which then calls CompleteGame after a delay. Remove stops the
 * looping TV sounds so they do not keep playing after the window closes.
 */
using System.Collections.Generic;
using RunMobile;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /***
     * The Tv minigame
     */
    public class Tv : BaseMiniGame
    {
        private WindowObject m_knob;
        private WindowObject m_greenLight;
        private WindowObject m_noise;
        private WindowObject m_anim;
        private WindowObject m_animStill;
        private WindowObject m_shine;
        private WindowObject m_sparks;
        private WindowObject m_insulation;

        private WindowObject m_videoCover;
        private WindowObject m_videoCap;
        private WindowObject m_videoTape;

        public Tv(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("back_tv", startPosition), player)
        {
            m_sparks = new WindowObject(this, controller.CreateSprite("tv_spark", new Vector2(1106, 810)));
            // The sparks show until the insulating tape has been applied. The tape and green light
            // below are their exact opposite.
            m_sparks.Visible = !Player.Data.ContainsKey("tv_insulated");

            AddChild(m_sparks);
            
            m_insulation = new WindowObject(this, controller.CreateSprite("tv_ins_tape", new Vector2(1130, 861)));
            m_insulation.Visible = !m_sparks.Visible;

            AddChild(m_insulation);

            m_greenLight = new WindowObject(this, controller.CreateSprite("tv_light_green", new Vector2(1035, 976)));
            m_greenLight.Visible = !m_sparks.Visible;
            
            AddChild(m_greenLight);
            
            m_knob = new WindowObject(this, controller.CreateSprite("tv_knob", new Vector2(982, 266)));
            m_knob.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            // The knob sprite always exists but shows only once the knob item has been used. A
            // turned knob is restored at its final 86 degrees.
            m_knob.Visible = Player.Data.ContainsKey("tv_knob_used");
            
            if (Player.Data.ContainsKey("tv_knob_turned"))
            {
                m_knob.Rotation = 86f;
            }

            AddChild(m_knob);
            
            m_noise = new WindowObject(this, controller.CreateSprite("tv_noise", new Vector2(181, 160)));
            m_noise.Scale = 2;
            // Static noise is the state between turning the knob and inserting the tape. Once both
            // are done, the still frame shows instead.
            m_noise.Visible = Player.Data.ContainsKey("tv_knob_turned") && !Player.Data.ContainsKey("tv_tape_used");

            AddChild(m_noise);
            
            m_anim = new WindowObject(this, controller.CreateSprite("tv_anim", new Vector2(181, 160)));
            m_anim.Scale = 2;
            m_anim.Visible = false;
            
            AddChild(m_anim);

            m_animStill = new WindowObject(this, controller.CreateSprite("tv_anim_still", new Vector2(181, 160)));
            m_animStill.Scale = 2;
            m_animStill.Visible = Player.Data.ContainsKey("tv_tape_used") && Player.Data.ContainsKey("tv_knob_turned");

            AddChild(m_animStill);
            
            m_shine = new WindowObject(this, controller.CreateSprite("tv_shine", new Vector2(100, 82)));
            m_shine.Scale = 4;
            m_shine.Sprite.Blink(4000);

            AddChild(m_shine);
            
            m_videoTape = new WindowObject(this, controller.CreateSprite("tv_tape", new Vector2(253, 1040)));
            m_videoTape.Rotation = -90f;
            m_videoTape.Visible = false;
            
            AddChild(m_videoTape);
            
            m_videoCap = new WindowObject(this, controller.CreateSprite("tv_tape_cap", new Vector2(223, 873)));
            m_videoCap.Rotation = -90f;
            m_videoCap.Visible = false;
            
            AddChild(m_videoCap);

            m_videoCover = new WindowObject(this, controller.CreateSprite("tv_tape_cover", new Vector2(600, 884)));
            m_videoCover.Sprite.PivotShift = new Vector2(0.5f, 0.5f);

            AddChild(m_videoCover);

            // The spark sound starts after a 500 ms delay. Without sparks, the noise sound plays
            // only if noise is on screen.
            if (!Player.Data.ContainsKey("tv_insulated"))
            {
                Controller.AddAction(new SimpleAction(
                    () =>
                    {
                        GameSound.PlaySound("tv_sparks");
                    }, 500));
            }
            else if (m_noise.Visible)
                GameSound.PlaySound("tv_noise");
        }

        /// <summary>
        /// Stops all three TV sounds before the base removal so none of them outlives the scene.
        /// </summary>
        public override void Remove()
        {
            GameSound.StopSound("tv_sparks");
            GameSound.StopSound("tv_play");
            GameSound.StopSound("tv_noise");
            base.Remove();
        }

        /// <summary>
        /// Each branch needs a release, and the first matching step wins. After "tv_win", touches
        /// are no longer handled here.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            bool result = base.Touch(x, y, press, unpress, pointer);

            if (result)
            {
                return true;
            }

            if (Player.Data.ContainsKey("tv_win"))
            {
                return false;
            }

            if (!Player.Data.ContainsKey("tv_insulated"))
            {
                if (unpress && m_sparks.Sprite.HitTest(x,y) && Player.CurrentItem == "item_insulating_tape")
                {
                    UseInsulation();

                    return true;
                }
            }

            // Tapping live sparks with no usable item only replays the spark sound.
            if (unpress && m_sparks.Visible && m_sparks.Sprite.HitTest(x, y))
            {
                GameSound.PlaySound("tv_sparks");

                return true;
            }

            if (!Player.Data.ContainsKey("tv_knob_used"))
            {
                if (unpress && m_knob.Sprite.HitTest(x, y) && Player.CurrentItem == "item_knob_tv")
                {
                    UseKnob();

                    return true;
                }
            }
            
            // The knob can be turned only after both insulating and fitting it, and only with no
            // item selected.
            if (Player.Data.ContainsKey("tv_insulated") && Player.Data.ContainsKey("tv_knob_used") &&
                !Player.Data.ContainsKey("tv_knob_turned"))
            {
                if (unpress && m_knob.Sprite.HitTest(x, y) && Player.CurrentItem == null)
                {
                    TurnKnob();

                    return true;
                }
            }

            if (!Player.Data.ContainsKey("tv_tape_used"))
            {
                // The tape is used on any release not handled above. No hit test is needed, just
                // the videotape item.
                if (unpress && Player.CurrentItem == "item_videotape")
                {
                    UseTape();

                    return true;
                }
            }

            return false;
        }

        private void UseInsulation()
        {
            Player.Data["tv_insulated"] = true;
            Player.RemoveItem("item_insulating_tape");
            
            m_sparks.Visible = false;
            m_insulation.Visible = true;
            m_greenLight.Visible = true;

            GameSound.PlaySound("tape");
            GameSound.StopSound("tv_sparks");
        }

        private void UseKnob()
        {
            Player.Data["tv_knob_used"] = true;

            m_knob.Visible = true;

            Player.RemoveItem("item_knob_tv");

            GameSound.PlaySound("set");
        }

        /// <summary>
        /// The noise appears only when the 86 degree rotation finishes. If the tape is already in,
        /// input is locked and playback starts after 500 ms.
        /// </summary>
        private void TurnKnob()
        {
            Player.Data["tv_knob_turned"] = true;

            m_knob.Rotate(86, AppearDuration, () =>
            {
                m_noise.Visible = true;
            });

            GameSound.PlaySound("button");
            GameSound.PlaySound("tv_noise");

            if (Player.Data.ContainsKey("tv_tape_used"))
            {
                Controlling = false;
                Controller.AddAction(new SimpleAction(PlayTape, 500));
            }
        }

        /// <summary>
        /// Input stays locked from here until InsertTape or CompleteGame turns it back on.
        /// </summary>
        private void UseTape()
        {
            Controlling = false;

            Player.Data["tv_tape_used"] = true;
            
            Player.RemoveItem("item_videotape");

            m_videoCap.Visible = true;
            m_videoTape.Visible = true;
            m_videoCover.Visible = false;

            Controller.AddAction(new SimpleAction(InsertTape, 1000));
        }

        /// <summary>
        /// HideTape runs when the slide ends. If the knob is already turned, playback follows after
        /// 500 ms with input still locked; otherwise input returns now.
        /// </summary>
        private void InsertTape()
        {
            m_videoTape.Move(new Vector2(253, 942), 500, HideTape); 

            GameSound.PlaySound("videotape");

            if (Player.Data.ContainsKey("tv_knob_turned"))
            {

                Controller.AddAction(new SimpleAction(PlayTape, 500));
            }
            else
            {
                Controlling = true;
            }
        }

        /// <summary>
        /// Fades the tape out while the cover fades back in over the slot.
        /// </summary>
        private void HideTape()
        {
            m_videoTape.Sprite.Fade(AppearDuration);
            m_videoCover.Sprite.FadeIn(AppearDuration);

            m_videoCover.Visible = true;
        }

        private void PlayTape()
        {
            GameSound.StopSound("tv_noise");
            GameSound.PlaySound("tv_play");

            Controller.AddAction(new SimpleAction(CompleteGame, 1300));
        }

        /// <summary>
        /// Gives input back, swaps the noise for the animation, and after 1100 ms leaves the still
        /// frame showing. The win flag is set at once.
        /// </summary>
        private void CompleteGame()
        {
            Controlling = true;

            m_videoCap.Visible = false;
            m_videoTape.Visible = false;
            m_noise.Visible = false;
            m_anim.Visible = true;

            Controller.AddAction(new SimpleAction(() =>
            {
                m_anim.Visible = false;
                m_animStill.Visible = true;
            }, 1100));

            Player.Data["tv_win"] = true;
        }
    }
}
