// Stand-in for the HMI graphics host's public interfaces (ElleLix.Visualization.GraphicLibraryPublic):
// only the interfaces, enums and members that the trend control (003) and the alarm grid (004)
// implement or call, with the signatures of their implementations.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace ElleLix.Visualization.GraphicLibraryPublic
{
    /// <summary>A control the graphics host embeds, loads, saves and compiles.</summary>
    public interface IWellKnownClientControl
    {
        /// <summary>Hands the control its site in the host.</summary>
        void Initialize(IGraphicSite site);

        /// <summary>Loads the control from the host's binary stream.</summary>
        void Load(IBinaryReader reader);

        /// <summary>Saves the control to the host's binary stream.</summary>
        void Save(IBinaryWriter writer);

        /// <summary>Loads the control from XML.</summary>
        void Load(XmlNode node);

        /// <summary>Saves the control as XML under the given node.</summary>
        void Save(XmlDocument doc, XmlNode nodeIn);

        /// <summary>Returns the expressions the control uses.</summary>
        void GetExpressions(out List<IExpression> expressions);

        /// <summary>Compiles the control's expressions.</summary>
        void Compile(ICompiledData compiledData);

        /// <summary>Returns the control's localizable strings by index.</summary>
        void GetLocalizedContent(out Dictionary<int, string> content);

        /// <summary>Sets the control's localized strings by index.</summary>
        void SetLocalizedContent(Dictionary<int, string> content);

        /// <summary>Returns the indexes of the strings that may be substituted.</summary>
        void GetStringsForSubstitution(out List<int> content);

        /// <summary>The configuration pages of the control.</summary>
        ICustomConfigurationData[] CustomConfigurations { get; }

        /// <summary>True when the control's configuration has errors.</summary>
        bool HasErrors { get; }

        /// <summary>True when the control has localizable strings.</summary>
        bool HasLocalizableContent { get; }
    }

    /// <summary>Run-time notifications from the host to the control.</summary>
    public interface IRuntimeEvents
    {
        /// <summary>The owning window starts.</summary>
        void OnStartup();

        /// <summary>The owning window is shown.</summary>
        void OnShow();

        /// <summary>The owning window is hidden.</summary>
        void OnHide();

        /// <summary>The owning window shuts down.</summary>
        void OnShutDown();

        /// <summary>The owning object changed.</summary>
        void OnOwningObjectChange(string newOwningObject);
    }

    /// <summary>Called by the subscription service when a subscribed expression's value changes.</summary>
    public interface IExpressionDataChangeCallback
    {
        /// <summary>The value of the expression subscribed with <paramref name="userData"/> changed.</summary>
        void OnExpressionDataChange(int userData);
    }

    /// <summary>A control whose property changes can be undone and redone by the host.</summary>
    public interface IUndoRedo
    {
        /// <summary>Applies a stored value of a property.</summary>
        void ProcessUndoRedo(object property, object value);

        /// <summary>Releases a stored value the host no longer keeps.</summary>
        void Dispose(object property, object value);
    }

    /// <summary>The control's place in the host.</summary>
    public interface IGraphicSite
    {
        /// <summary>True in the editor, false at run time.</summary>
        bool DesignMode { get; }

        /// <summary>Returns the host service of the given type, or null.</summary>
        object GetService(Type serviceType);
    }

    /// <summary>The host's undo/redo list.</summary>
    public interface IUndoRedoService
    {
        /// <summary>Records the value a property had before a change.</summary>
        void AddUndoRedo(string property, object value, string description, IUndoRedo target);
    }

    /// <summary>The host's expression subscriptions.</summary>
    public interface IExpressionSubscription
    {
        /// <summary>Subscribes an expression; value changes are reported to the callback with userData.</summary>
        void Subscribe(IExpression expression, IExpressionDataChangeCallback callback, int userData, out int handle);

        /// <summary>Starts reporting changes of a subscription.</summary>
        void Activate(int handle);

        /// <summary>Stops reporting changes of a subscription until it is activated again.</summary>
        void Suspend(int handle);

        /// <summary>Removes a subscription.</summary>
        void Unsubscribe(int handle);
    }

    /// <summary>Creates expressions.</summary>
    public interface IExpressionCreator
    {
        /// <summary>Returns a new, empty expression.</summary>
        IExpression CreateExpression();
    }

    /// <summary>An expression of the host and its current value.</summary>
    public interface IExpression
    {
        /// <summary>The expression text.</summary>
        string ExpressionString { get; set; }

        /// <summary>Compiles the expression text.</summary>
        void Compile(ICompiledData compiledData);

        /// <summary>True when the expression did not compile.</summary>
        bool HasError { get; }

        /// <summary>The quality of the current value.</summary>
        IDataQuality Quality { get; }

        /// <summary>The current value, or null before the first one.</summary>
        IData Value { get; }
    }

    /// <summary>The quality of an expression value.</summary>
    public interface IDataQuality
    {
        /// <summary>The quality state.</summary>
        DataQuality GraphicLibraryQuality { get; }
    }

    /// <summary>Quality states of an expression value.</summary>
    public enum DataQuality
    {
        /// <summary>No value yet.</summary>
        Initializing,
        /// <summary>Good value.</summary>
        Good,
        /// <summary>The value cannot be read.</summary>
        Bad,
        /// <summary>The value may be stale or out of range.</summary>
        Uncertain
    }

    /// <summary>A value of an expression.</summary>
    public interface IData
    {
        /// <summary>The type of a single value.</summary>
        aaDataType DataType { get; }

        /// <summary>The value as a double.</summary>
        double Double { get; }

        /// <summary>The value as a float.</summary>
        float Float { get; }

        /// <summary>The value as an integer.</summary>
        int Integer { get; }

        /// <summary>The value as a string.</summary>
        string String { get; }

        /// <summary>The elements of an array value.</summary>
        Array Array { get; }

        /// <summary>True when the value is an array.</summary>
        bool IsArray { get; }
    }

    /// <summary>Types of a single expression value.</summary>
    public enum aaDataType
    {
        /// <summary>Integer.</summary>
        aaDataTypeInteger,
        /// <summary>Float.</summary>
        aaDataTypeFloat,
        /// <summary>Double.</summary>
        aaDataTypeDouble,
        /// <summary>String.</summary>
        aaDataTypeString
    }

    /// <summary>The container that holds the control.</summary>
    public interface IContainerHost
    {
        /// <summary>Returns the fully qualified name of the container.</summary>
        void GetFullyQualifiedName(out string name);
    }

    /// <summary>Lets the control ask the host to reset its script timers.</summary>
    public interface IResetScriptCallback
    {
        /// <summary>Resets the host's script timers.</summary>
        void ResetScriptTimers();
    }

    /// <summary>The host's error status service (asked for, not called).</summary>
    public interface IUpdateErrorStatus
    {
    }

    /// <summary>The host's compiled data, passed through to expressions.</summary>
    public interface ICompiledData
    {
    }

    /// <summary>Reads the control's part of the host's binary stream.</summary>
    public interface IBinaryReader
    {
        /// <summary>Reads a Boolean.</summary>
        bool ReadBoolean();

        /// <summary>Reads a 32-bit integer.</summary>
        int ReadInt32();

        /// <summary>Reads an unsigned 32-bit integer.</summary>
        uint ReadUInt32();

        /// <summary>Reads a string.</summary>
        string ReadString();

        /// <summary>Reads count bytes.</summary>
        byte[] ReadBytes(int count);
    }

    /// <summary>A binary reader whose stream position can be read and set.</summary>
    public interface IBinaryReader2 : IBinaryReader
    {
        /// <summary>Returns the stream position.</summary>
        long GetCurrentStreamPosition();

        /// <summary>Moves the stream to a position.</summary>
        void SeekStream(long position);
    }

    /// <summary>Writes the control's part of the host's binary stream.</summary>
    public interface IBinaryWriter
    {
        /// <summary>Writes a Boolean.</summary>
        void Write(bool value);

        /// <summary>Writes a 32-bit integer.</summary>
        void Write(int value);

        /// <summary>Writes an unsigned 32-bit integer.</summary>
        void Write(uint value);

        /// <summary>Writes a string.</summary>
        void Write(string value);

        /// <summary>Writes bytes.</summary>
        void Write(byte[] value);
    }

    /// <summary>A configuration page of a control.</summary>
    public interface ICustomConfigurationData
    {
        /// <summary>The page's control.</summary>
        ICustomConfigurationControl Control { get; }

        /// <summary>The page's description.</summary>
        string Description { get; }

        /// <summary>The page's name.</summary>
        string DisplayName { get; }

        /// <summary>True when the page has errors.</summary>
        bool HasErrors { get; }

        /// <summary>Large icon.</summary>
        Image LargeIcon { get; }

        /// <summary>Large icon shown when the page has errors.</summary>
        Image LargeIcon_Error { get; }

        /// <summary>Small icon.</summary>
        Image SmallIcon { get; }

        /// <summary>Small icon shown when the page has errors.</summary>
        Image SmallIcon_Error { get; }
    }

    /// <summary>The control of a configuration page.</summary>
    public interface ICustomConfigurationControl
    {
        /// <summary>Prepares the page in the host's configuration dialog.</summary>
        void Initialize(ICustomConfigurationSite editorSite);

        /// <summary>Discards the edits.</summary>
        void Cancel();

        /// <summary>Clears the error flags.</summary>
        void Clear();

        /// <summary>Applies the edits.</summary>
        void Commit();

        /// <summary>Validates the edits.</summary>
        void Validate();

        /// <summary>Applies the host's theme colours.</summary>
        void UpdateThemeColors();

        /// <summary>True when the edits have errors.</summary>
        bool HasErrors { get; }
    }

    /// <summary>The host's configuration dialog, passed to a page (no members called).</summary>
    public interface ICustomConfigurationSite
    {
    }

    /// <summary>A toolbox entry of a control.</summary>
    public interface IaaToolBoxItem
    {
        /// <summary>The entry's name.</summary>
        string DisplayName { get; }

        /// <summary>The image when disabled.</summary>
        Image DisabledImage { get; }

        /// <summary>The image when enabled.</summary>
        Image EnabledImage { get; }
    }

    /// <summary>Marks a control property the host serializes, under the given name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NeedSerializeAttribute : Attribute
    {
        /// <summary>Marks the property with the host's name for it.</summary>
        public NeedSerializeAttribute(string name)
        {
            Name = name;
        }

        /// <summary>The host's name of the property.</summary>
        public string Name { get; }
    }

    /// <summary>The kind of application a control or dialog belongs to.</summary>
    public enum ApplicationType
    {
        /// <summary>The HMI's own windows (the default).</summary>
        InTouch,

        /// <summary>The trend control.</summary>
        aaTrendControl
    }

    /// <summary>Tells which application a graphic site belongs to.</summary>
    public static class InTouchApplicationType
    {
        /// <summary>The HMI (the default) when the site sits in one of its windows (it offers a container host), else the trend control.</summary>
        public static ApplicationType GetApplicationType(IGraphicSite site)
        {
            if (site != null && site.GetService(typeof(IContainerHost)) != null)
            {
                return default(ApplicationType);
            }
            return ApplicationType.aaTrendControl;
        }
    }
}
