// Stand-in for the RunMobile engine's window stack (not the real engine).
using System.Collections.Generic;

namespace RunMobile.UI
{
    /// <summary>The open windows, bottom first.</summary>
    public class WindowObjectArray
    {
        private readonly List<WindowObject> m_list;

        public WindowObjectArray(int capacity)
        {
            m_list = new List<WindowObject>(capacity);
        }

        public List<WindowObject> List { get { return m_list; } }

        public int Count { get { return m_list.Count; } }

        public WindowObject this[int index] { get { return m_list[index]; } }

        /// <summary>Adding a window that is already open moves it to the top.</summary>
        public void Add(WindowObject window)
        {
            m_list.Remove(window);
            m_list.Add(window);
        }

        public void Remove(WindowObject window)
        {
            m_list.Remove(window);
        }

        public bool Update()
        {
            bool result = false;
            foreach (var window in m_list.ToArray())
            {
                if (m_list.Contains(window))
                {
                    result |= window.Update();
                }
            }
            return result;
        }

        public void Draw(object canvas)
        {
            foreach (var window in m_list.ToArray())
            {
                window.Draw(canvas);
            }
        }
    }
}
