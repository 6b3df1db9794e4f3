namespace ElleLix.HistClient.UI
{
   /// <summary>
   /// A server name and tag name pair.
   /// </summary>
   internal class aaServerTagPair
   {
      public string m_serverName;
      public string m_tagName;

      /// <summary>
      /// Stores both names as given, without rejecting null or empty values.
      /// </summary>
      public aaServerTagPair(string s, string t)
      {
         m_serverName = s;
         m_tagName = t;
      }
   }
}
