// Stand-in for the historian client utility library (ElleLix.HistClient.Util): the COM-facing
// interfaces the controls implement (ICOMDisposable, ISupportsEdit) and COM registration
// (aaCOMInterop), which has nothing to register where there is no COM and only logs the call.
using System;
using System.Runtime.InteropServices;
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.Util
{
    /// <summary>Lets a COM client release a control explicitly.</summary>
    [ComVisible(true)]
    public interface ICOMDisposable
    {
        /// <summary>Releases the control as a managed Dispose would.</summary>
        void COMDispose();
    }

    /// <summary>Clipboard and undo commands a control offers to its host's Edit menu.</summary>
    [ComVisible(true)]
    public interface ISupportsEdit
    {
        /// <summary>Whether Undo can run now.</summary>
        bool CanUndo { get; }

        /// <summary>Undoes the last change.</summary>
        void Undo();

        /// <summary>Whether Redo can run now.</summary>
        bool CanRedo { get; }

        /// <summary>Redoes the last undone change.</summary>
        void Redo();

        /// <summary>Whether Cut can run now.</summary>
        bool CanCut { get; }

        /// <summary>Cuts the selection to the clipboard.</summary>
        void Cut();

        /// <summary>Whether Copy can run now.</summary>
        bool CanCopy { get; }

        /// <summary>Copies the selection to the clipboard.</summary>
        void Copy();

        /// <summary>Whether Paste can run now.</summary>
        bool CanPaste { get; }

        /// <summary>Pastes the clipboard.</summary>
        void Paste();

        /// <summary>Whether Delete can run now.</summary>
        bool CanDelete { get; }

        /// <summary>Deletes the selection.</summary>
        void Delete();

        /// <summary>Whether Select All can run now.</summary>
        bool CanSelectAll { get; }

        /// <summary>Selects everything.</summary>
        void SelectAll();
    }

    /// <summary>COM registration of the ActiveX controls.</summary>
    public static class aaCOMInterop
    {
        /// <summary>Registers the control type for COM hosts; without COM this only logs the call.</summary>
        /// <param name="t">The control type.</param>
        /// <param name="isControl">Whether the type is registered as an ActiveX control.</param>
        public static void ComRegister(Type t, bool isControl)
        {
            Logger.LogInfo(string.Format("ComRegister {0} (control: {1}): no COM registry here, nothing registered.", t.FullName, isControl));
        }

        /// <summary>Removes the COM registration of the control type; without COM this only logs the call.</summary>
        /// <param name="t">The control type.</param>
        public static void ComUnregister(Type t)
        {
            Logger.LogInfo(string.Format("ComUnregister {0}: no COM registry here, nothing to remove.", t.FullName));
        }
    }
}
