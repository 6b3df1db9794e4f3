// Stand-in for the graphics host's side of a control's site: the IGraphicSite a hosted control is
// initialized with, and the small in-memory services it hands out (undo/redo stacks, container
// name, script-timer reset). Expressions are in ExpressionService.cs.
using System;
using System.Collections.Generic;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.Visualization.Hosting
{
    /// <summary>The site a host gives a control in IWellKnownClientControl.Initialize.</summary>
    public class GraphicSite : IGraphicSite
    {
        private readonly bool m_designMode;
        private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>();

        /// <summary>A site in the editor (designMode) or at run time, in a container of the given name.</summary>
        public GraphicSite(bool designMode, string fullyQualifiedName)
        {
            m_designMode = designMode;
            UndoRedo = new UndoRedoService();
            Expressions = new ExpressionService();
            m_services[typeof(IUndoRedoService)] = UndoRedo;
            m_services[typeof(IExpressionCreator)] = Expressions;
            m_services[typeof(IExpressionSubscription)] = Expressions;
            m_services[typeof(IContainerHost)] = new ContainerHost(fullyQualifiedName);
            m_services[typeof(IResetScriptCallback)] = new ResetScriptCallback();
        }

        /// <summary>True in the editor, false at run time.</summary>
        public bool DesignMode
        {
            get { return m_designMode; }
        }

        /// <summary>The undo/redo service.</summary>
        public UndoRedoService UndoRedo { get; }

        /// <summary>The expression creation and subscription service.</summary>
        public ExpressionService Expressions { get; }

        /// <summary>Returns the service of the given type, or null when the site has none.</summary>
        public object GetService(Type serviceType)
        {
            object service;
            return m_services.TryGetValue(serviceType, out service) ? service : null;
        }
    }

    /// <summary>Undo and redo stacks of property values recorded by controls.</summary>
    public class UndoRedoService : IUndoRedoService
    {
        private readonly Stack<Entry> m_undo = new Stack<Entry>();
        private readonly Stack<Entry> m_redo = new Stack<Entry>();
        private Stack<Entry> m_target;

        /// <summary>Records the value a property had before a change.</summary>
        public void AddUndoRedo(string property, object value, string description, IUndoRedo target)
        {
            Entry entry = new Entry(property, value, target);
            if (m_target != null)
            {
                // Recorded while an undo or redo is applied: it is the way back.
                m_target.Push(entry);
                return;
            }
            m_undo.Push(entry);
            while (m_redo.Count > 0)
            {
                Entry dropped = m_redo.Pop();
                dropped.Target.Dispose(dropped.Property, dropped.Value);
            }
        }

        /// <summary>Gives the last recorded value back to its control; false when there is none.</summary>
        public bool Undo()
        {
            return Apply(m_undo, m_redo);
        }

        /// <summary>Gives the last undone value back to its control; false when there is none.</summary>
        public bool Redo()
        {
            return Apply(m_redo, m_undo);
        }

        private bool Apply(Stack<Entry> from, Stack<Entry> back)
        {
            if (from.Count == 0)
            {
                return false;
            }
            Entry entry = from.Pop();
            m_target = back;
            try
            {
                entry.Target.ProcessUndoRedo(entry.Property, entry.Value);
            }
            finally
            {
                m_target = null;
            }
            return true;
        }

        private sealed class Entry
        {
            public Entry(string property, object value, IUndoRedo target)
            {
                Property = property;
                Value = value;
                Target = target;
            }

            public string Property { get; }

            public object Value { get; }

            public IUndoRedo Target { get; }
        }
    }

    /// <summary>The container that holds the control.</summary>
    public class ContainerHost : IContainerHost
    {
        private readonly string m_name;

        /// <summary>A container of the given fully qualified name.</summary>
        public ContainerHost(string fullyQualifiedName)
        {
            m_name = fullyQualifiedName;
        }

        /// <summary>Returns the fully qualified name of the container.</summary>
        public void GetFullyQualifiedName(out string name)
        {
            name = m_name;
        }
    }

    /// <summary>The control's requests to reset the host's script timers.</summary>
    public class ResetScriptCallback : IResetScriptCallback
    {
        /// <summary>Resets the host's script timers: the example host runs no scripts, so there are none.</summary>
        public void ResetScriptTimers()
        {
        }
    }
}
