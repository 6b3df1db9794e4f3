namespace ElleLix.HistClient.UI
{
   /// <summary>
   /// Checks at compile time that the COM event interface matches the control's events.
   /// </summary>
   internal class TrendControlEventsCompilerCheck : ITrendControlEvents, ITrendControlEventsCompilerCheck
   {
      /// <summary>
      /// Bodies stay empty because this class only has to compile; both interfaces must accept
      /// these exact signatures, or the build fails.
      /// </summary>
      public void CurrentTagChanged(string serverName, string tagName, int TagType)
      {
      }

      public void StateChanged()
      {
      }

      public void DatesChanged()
      {
      }

      public void TaglistChanged()
      {
      }

      public void TagDisplayChanged(string serverName, string tagName, int displayItem)
      {
      }
   }
}
