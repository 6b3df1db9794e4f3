/*
 * Translates alarm texts (tag, group and alarm comments, state, class and type) into the current
 * language through AlmCmtLocalization. When localization is unavailable, it falls back to
 * stripping a leading "<xx>" prefix. Availability rests on isInInTouchPath, set in the
 * constructor, or on an assigned client consumer; state, class, type and group lookups consult
 * only isInInTouchPath. GetCurrentLanguageID caches DefaultPrefix in strPrefix1, which the state,
 * class and type lookups reuse and fill themselves when still blank. FindSystemMessage maps known
 * English system messages to IDs. GetAlarmDefaultStringTranslation asks for a default-comment
 * translation regardless of either flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElleLix.AlarmGrid.Common.HotBackUp;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.Common.Localization
{
    public class LocalizationHelper
    {
        /// <summary>
        /// When non-null, routes tag and alarm comment lookups through AlmCmtLocalization even if
        /// isInInTouchPath is false.
        /// </summary>
        private IAlarmClientConsumer clientConsumer;

        public IAlarmClientConsumer ClientConsumer
        {
            get
            {
                return this.clientConsumer;
            }
            // The consumer is handed to AlmCmtLocalization before CurrentLanguageID is read, so
            // that read runs with the new consumer in place; the value read is dropped.
            set
            {
                this.clientConsumer = value;
                AlmCmtLocalization.AlarmClientConsumer = this.clientConsumer;
                uint temp = AlmCmtLocalization.CurrentLanguageID;
            }
        }

        /// <summary>
        /// Alarm Viewer can run in InTouch path or Standalone client
        /// </summary>
        private bool isInInTouchPath = true;

        /// <summary>
        /// Cached default prefix. It stays empty until GetCurrentLanguageID or a state, class or
        /// type lookup fills it, and is never cleared afterwards.
        /// </summary>
        private string strPrefix1 = string.Empty;

        // A list of known galaxy system messages
        private readonly Dictionary<string, string> systemMessagesEnUs = new Dictionary<string, string>
        {
            {"Device write failed -", "DEVICE_WRITE_FAILED"},
            {"Device write failed - Array index is out of range -", "DEVICE_WRITE_FAILED_INDEX_OUT_OF_RANGE"},
            {"Device write failed - Attribute not writable -", "DEVICE_WRITE_FAILED_NOT_WRITEABLE"},
            {"Device write failed - Data value out of range -", "DEVICE_WRITE_FAILED_DATA_OUT_OF_RANGE"},
            {"Device write failed - Incorrect data type -", "DEVICE_WRITE_FAILED_INCORRECT_DATA_TYPE"},
            {"Device write failed - Invalid Attribute -", "DEVICE_WRITE_FAILED_INVALID_ATTRIBUTE"},
            {"Device write success -", "DEVICE_WRITE_SUCCESS"},
            {"started", "STARTED"},
            {"started successfully.", "STARTED_SUCCESS"},
            {"Stopped", "STOPPED"},
            {"stopped successfully.", "STOPPED_SUCCESS"},
            {"Write access denied -", "WRITE_DENIED"},
            {"Write access denied - Alarm ACK has already been done -", "WRITE_DENIED_ALARM_ACKED_ALREADY"},
            {"Write access denied - Array index is out of range -", "WRITE_DENIED_INDEX_OUT_OF_RANGE"},
            {"Write access denied - Attribute not writable -", "WRITE_DENIED_NOT_WRITEABLE"},
            {"Write access denied - Data value out of range -", "WRITE_DENIED_DATA_OUT_OF_RANGE"},
            {"Write access denied - Incorrect data type -", "WRITE_DENIED_INCORRECT_DATA_TYPE"},
            {"Write access denied - User does not have Alarm ACK privileges -", "WRITE_DENIED_NO_ALARM_ACK_PRIVILEGE"},
            {"Write access denied - User does not have permission to modify this type of attribute -", "WRITE_DENIED_NO_MODIFY_PERMISSION_FOR_USER"},
            {"Write access denied - User does not have permission to write to this type of attribute ", "WRITE_DENIED_NO_WRITE_PERMISSION_FOR_USER"},
            {"Write access denied - Users cannot modify configuration attributes while object is onscan -", "WRITE_DENIED_CONFIG_ATTRIBUTE_OBJ_ON_SCAN"},
            {"Write access denied - Verifier does not have permission to verify write for this type of attribute", "WRITE_DENIED_NO_VERIFY_PERMISSION_FOR_USER"},
            {"Write failed - Invalid Attribute -", "WRITE_FAILED_INVALID_ATTRIBUTE"},
            {"Write success -", "WRITE_SUCCESS"},
            {"Lost alarm communication to", "LOST_ALARM_COMMUNICATION"},
            {"false", "BOOLEAN_DEFAULT_OFFMSG"},
            {"true", "BOOLEAN_DEFAULT_ONMSG"},
            {"Going out of alarm because AutomationObject is disabled.", "OUTOFALARM_OBJECT_DISABLED"},
            {"Going out of alarm because AutomationObject is set off scan.", "OUTOFALARM_OBJECT_OFFSCAN"},
            {"Alarm re-triggered. Quality changed from Good To Bad.", "ALARM_RETRIGGERED_QC_GOODTOBAD"},
            {"Alarm re-triggered. Quality changed from Bad To Good.", "ALARM_RETRIGGERED_QC_BADTOGOOD"},
        };

        /// <summary>
        /// isInInTouchPath ends true only if InTouchAppPath is non-empty and neither it nor
        /// CurrentLanguageID throws. Any exception sets it false and is logged as a trace rather
        /// than propagated.
        /// </summary>
        public LocalizationHelper()
        {
            try
            {
                if (ClientConsumer != null)
                {
                    AlmCmtLocalization.AlarmClientConsumer = ClientConsumer;
                }
                else
                {
                    //To test if alarmviewer can use inTouchPath
                    isInInTouchPath = !string.IsNullOrEmpty(AlmCmtLocalization.InTouchAppPath);
                }

                uint temp = AlmCmtLocalization.CurrentLanguageID;
            }
            catch (System.Exception e)
            {
                isInInTouchPath = false;
                MessageUtil.LogTraceMessage("Get InTouchAppPath error: " + e.ToString());
            }
        }

        public bool IsInInTouchPath()
        {
            return this.isInInTouchPath;
        }

        public bool IsLocalizationChange
        {
            set;
            get;
        }

        /// <summary>
        /// Returns 0 when neither localization source is available. Otherwise it also refreshes the
        /// strPrefix1 cache as a side effect.
        /// </summary>
        public uint GetCurrentLanguageID()
        {
            if (isInInTouchPath || (clientConsumer != null))
            {
                uint langId = AlmCmtLocalization.CurrentLanguageID;
                strPrefix1 = AlmCmtLocalization.DefaultPrefix;
                return langId;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Without localization, the comment is only unprefixed, so "&lt;AB&gt;Pump" becomes
        /// "Pump". defaultComment must be non-null on that path, because IndexOf is called on it.
        /// </summary>
        public string GetLocalizedTagComment(string tagName, string defaultComment)
        {
            string localizedTagComment = defaultComment;
            if (isInInTouchPath || clientConsumer != null)
            {
                localizedTagComment = AlmCmtLocalization
                    .GetLocalizedAlmComment(tagName, CommentType.Tag, defaultComment);
            }
            else
            {
                localizedTagComment = GetUnprefixedString(localizedTagComment);
            }

            return localizedTagComment;
        }

        /// <summary>
        /// Starts from groupName, not defaultComment. A client consumer alone does not enable
        /// translation here; outside the InTouch path the prefix is stripped from groupName.
        /// </summary>
        public string GetLocalizedGroupComment(string groupName, string defaultComment)
        {
            var localizedGroupComment = groupName;
            // Group localization is not supported in galaxy alarms - never go down this path unless
            // actual Localized group was empty which used to be the case in older R&D builds before July 2012
            if (isInInTouchPath)
            {
                // Translation is attempted only when defaultComment carries a four-character
                // "<xx>" prefix. For example, "<EN>Area1" proceeds, while "Area1" returns
                // groupName unchanged.
                if (defaultComment.IndexOf('<') != 0 || (defaultComment.IndexOf('>') != 3))
                    return groupName;
                localizedGroupComment = AlmCmtLocalization
                    .GetLocalizedAlmComment(groupName, CommentType.Group, defaultComment);
            }
            else
            {
                localizedGroupComment = GetUnprefixedString(localizedGroupComment);
            }

            return localizedGroupComment;
        }

        /// <summary>
        /// Strips an ACK label, translates or unprefixes the remainder, then puts the label back.
        /// For example, "Signed ACK - &lt;EN&gt;High temp" without localization gives "Signed ACK -
        /// High temp".
        /// </summary>
        public string GetLocalizedAlarmComment(string tagName, string provider, string group, string defaultComment)
        {
            string localizedAlarmComment = StringUtil.CheckNull(defaultComment);

            // Do not attempt to localize this
            // message since this is a CommLost message
            // being returned by the Galaxy provider that will
            // have extra details appended to it
            if (localizedAlarmComment.StartsWith("Lost alarm communication to ",
                System.StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(provider, "galaxy",
                System.StringComparison.InvariantCultureIgnoreCase))
            {
                return localizedAlarmComment;
            }

            // Add support for Cross Localization 
            string ackPlaceHolder = string.Empty;

            // Case-sensitive prefix checks with "Std ACK - " tried first; at most one label is
            // removed.
            if (localizedAlarmComment.StartsWith("Std ACK - "))
            {
                ackPlaceHolder = "Std ACK - ";
                localizedAlarmComment = localizedAlarmComment.Substring("Std ACK - ".Length);
            }
            else if (localizedAlarmComment.StartsWith("Signed ACK - "))
            {
                ackPlaceHolder = "Signed ACK - ";
                localizedAlarmComment = localizedAlarmComment.Substring("Signed ACK - ".Length);
            }
            if (isInInTouchPath || clientConsumer != null)
            {
                localizedAlarmComment = AlmCmtLocalization
                    .GetLocalizedAlmComment(tagName, provider, group, localizedAlarmComment);
            }
            else
            {
                localizedAlarmComment = GetUnprefixedString(localizedAlarmComment);
            }

            // ackPlaceHolder is empty when no label was found, so nothing is added in that case.
            localizedAlarmComment = ackPlaceHolder + localizedAlarmComment;
            return localizedAlarmComment;
        }

        /// <summary>
        /// A null or empty defaultValue becomes empty, and an empty state returns it at once. Only
        /// the InTouch path translates; otherwise defaultValue is returned.
        /// </summary>
        public string GetLocalizedState(string strState, string defaultValue)
        {
            if (string.IsNullOrEmpty(defaultValue))
            {
                defaultValue = string.Empty;
            }
            if (string.IsNullOrEmpty(strState))
            {
                return defaultValue;
            }

            string strTemp = defaultValue;
            if (isInInTouchPath)
            {
                // The prefix is fetched lazily if GetCurrentLanguageID has not yet filled the
                // cache; it then stays cached for later lookups.
                if (string.IsNullOrEmpty(strPrefix1.Trim()))
                {
                    strPrefix1 = AlmCmtLocalization.DefaultPrefix;
                }
                // The state is trimmed and uppercased before the ID lookup, so " unack " is looked
                // up as "UNACK".
                strTemp = AlmCmtLocalization
                    .GetLocalizedAlmComment(strPrefix1, AlarmUniqueID.Find(AlarmColumn.State, strState.Trim().ToUpper()), defaultValue);

                // A null or blank translation falls back to defaultValue, so callers never get an
                // empty result when a default was given.
                if (strTemp == null || strTemp.Trim().Equals(string.Empty))
                {
                    strTemp = defaultValue;
                }
            }

            return strTemp;
        }

        /// <summary>
        /// strClass must be non-null, since it is trimmed; outside the InTouch path it is returned
        /// unchanged.
        /// </summary>
        public string GetLocalizedClass(string strClass)
        {
            string strTemp = strClass;
            if (isInInTouchPath)
            {
                if (string.IsNullOrEmpty(strPrefix1.Trim()))
                {
                    strPrefix1 = AlmCmtLocalization.DefaultPrefix;
                }
                // The class is trimmed and uppercased for the ID lookup, and the untranslated
                // strClass is passed as the default.
                strTemp = AlmCmtLocalization
                    .GetLocalizedAlmComment(strPrefix1, AlarmUniqueID.Find(AlarmColumn.Class, strClass.Trim().ToUpper()), strClass);

                if (strTemp == null || strTemp.Trim().Equals(string.Empty))
                {
                    strTemp = strClass;
                }
            }

            return strTemp;
        }

        /// <summary>
        /// "SYST" in any case is looked up under the key "SYSTEM". Outside the InTouch path the
        /// result is strTempValue, so "syst" comes back as "System". On the InTouch path a blank
        /// translation falls back to the original strType instead.
        /// </summary>
        public string GetLocalizedType(string strType)
        {
            string strTempValue;
            if (strType.ToUpper() == "SYST")
            {
                strTempValue = "System";
            }
            else strTempValue = strType;

            string strTemp = strTempValue;
            if (isInInTouchPath)
            {
                if (string.IsNullOrEmpty(strPrefix1.Trim()))
                {
                    strPrefix1 = AlmCmtLocalization.DefaultPrefix;
                }
                strTemp = AlmCmtLocalization
                    .GetLocalizedAlmComment(strPrefix1, AlarmUniqueID.Find(AlarmColumn.Type, strTempValue.Trim().ToUpper()), strType);

                if (strTemp == null || strTemp.Trim().Equals(string.Empty))
                {
                    strTemp = strType;
                }
            }

            return strTemp;
        }

        /// <summary>
        /// Removes exactly four characters, and only when '&lt;' is at index 0 and the first '&gt;'
        /// is at index 3. So "&lt;AB&gt;x" gives "x", while "&lt;A&gt;x" and "&lt;ABC&gt;x" are
        /// returned unchanged. comment must be non-null.
        /// </summary>
        public string GetUnprefixedString(string comment)
        {
            if (comment.IndexOf('<') != 0 || (comment.IndexOf('>') != 3))
                return comment;
            return comment.Substring(4);
        }

        // Return null if parameter message wasn't found
        public System.Tuple<string, string> FindSystemMessage(string comment)
        {
            // Starts empty, so an empty or null comment skips the search and yields null.
            var systemMessageId = string.Empty;
            if (!string.IsNullOrEmpty(comment))
            {
                // Longest messages first, so the most specific one is matched
                var messages = new List<string>(this.systemMessagesEnUs.Keys);
                // For example, "Device write failed - Attribute not writable - X.Y" starts with
                // both "Device write failed -" and the longer key. Descending length makes the
                // longer key, and its more specific ID, win.
                messages.Sort((x, y) => y.Length.CompareTo(x.Length));
                // A key matches at either end of the comment, case-sensitively. For example,
                // "Area1 started" ends with "started" and maps to STARTED. Find returns null when
                // no key matches.
                systemMessageId = messages.Find(
                    x =>
                        comment.StartsWith(x, System.StringComparison.InvariantCulture) ||
                        comment.EndsWith(x, System.StringComparison.InvariantCulture));
            }

            // The tuple holds the matched English key and its message ID.
            return !string.IsNullOrEmpty(systemMessageId)
                ? System.Tuple.Create(systemMessageId, this.systemMessagesEnUs[systemMessageId])
                : null;
        }

        /// <summary>
        /// Shares the Galaxy CommLost guard with GetLocalizedAlarmComment but does no ACK-label
        /// handling. It queries AlmCmtLocalization whatever isInInTouchPath or the client consumer
        /// hold.
        /// </summary>
        public string GetAlarmDefaultStringTranslation(string defaultAlarmText, string provider,
            string group, string defaultComment)
        {
            string localizedAlarmComment = StringUtil.CheckNull(defaultComment);

            // Do not attempt to localize this
            // message since this is a CommLost message
            // being returned by the Galaxy provider that will
            // have extra details appended to it
            if (localizedAlarmComment.StartsWith("Lost alarm communication to ",
                System.StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(provider, "galaxy",
                System.StringComparison.InvariantCultureIgnoreCase))
            {
                return localizedAlarmComment;
            }
            
            string tempLocalizedAlarmComment;
            AlmCmtLocalization.GetGalaxyAlmDefaultCommentTranslation(defaultAlarmText,provider, group,
                out tempLocalizedAlarmComment);
            
            // An empty or null translation keeps the checked defaultComment as the result.
            if(!string.IsNullOrEmpty(tempLocalizedAlarmComment))
                localizedAlarmComment = tempLocalizedAlarmComment;
            return localizedAlarmComment;
        }
    }
}
