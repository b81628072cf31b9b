using RunMobile.UI;
using RunMobile.Utility;
using System;
using System.Text;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Класс коробки для обуви.
    /// </summary>
    public class ShoeBox : BaseMiniGame
    {
        /// <summary>
        /// Скорость перемещения фигур.
        /// </summary>
        private static readonly int s_moveSpeed;
        /// <summary>
        /// Ширина фигуры.
        /// </summary>
        private static readonly float s_figureWidth;
        /// <summary>
        /// Высота фигуры.
        /// </summary>
        private static readonly float s_figureHeight;
        /// <summary>
        /// Расстояние между двумя соседними фигурами.
        /// </summary>
        private static readonly float s_figureSpace;
        /// <summary>
        /// Позиция игрового поля.
        /// </summary>
        private static readonly Vector2 s_boardPosition;
        /// <summary>
        /// Позиции ячеек.
        /// </summary>
        private static readonly Vector2[] s_positions;
        /// <summary>
        /// Позиция игрового поля для кнопок.
        /// </summary>
        private static readonly Vector2 s_buttonPosition;
        /// <summary>
        /// Позиции ячеек для кнопок.
        /// </summary>
        private static readonly Vector2[] s_buttonPositions;
        /// <summary>
        /// Перемещения ячеек по часовой стрелке.
        /// </summary>
        private static readonly int[][] s_paths;
        /// <summary>
        /// Сложность мини-игры.
        /// </summary>
        private int m_difficulty = 10;
        /// <summary>
        /// Фигуры.
        /// </summary>
        private ShoeBoxObject[] m_figures;
        /// <summary>
        /// Кнопки.
        /// </summary>
        private ButtonObject[] m_buttons;
        /// <summary>
        /// Передние стенки коробки.
        /// </summary>
        private WindowObject m_openField;
        /// <summary>
        /// Крышки коробки.
        /// </summary>
        private WindowObject[] m_openCaps;

        public ShoeBox(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("shoe_box_back", startPosition), player, "help_shoe_box", 1, "skip_shuffle")
        {
            m_openField = new WindowObject(this, controller.CreateSprite("shoe_box_back_open", new Vector2(31, 9)));
            AddChild(m_openField);

            m_openCaps = new WindowObject[4];
            // Set the pivot on the wall edge so the cap turns around that edge. It starts turned
            // by -90.
            m_openCaps[0] = new WindowObject(this, controller.CreateSprite("shoe_box_back_cap_1", new Vector2(476, 576))); // Правая крышка, тут мы делаем центр крышки на гранью стенки, чтобы потом крутить крышку вокруг центра
            m_openCaps[0].Rotation = -90;
            m_openCaps[1] = new WindowObject(this, controller.CreateSprite("shoe_box_back_cap_4", new Vector2(476, 76))); // Верхняя крышка вернее ее часть, выглядывающая позади, она статична, и ей пришлось сделать отдельный спрайт для того чтобы она не закрылась крышками
            m_openCaps[2] = new WindowObject(this, controller.CreateSprite("shoe_box_back_cap_2", new Vector2(476, 576))); // Левая крышка, тут мы делаем центр крышки на гранью стенки, чтобы потом крутить крышку вокруг центра
            m_openCaps[3] = new WindowObject(this, controller.CreateSprite("shoe_box_back_cap_3", new Vector2(476, 825))); // Передняя крышка, тут мы делаем центр крышки на гранью стенки, чтобы потом крутить крышку вокруг центра
            foreach (WindowObject cap in m_openCaps)
            {
                AddChild(cap);
                // The caps are shown only after the shoe has been taken, which is the
                // closed-after-win look.
                cap.Visible = Player.Data.ContainsKey("shoe_box_win");
            }

            // Once the box has been opened, figures and buttons are never created, and m_openField
            // keeps its default visibility to show the open box.
            if (!Player.Data.ContainsKey("shoe_box_open"))
            {
                // Figure i starts on cell i, which is also its target, so the picture is whole
                // until it is shuffled below. Saved data and the win check both assume that figure
                // count equals cell count.
                m_figures = new ShoeBoxObject[s_positions.Length];
                for (int i = 0; i < m_figures.Length; i++)
                {
                    // При создании фигуры указываем, какую клетку поля она должна занять
                    m_figures[i] = new ShoeBoxObject(this, controller.CreateSprite("shoe_box_piece_" + (i + 1), s_positions[i]), i, i);
                    // With a centered pivot, s_positions and s_buttonPositions are the centers of
                    // the sprites.
                    m_figures[i].Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                    // Figure 1 is the missing piece. It stays hidden until the player puts it in,
                    // and so do the buttons.
                    if (i == 1) // Центральная фигура после того как установлена становится видимой
                    {
                        m_figures[i].Visible = Player.Data.ContainsKey("shoe_box_part_put");
                    }
                    AddChild(m_figures[i]);
                }

                m_buttons = new ButtonObject[s_buttonPositions.Length];
                for (int i = 0; i < m_buttons.Length; i++)
                {
                    m_buttons[i] = new ButtonObject(this, controller.CreateSprite("shoe_box_button", s_buttonPositions[i]));
                    m_buttons[i].Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                    // Copy the loop variable so that each handler keeps its own button number
                    // instead of the final value of i.
                    int index = i;
                    m_buttons[i].ClickSound = "rotate_puzzles";
                    m_buttons[i].Visible = Player.Data.ContainsKey("shoe_box_part_put");

                    m_buttons[i].OnPress += (ButtonObject c) =>
                        {
                            MoveFigures(index, true); // Двигаем фигуры по пути этой клетки
                            CheckCompleted();
                        };
                    AddChild(m_buttons[i]);
                }

                m_openField.Visible = false;
                int[] data = LoadGame();
                if (data == null)
                {
                    // The shuffle is made of real ring moves, so the result can always be solved
                    // by rotating back.
                    for (int i = 0; i < m_difficulty; i++)
                    {
                        MoveFigures(MathHelper.GetRandomInt(0, s_paths.Length), false); // Если сохранения нет, то случайно выбираем путь и перемещаем фигуры
                    }
                    // Save right away so that reopening the scene restores this exact shuffle
                    // instead of making a new one.
                    SaveGame();
                }
                else
                {
                    // data[i] is the cell of figure i, in the same order that SaveGame writes.
                    for (int i = 0; i < m_figures.Length; i++)
                    {
                        m_figures[i].MoveTo(data[i], 0, null); // Если сохранение есть, загружаем расположение фигур и перемещаем на нужные клетки
                        m_figures[i].Index = data[i];
                    }
                }
            }
        }

        /// <summary>
        /// загрузить данные мини-игры
        /// </summary>
        private int[] LoadGame()
        {
            if (Player.Data.ContainsKey("shoe_box_data"))
            {
                try
                {
                    // Разбираем строку на значения для каждой клетки
                    string[] arr = Player.Data["shoe_box_data"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arr.Length == s_positions.Length)
                    {
                        // Формируем массив
                        int[] data = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++)
                        {
                            data[i] = int.Parse(arr[i]);
                        }
                        return data;
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Error loading shoe_box_data: " + e);
                }
            }
            return null;
        }

        /// <summary>
        /// сохранить данные мини-игры
        /// </summary>
        private void SaveGame()
        {
            StringBuilder builder = new StringBuilder();
            foreach (ShoeBoxObject f in m_figures)
            {
                // The order follows m_figures, so position i in the string is figure i's cell.
                builder.Append(f.Index);
                builder.Append(';');
            }
            Player.Data["shoe_box_data"] = builder.ToString();
        }

        /// <summary>
        /// отображается ли кнопка сброса
        /// </summary>
        protected override bool IsResetButtonVisible()
        {
            return !Player.Data.ContainsKey("shoe_box_open");
        }

        /// <summary>
        /// вызывается при сбросе
        /// </summary>
        protected override void OnLevelReset()
        {
            // The saved layout is removed first, then rebuilt from the solved layout and saved
            // again.
            Player.Data.Remove("shoe_box_data");
            for (int i = 0; i < m_figures.Length; i++)
            {
                m_figures[i].MoveTo(m_figures[i].TargetIndex, 0, null); // Располагаем фигуры на свои целевые позиции
                m_figures[i].Index = m_figures[i].TargetIndex;
            }

            // With m_difficulty = 10, the reset uses 3 * 10 / 4 = 7 moves because of integer
            // division, fewer than the first shuffle.
            for (int i = 0; i < 3 * m_difficulty / 4; i++)
            {
                MoveFigures(MathHelper.GetRandomInt(0, s_paths.Length), false); // Произвольно перемещаем фигуры
            }

            SaveGame();
        }

        /// <summary>
        /// отображается ли кнопка помощи
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (!Player.Data.ContainsKey("shoe_box_part_put")) // Если фигура в коробке не установлена, то помощь не отображается
            {
                return false;
            }
            if (Player.Data.ContainsKey("shoe_box_open")) // Если открыта то помощь не отображается
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// вызывается при пропуске
        /// </summary>
        protected override void OnLevelSkip()
        {
            // A skip puts every figure on its target at once and then runs the same opening as a
            // real win.
            for (int i = 0; i < m_figures.Length; i++)
            {
                m_figures[i].MoveTo(m_figures[i].TargetIndex, 0, null); // Располагаем фигуры на свои целевые позиции
                m_figures[i].Index = m_figures[i].TargetIndex;
            }

            OpenGame();
        }

        /// <summary>
        /// косание, вернуть истину, если событие обработано 
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            // The base class handles its own buttons first, such as help, reset and skip. Its
            // handling wins over everything below.
            if (base.Touch(x, y, press, unpress, pointer)) // Мы нажали на кнопку помощи
            {
                return true;
            }

            // After the shoe is taken, the box no longer reacts.
            if (Player.Data.ContainsKey("shoe_box_win"))
            {
                return false;
            }

            if (!Player.Data.ContainsKey("shoe_box_part_put")) // Если фигура не установленна
            {
                if (unpress && Player.CurrentItem == "item_puzzlepart") // Нажатие с предметом-частью
                {
                    PutFigure();
                    return true;
                }
            }

            // Any other held item is ignored here so that the base logic can deal with it.
            if (Player.CurrentItem != null) // Если выбран предмет, то дальше нельзя
            {
                return false;
            }

            // Only an opened box reacts to a tap, and releasing it gives the shoe at the tap
            // point.
            if (Player.Data.ContainsKey("shoe_box_open")) // Если открыто можно щелкать на блестящую вещь
            {
                if (unpress)
                {
                    CompleteGame(x, y);
                    return true;
                }
                return false;
            }
            else // Если закрыто, то блокируем все нажатия
            {
                return false;
            }
        }

        /// <summary>
        /// установить фигуру, вызывается при нажатии с предметом на коробку
        /// </summary>
        public void PutFigure()
        {
            // Called from Touch only while the piece has not been placed. Both the flag and the
            // removed item are saved, so this runs once.
            m_figures[1].Visible = true;
            Player.Data["shoe_box_part_put"] = true;
            Player.RemoveItem("item_puzzlepart");
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].Visible = true;
                m_buttons[i].Sprite.FadeIn(AppearDuration);
            }
            GameSound.PlaySound("set");

            UpdateHelpVisibility();
        }

        /// <summary>
        /// переместить фигуры по пути
        /// </summary>
        /// <param name="path">путь</param>
        /// <param name="animate">анимировать перемещение</param>
        private void MoveFigures(int path, bool animate)
        {
            // Collect all four figures before moving any of them: once one figure's Index is
            // changed it could match a later cell of the same ring and be picked twice. Every cell
            // on the path must hold exactly one figure, or a slot of targets stays null and the
            // second loop throws.
            ShoeBoxObject[] targets = new ShoeBoxObject[s_paths[path].Length];
            for (int i = 0; i < s_paths[path].Length; i++)
            {
                for (int j = 0; j < m_figures.Length; j++)
                {
                    if (m_figures[j].Index == s_paths[path][i]) // Сортируем фигуры для перемещения по пути
                    {
                        targets[i] = m_figures[j];
                        break;
                    }
                }
            }

            // Rotate the ring one step: the figure on path[i] goes to path[i + 1], and the last
            // one wraps to path[0]. For path {0, 5, 9, 4} the figure on 0 goes to 5, 5 to 9, 9 to
            // 4, and 4 back to 0.
            for (int i = 0; i < s_paths[path].Length; i++)
            {
                // Сдвигаем фигуры по кольцу
                int index = s_paths[path][(i + 1) % s_paths[path].Length];
                targets[i].MoveTo(index, animate ? s_moveSpeed : 0, null);
                targets[i].Index = index;
            }
        }

        /// <summary>
        /// проверить завершение
        /// </summary>
        private void CheckCompleted()
        {
            // Save before checking so that every rotation is kept, even one that does not solve
            // the puzzle.
            SaveGame();

            for (int i = 0; i < m_figures.Length; i++)
            {
                if (m_figures[i].Index != m_figures[i].TargetIndex) // Если одна из фигур не на своей месте, то проблок пока не закончен
                {
                    return;
                }
            }

            OpenGame();
        }

        /// <summary>
        /// открыть, начало открытия
        /// </summary>
        private void OpenGame()
        {
            // Input stays off during the whole opening sequence. It comes back in OpenBox.
            Controlling = false; // Запрещаем управление

            // Set the flag right away so that a reload during the animation comes back with the
            // box open.
            Player.Data["shoe_box_open"] = true;
            UpdateHelpVisibility();
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].Sprite.Fade(AppearDuration);
            }

            Controller.AddAction(new SimpleAction(HideFigures, 3000)); // Добавляем задержку перед скрытием фигур
        }

        /// <summary>
        /// скрыть фигуры
        /// </summary>
        private void HideFigures()
        {
            // The open walls fade in while the figures fade out. OpenBox then hides them fully
            // once the fade is done.
            m_openField.Visible = true;
            m_openField.Sprite.FadeIn(AppearDuration);
            for (int i = 0; i < m_figures.Length; i++)
            {
                m_figures[i].Sprite.Fade(AppearDuration); // Прячем фигуры
            }
            GameSound.PlaySound("open_box_01");
            Controller.AddAction(new SimpleAction(OpenBox, AppearDuration));
        }

        /// <summary>
        /// завершить открытие
        /// </summary>
        private void OpenBox()
        {
            for (int i = 0; i < m_figures.Length; i++)
            {
                m_figures[i].Visible = false;
            }
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].Visible = false;
            }
            // Turn control back on so the player can tap the open box to take the shoe.
            Controlling = true;
        }

        /// <summary>
        /// завершить
        /// </summary>
        private void CompleteGame(float x, float y)
        {
            // This flag makes the caps visible on the next load and stops all further touches.
            Player.Data["shoe_box_win"] = true;

            foreach (WindowObject cap in m_openCaps)
            {
                cap.Visible = true;
                cap.Sprite.FadeIn(AppearDuration);
            }

            Player.AddItem("item_shoe_01", x, y);
        }

        static ShoeBox()
        {
            s_moveSpeed = 1;

            s_figureWidth = 336;
            s_figureHeight = 344;
            s_figureSpace = 0f;

            s_boardPosition = new Vector2(306, 198);
            s_buttonPosition = new Vector2(474, 369);

            // Each entry is a clockwise ring of four cells around one button: top, right, bottom,
            // left. Entry k is driven by button k, so the count and order must match
            // s_buttonPositions (11 of each).
            s_paths = new int[][]
            {
                new int[] { 0, 5, 9, 4 },
                new int[] { 1, 6, 10, 5 },
                new int[] { 2, 7, 11, 6 },
                new int[] { 3, 8, 12, 7 },

                new int[] { 5, 10, 14, 9 },
                new int[] { 6, 11, 15, 10 },
                new int[] { 7, 12, 16, 11 },
                new int[] { 9, 14, 18, 13 },
                new int[] { 10, 15, 19, 14 },
                new int[] { 11, 16, 20, 15 },
                new int[] { 12, 17, 21, 16 }
            };

            // The board is 22 cells in 5 rows of 4, 5, 4, 5, 4 cells (row starts at 0, 4, 9, 13,
            // 18). Even rows are shifted half a figure right, and rows are half a figure high
            // apart, so the cells interlock. For example, cell 0 is at (306 + 168, 198) = (474,
            // 198) and cell 5 is at (306 + 336, 198 + 172) = (642, 370).
            s_positions = new Vector2[22];
            int index = 0;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < (i % 2 != 0 ? 5 : 4); j++)
                {
                    s_positions[index++] = s_boardPosition + new Vector2((j + (i % 2 != 0 ? 0 : 0.5f)) * (s_figureWidth + s_figureSpace), i * (s_figureHeight / 2 + s_figureSpace));
                }
            }

            // There are 11 buttons in rows of 4, 3, 4, and the middle row is shifted half a
            // figure. Each button sits at the middle of its ring: button 0 is at (474, 369),
            // between cells 0 and 9.
            s_buttonPositions = new Vector2[11];
            index = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < (i % 2 != 0 ? 3 : 4); j++)
                {
                    s_buttonPositions[index++] = s_buttonPosition + new Vector2((j + (i % 2 != 0 ? 0.5f : 0f)) * (s_figureWidth + s_figureSpace), i * (s_figureHeight / 2 + s_figureSpace));
                }
            }
        }

        /// <summary>
        /// фигура для перемещения 
        /// </summary>
        private class ShoeBoxObject : WindowObject
        {
            /// <summary>
            /// целевая ячейка
            /// </summary>
            private readonly int m_targetIndex;

            /// <summary>
            /// индекс
            /// </summary>
            private int m_index;

            public ShoeBoxObject(WindowObject parent, SpriteBase sprite, int targetIndex, int index)
                : base(parent, sprite)
            {
                m_targetIndex = targetIndex;
                m_index = index;
            }

            /// <summary>
            /// целевая ячейка
            /// </summary>
            public int TargetIndex
            {
                get
                {
                    return m_targetIndex;
                }
            }

            /// <summary>
            /// индекс
            /// </summary>
            public int Index
            {
                get
                {
                    return m_index;
                }
                set
                {
                    m_index = value;
                }
            }

            /// <summary>
            /// переместить в ячейку
            /// </summary>
            public void MoveTo(int cell, int speed, Action callback)
            {
                Vector2 target = ShoeBox.s_positions[cell];
                if (speed != 0)
                {
                    // The duration is the pixel distance divided by speed. With s_moveSpeed =
                    // 1, a step from cell 0 (474, 198) to cell 5 (642, 370) is about 240 pixels,
                    // so it takes about 240.
                    Move(target, (int)(target.Distance(Position) / speed), callback);
                }
                else
                {
                    Position = target;
                }
            }
        }
    }
}
