/*
 * Holds one expression together with its subscription handle and its bookkeeping: whether it is
 * subscribed or activated, its tag type, name, provider, node and last value as text. All members
 * are plain accessors without validation; Dispose, which releases the wrapped expression, is the
 * only behavior.
 */
using System;
using System.Windows.Forms;
using System.Resources;

using ElleLix.Visualization.GraphicLibraryPublic;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class ExpressionData : IDisposable
   {
      private IExpression m_expression = null;
      /// <summary>
      /// A field rather than a property; the constructor sets it and any code in the assembly can
      /// change it.
      /// </summary>
      internal int SubscriptionHandle;
      private bool m_IsSubscribed = false;
      private bool m_IsActivated = false;
      private TagType m_TagType;

      private string m_ExpressionName = null;
      private string m_providerName = null;
      private string m_Node = null;

      private string m_Value = null;

      public IExpression Expression
      {
         get
         {
            return m_expression;
         }
         set
         {
            m_expression = value;
         }
      }

      public bool IsSubscribed
      {
         get
         {
            return m_IsSubscribed;
         }
         set
         {
            m_IsSubscribed = value;
         }
      }

      public bool IsActivated
      {
         get { return m_IsActivated; }
         set { m_IsActivated = value; }
      }

      public TagType TagType
      {
         get
         {
            return m_TagType;
         }
         set
         {
            m_TagType = value;
         }
      }

      public string ExpressionName
      {
         get
         {
            return m_ExpressionName;
         }
         set
         {
            m_ExpressionName = value;
         }
      }

      public string ProviderName
      {
         get
         {
            return m_providerName;
         }
         set
         {
            m_providerName = value;
         }
      }

      public string Node
      {
         get
         {
            return m_Node;
         }
         set
         {
            m_Node = value;
         }
      }

      public string Value
      {
         get
         {
            return m_Value;
         }
         set
         {
            m_Value = value;
         }
      }

      /// <summary>
      /// A new instance starts unsubscribed and not activated; both flags change only through their
      /// setters.
      /// </summary>
      public ExpressionData(IExpression expression, int subscriptionhandle)
      {
         m_expression = expression;
         SubscriptionHandle = subscriptionhandle;

         m_IsSubscribed = false;
      }

      /// <summary>
      /// Disposes the expression through an IDisposable cast and then clears the reference. A
      /// second Dispose call therefore does nothing, and Expression returns null afterwards.
      /// </summary>
      public void Dispose()
      {
         if (m_expression != null)
         {
            ((IDisposable)m_expression).Dispose();
            m_expression = null;
         }
      }
   }
}
