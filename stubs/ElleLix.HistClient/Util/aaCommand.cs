// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaCommand (a menu
// item tied to an optional tool bar button: the button shows the tip and a click on it runs the
// menu item) and aaCommandList, the commands of one tool bar.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
    /// <summary>A command: a menu item and the tool bar button that runs it.</summary>
    public class aaCommand : IDisposable
    {
        private readonly MenuItem m_menuItem;
        private readonly ToolBarButton m_toolBarButton;
        private ToolBar m_toolBar;

        /// <summary>Ties a menu item to a tool bar button (or null) and gives the button its tip.</summary>
        /// <param name="menuItem">The menu item that carries the command.</param>
        /// <param name="toolBarButton">The button that runs it, or null.</param>
        /// <param name="tip">The button's tool tip.</param>
        public aaCommand(MenuItem menuItem, ToolBarButton toolBarButton, string tip)
        {
            m_menuItem = menuItem;
            m_toolBarButton = toolBarButton;
            if (m_toolBarButton != null)
            {
                m_toolBarButton.ToolTipText = tip;
                m_toolBar = m_toolBarButton.Parent;
                if (m_toolBar != null)
                {
                    m_toolBar.ButtonClick += OnButtonClick;
                }
            }
        }

        /// <summary>The menu item of the command.</summary>
        public MenuItem MenuItem
        {
            get { return m_menuItem; }
        }

        /// <summary>The tool bar button of the command, or null.</summary>
        public ToolBarButton ToolBarButton
        {
            get { return m_toolBarButton; }
        }

        private void OnButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_toolBarButton && m_menuItem.Enabled)
            {
                m_menuItem.PerformClick();
            }
        }

        /// <summary>Unties the button from the menu item.</summary>
        public void Dispose()
        {
            if (m_toolBar != null)
            {
                m_toolBar.ButtonClick -= OnButtonClick;
                m_toolBar = null;
            }
        }
    }

    /// <summary>The commands of one tool bar.</summary>
    public class aaCommandList : IDisposable
    {
        private readonly List<aaCommand> m_commands = new List<aaCommand>();

        /// <summary>Adds a command.</summary>
        public void Add(aaCommand command)
        {
            m_commands.Add(command);
        }

        /// <summary>Unties and removes every command.</summary>
        public void RemoveAll()
        {
            foreach (aaCommand command in m_commands)
            {
                command.Dispose();
            }
            m_commands.Clear();
        }

        /// <summary>Returns the commands in the order they were added.</summary>
        public aaCommand[] CommandList()
        {
            return m_commands.ToArray();
        }

        /// <summary>Unties and removes every command.</summary>
        public void Dispose()
        {
            RemoveAll();
        }
    }
}
