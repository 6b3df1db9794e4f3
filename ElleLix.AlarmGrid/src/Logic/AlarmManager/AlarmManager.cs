using System;
using System.Linq;


using ElleLix.AlarmGrid.Entity.Alarm;

namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    // All the common classes/functions shared by both In memory and DB alarm managers as well as ActiveXAlarmManager
    public class AlarmManager : IAlarmManager
    {
        //Checks whether a given EAC alarm object is an Unack alarm or Unack_Rtn alarm or Shelf Unack Alarm
        public bool IsUnackAlarm(Alarm alarm)
        {
            // The comparison ignores case; shelved acknowledged states do not count as
            // unacknowledged.
            string alarmState = alarm.State.ToLower();

            if (alarmState.Equals("unack_alm") ||
                alarmState.Equals("unack") ||
                alarmState.Equals("unack_rtn") ||
                alarmState.Equals("shelve_unack_rtn") ||
                alarmState.Equals("shelve_unack"))
            {
                return true;
            }

            return false;
        }
        //Gives the provider Name from node and provider
        public string GetProviderName(Alarm alarm)
        {
            string providerName = "";
            //initialize the starting of the node name
            if (!string.IsNullOrEmpty(alarm.Node))
            {
                // A node matching this host, ignoring case, gets no prefix, so local providers
                // come out as \provider.
                if (alarm.Node.ToLower() != System.Net.Dns.GetHostName().ToLower())
                {
                    // A node that already starts with \\ is used as it is, to avoid doubling the
                    // prefix.
                    if (alarm.Node.IndexOf(@"\\") == 0)
                    {
                        providerName = alarm.Node;
                    }
                    else
                    {
                        providerName = @"\\" + alarm.Node;
                    }
                }
            }
            //initialize the start of the provider name
            if (alarm.Provider.IndexOf(@"\") == 0)
            {
                providerName += alarm.Provider;
            }
            else
            {
                providerName = providerName + @"\" + alarm.Provider;
            }
            return providerName;
        }
    }
}
