// Stand-in for the graphics host's expression services (IExpressionCreator, IExpressionSubscription):
// an expression is a reference name; the host sets the value of a name with SetValue, and every
// active subscription of an expression with that name is told through IExpressionDataChangeCallback.
// The stand-in serves one application: a name qualified by an application or provider (App:Name)
// also reads the value the host set for Name.
using System;
using System.Collections.Generic;
using System.Globalization;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.Visualization.Hosting
{
    /// <summary>Creates expressions, keeps their values and subscriptions.</summary>
    public class ExpressionService : IExpressionCreator, IExpressionSubscription
    {
        private readonly Dictionary<string, HostExpression.Reading> m_values =
            new Dictionary<string, HostExpression.Reading>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, Subscription> m_subscriptions = new Dictionary<int, Subscription>();
        private int m_nextHandle = 1;

        /// <summary>Returns a new, empty expression.</summary>
        public IExpression CreateExpression()
        {
            return new HostExpression();
        }

        /// <summary>Subscribes an expression; changes are reported to the callback with userData once activated.</summary>
        public void Subscribe(IExpression expression, IExpressionDataChangeCallback callback, int userData, out int handle)
        {
            handle = m_nextHandle++;
            m_subscriptions[handle] = new Subscription((HostExpression)expression, callback, userData);
        }

        /// <summary>Starts reporting changes; a value the name already has is reported at once.</summary>
        public void Activate(int handle)
        {
            Subscription subscription;
            if (!m_subscriptions.TryGetValue(handle, out subscription))
            {
                return;
            }
            subscription.Active = true;
            HostExpression.Reading reading;
            string name = subscription.Expression.ExpressionString;
            if (name != null && (m_values.TryGetValue(name, out reading)
                || m_values.TryGetValue(name.Substring(name.IndexOf(':') + 1), out reading)))
            {
                subscription.Expression.Current = reading;
                subscription.Callback.OnExpressionDataChange(subscription.UserData);
            }
        }

        /// <summary>Stops reporting changes until the subscription is activated again.</summary>
        public void Suspend(int handle)
        {
            Subscription subscription;
            if (m_subscriptions.TryGetValue(handle, out subscription))
            {
                subscription.Active = false;
            }
        }

        /// <summary>Removes a subscription.</summary>
        public void Unsubscribe(int handle)
        {
            m_subscriptions.Remove(handle);
        }

        /// <summary>Sets the value of a reference name with its quality and reports it to the active subscriptions.</summary>
        public void SetValue(string name, object value, DataQuality quality = DataQuality.Good)
        {
            HostExpression.Reading reading = new HostExpression.Reading(value, quality);
            m_values[name] = reading;
            foreach (Subscription subscription in new List<Subscription>(m_subscriptions.Values))
            {
                string subscribed = subscription.Expression.ExpressionString ?? "";
                if (subscription.Active && (string.Equals(subscribed, name, StringComparison.OrdinalIgnoreCase)
                    || subscribed.EndsWith(":" + name, StringComparison.OrdinalIgnoreCase)))
                {
                    subscription.Expression.Current = reading;
                    subscription.Callback.OnExpressionDataChange(subscription.UserData);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(HostExpression expression, IExpressionDataChangeCallback callback, int userData)
            {
                Expression = expression;
                Callback = callback;
                UserData = userData;
            }

            public HostExpression Expression { get; }

            public IExpressionDataChangeCallback Callback { get; }

            public int UserData { get; }

            public bool Active { get; set; }
        }
    }

    /// <summary>An expression: a reference name and the last value reported for it.</summary>
    internal sealed class HostExpression : IExpression, IDisposable
    {
        private bool m_hasError;

        /// <summary>The reference name.</summary>
        public string ExpressionString { get; set; }

        /// <summary>Compiles the name: an empty name is an error.</summary>
        public void Compile(ICompiledData compiledData)
        {
            m_hasError = string.IsNullOrWhiteSpace(ExpressionString);
        }

        /// <summary>True when the last compile failed.</summary>
        public bool HasError
        {
            get { return m_hasError; }
        }

        /// <summary>The quality of the current value.</summary>
        public IDataQuality Quality
        {
            get { return Current ?? Reading.Initializing; }
        }

        /// <summary>The current value, or null before the first one.</summary>
        public IData Value
        {
            get { return Current; }
        }

        internal Reading Current { get; set; }

        /// <summary>Drops the current value.</summary>
        public void Dispose()
        {
            Current = null;
        }

        /// <summary>A value with its quality.</summary>
        internal sealed class Reading : IData, IDataQuality
        {
            public static readonly Reading Initializing = new Reading(null, DataQuality.Initializing);

            private readonly object m_value;
            private readonly DataQuality m_quality;

            public Reading(object value, DataQuality quality)
            {
                m_value = value;
                m_quality = quality;
            }

            public DataQuality GraphicLibraryQuality
            {
                get { return m_quality; }
            }

            public aaDataType DataType
            {
                get
                {
                    Type type = IsArray ? m_value.GetType().GetElementType() : m_value?.GetType();
                    if (type == typeof(double))
                    {
                        return aaDataType.aaDataTypeDouble;
                    }
                    if (type == typeof(float))
                    {
                        return aaDataType.aaDataTypeFloat;
                    }
                    if (type == typeof(int))
                    {
                        return aaDataType.aaDataTypeInteger;
                    }
                    return aaDataType.aaDataTypeString;
                }
            }

            public double Double
            {
                get { return Convert.ToDouble(m_value, CultureInfo.InvariantCulture); }
            }

            public float Float
            {
                get { return Convert.ToSingle(m_value, CultureInfo.InvariantCulture); }
            }

            public int Integer
            {
                get { return Convert.ToInt32(m_value, CultureInfo.InvariantCulture); }
            }

            public string String
            {
                get { return Convert.ToString(m_value, CultureInfo.CurrentCulture); }
            }

            public Array Array
            {
                get { return m_value as Array; }
            }

            public bool IsArray
            {
                get { return m_value is Array; }
            }
        }
    }
}
