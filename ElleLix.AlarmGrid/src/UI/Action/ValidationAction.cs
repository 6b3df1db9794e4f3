/*
 * Checks whether an alarm priority lies in the accepted range.
 */
using System;

namespace ElleLix.AlarmGrid.UI.Action
{
    public class ValidationAction
    {
        public static bool ValidatePriority(int priority)
        {
            // Bounds are inclusive: 1 and 999 pass, 0 and 1000 fail.
            if (priority < 1 || priority > 999)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
