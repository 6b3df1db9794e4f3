/*
 * AlarmColumn and CommentType number their members from 1, so a default 0 matches no member.
 */
using System;
using System.Security;


namespace ElleLix.AlarmGrid.Common.Localization
{
    public enum AlarmColumn
    {

        State = 1,
        Type = 2,
        Class = 3
    }

    public enum CommentType
    {
        Tag = 1,
        Alarm =2,
        Group = 3
      
    }
}
