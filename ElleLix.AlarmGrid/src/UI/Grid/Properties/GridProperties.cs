/*
 * Holds the option objects that an alarm grid control exposes for its database connection, colors,
 * custom message, sort columns and order, time range and time zone, plus the Dismiss method object
 * that scripts call. Many setters do more than store a value. They validate through the owning
 * AlarmClient, report bad input with RuntimeBehaviorManager.DisplayErrorMessage while keeping the
 * old value, or pass the change on by re-sorting or raising ColorEvent. TimeRangePicker keeps its
 * start, end, duration code and millisecond span consistent by asking a temporary
 * aaTimeRangePicker to compute them, and its StartDate and EndDate getters recompute the range on
 * every read. Dismiss first tries the signed-acknowledgement path of a RuntimeAction and only
 * calls the grid manager directly when that path declines.
 */
using System;
using System.Drawing;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.HistClient.UI;
using ElleLix.HistClient.Util;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.UI.Action;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    #region Database

    /// <summary>
    /// Connection settings for the alarm database. The AlarmClient passed to the public constructor
    /// is used to report an unknown authentication mode and is handed on to clones.
    /// </summary>
    [Serializable()]
    public class Database: IDisposable, ICloneable
    {
        #region Private Memebers

        /// <summary>
        /// Once set through the property, this holds one of three canonical spellings; after
        /// Dispose nulls it, the getter falls back to the integrated mode.
        /// </summary>
        private string m_Authentication = "Windows Integrated";
        private string m_Name = "WWAlmDb";
        private string m_Password = "";
        private SecureString m_SecurePassword = null;
        private string m_ServerName = "";
        private string m_UserID = "";
        private string m_Credentials = "";

        /// <summary>
        /// Stays null when the instance is built through the private constructor. Invalid
        /// Authentication text is reported through this grid, so that path needs a non-null grid.
        /// </summary>
        private AlarmClient m_ControlGrid = null;

        #endregion

        #region Constructor and Destructor

        private Database()
        {
        }

        public Database(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }

        #endregion

        #region Public Properties

        public string Authentication
        {
            get
            {
                if (m_Authentication == null)
                    return "Windows Integrated";
                return m_Authentication;

            }
            set
            {
                // Matching ignores case on the trimmed text and stores the canonical spelling, so
                // " sql server " becomes "SQL Server". The empty check uses the untrimmed value,
                // so only an exact empty string selects the default, and text made only of
                // whitespace reaches the error branch.
                string authText = value.Trim();

                if (string.Compare(authText, "Windows Integrated", true) == 0
                    || value == "")
                {
                    m_Authentication = "Windows Integrated";
                }
                else if (string.Compare(authText, "Windows Account", true) == 0)
                {
                    m_Authentication = "Windows Account";
                }
                else if (string.Compare(authText, "SQL Server", true) == 0)
                {
                    m_Authentication = "SQL Server";
                }
                else
                {
                    // Unknown modes are reported, and m_Authentication keeps its previous value.
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.
                        GetErrorMessage("Error_InvalidDBAuthMode"));
                }
            }
        }

        public string Name
        {
            get
            {
                // Null only after Dispose or an explicit null assignment; callers always receive a
                // string.
                if (m_Name == null)
                    return "";
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Get or set the database password.
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password;
            }

            set
            {
                // Setting the plain password also rebuilds SecurePassword from it, which keeps the
                // two in step. Setting SecurePassword on its own leaves Password unchanged.
                m_Password = value;
                SecurePassword = ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt(m_Password);
            }
        }

        /// <summary>
        /// Get or set the database Secure Password.
        /// </summary>
        public SecureString SecurePassword
        {
            get
            {
                return m_SecurePassword;
            }
            set
            {
                m_SecurePassword = value;
            }
        }

        /// <summary>
        /// Get or set the database credentials.
        /// </summary>
        internal string Credentials
        {
            get
            {
                if (m_Credentials == null)
                    return "";
                return m_Credentials;
            }
            set
            {
                m_Credentials = value;
            }
        }

        public string ServerName
        {
            get
            {
                if (m_ServerName == null)
                    return "";
                return m_ServerName;
            }
            set
            {
                m_ServerName = value;
            }
        }

        public string UserID
        {
            get
            {
                if (m_UserID == null)
                    return "";
                return m_UserID;
            }
            set
            {
                m_UserID = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Nulls the string fields, so most getters fall back to their defaults ("Windows
        /// Integrated" or empty) while Password then returns null. SecurePassword and Credentials
        /// are not touched.
        /// </summary>
        public void Dispose()
        {
            m_Authentication = null;
            m_Name = null;
            m_Password = null;
            m_ServerName = null;
            m_UserID = null;
        } // End Dispose()

        /// <summary>
        /// Copies through the public setters, so Authentication is validated again and the Password
        /// setter builds a new SecurePassword for the copy. Credentials is not among the copied
        /// values and stays at its empty default in the clone.
        /// </summary>
        public object Clone()
        {
            Database databaseclone = new Database(m_ControlGrid);
            databaseclone.Authentication = this.Authentication;
            databaseclone.Name = this.Name;
            databaseclone.Password = this.Password;
            databaseclone.ServerName = this.ServerName;
            databaseclone.UserID = this.UserID;
            return databaseclone;
        } // End Clone()

        #endregion
    } // End Class Database

    #endregion

    #region EventColor

    /// <summary>
    /// Foreground and background color pair that raises ColorEvent tagged
    /// ColorProperties.EventColor on each change and persists itself as two XML attributes.
    /// </summary>
    public class EventColor : IXmlSerializable, IDisposable
    {
        #region Events

        public event ColorEventHandler ColorEvent;

        #endregion

        #region Private Members

        /// <summary>
        /// Alpha 255 makes the default fully opaque.
        /// </summary>
        private Color m_BackGround = Color.FromArgb(255, 184, 116, 104);
        private Color m_ForeGround = Color.Black;

        #endregion

        #region Public Methods

        public Color BackGround
        {
            get
            {
                return m_BackGround;
            }
            set
            {                
               // The event is raised even when the new color equals the old one; its only argument
               // is which color group changed, not the color itself.
               m_BackGround = value;
               if (ColorEvent != null)
               {
                   ColorEvent(ColorProperties.EventColor);
               }
            }
        }

        public Color ForeGround
        {
            get
            {
                return m_ForeGround;
            }
            set
            {                
                m_ForeGround = value;
                if (ColorEvent != null)
                {
                    ColorEvent(ColorProperties.EventColor);
                }
            }
        }
        /// <summary>
        /// Returning null is the usual IXmlSerializable choice when no schema is supplied.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads both colors from attributes of the current element and assigns the fields
        /// directly, so loading raises no ColorEvent. The attribute names must match the ones
        /// WriteXml writes.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            m_ForeGround = StringUtil.ConvertRGBToColor(reader["ForeGround"]);
            m_BackGround = StringUtil.ConvertRGBToColor(reader["BackGround"]);
        }

        /// <summary>
        /// Writes attributes only, in the RGB text form that ConvertRGBToColor turns back into
        /// colors in ReadXml.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("ForeGround", StringUtil.ConvertColorToRGB(m_ForeGround));
            writer.WriteAttributeString("BackGround", StringUtil.ConvertColorToRGB(m_BackGround));        
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Holds no resources, and ColorEvent subscribers are not removed here.
        /// </summary>
        public void Dispose()
        {
           
        }

        #endregion
    }

    #endregion

    #region HeadingColor

    /// <summary>
    /// Same shape as EventColor, but with a different default background and events tagged
    /// ColorProperties.HeadingColor so listeners can tell the two groups apart.
    /// </summary>
    public class HeadingColor : IXmlSerializable, IDisposable
    {
        #region Events

       public event ColorEventHandler ColorEvent;

        #endregion

        #region Private Members

        private Color m_BackGround = Color.FromArgb(255, 241, 241, 241);
        private Color m_ForeGround = Color.Black;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Assigns the same values as the field initializers.
        /// </summary>
        public HeadingColor()
        {
            m_BackGround = Color.FromArgb(255, 241, 241, 241);
            m_ForeGround = Color.Black;
        }

        #endregion

        #region Public Methods

        public Color BackGround
        {
            get
            {
                return m_BackGround;
            }
            set
            {
                m_BackGround = value;
                if (ColorEvent != null)
                {
                    ColorEvent(ColorProperties.HeadingColor);
                }
            }
        }

        public Color ForeGround
        {
            get
            {
                return m_ForeGround;
            }
            set
            {
                m_ForeGround = value;
                if (ColorEvent != null)
                {
                    ColorEvent(ColorProperties.HeadingColor);
                }
            }
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Same attribute contract as EventColor.ReadXml; the fields are set directly, so no
        /// ColorEvent fires during load.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            m_ForeGround = StringUtil.ConvertRGBToColor(reader["ForeGround"]);
            m_BackGround = StringUtil.ConvertRGBToColor(reader["BackGround"]);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("ForeGround", StringUtil.ConvertColorToRGB(m_ForeGround));
            writer.WriteAttributeString("BackGround", StringUtil.ConvertColorToRGB(m_BackGround));
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
           
        }

        #endregion
    }

    #endregion

    #region Show Message

    /// <summary>
    /// Holds one custom message text; the getter turns a null into an empty string.
    /// </summary>
    public class ShowMessage : IDisposable
    {
        #region Private Members

        private string m_CustomMessage = "";

        #endregion

        #region Public Properties

        public string CustomMessage
        {
            get
            {
                if (m_CustomMessage == null)
                    return "";

                return m_CustomMessage;
            }
            set
            {
                m_CustomMessage = value;
            }
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
        } // End Dispose()

        #endregion
    }

    #endregion

    #region SortColumn

    /// <summary>
    /// Names of up to four sort columns, checked and applied through the owning grid's
    /// SortingManager whenever a grid is attached.
    /// </summary>
    public class SortColumn : System.ICloneable
    {
        #region Private Members

        private AlarmClient m_ControlGrid;

        /// <summary>
        /// Assigning a grid later attaches a detached copy, so its setters validate and re-sort
        /// again.
        /// </summary>
        internal AlarmClient ControlGrid
        {
            get
            {
                return m_ControlGrid;
            }
            set
            {
                m_ControlGrid = value;
            }
        }
        /// <summary>
        /// First defaults to the TimeLCT column name, so a fresh instance starts with one sort key.
        /// </summary>
        private string m_First = GridColumnName.TimeLCT.ToString();
        private string m_Second = "";
        private string m_Third = "";
        private string m_Fourth = "";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Used by Clone; it leaves m_ControlGrid null.
        /// </summary>
        private SortColumn()
        {
        }

        public SortColumn(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }

        #endregion

        #region Public Methods
        public string First
        {
            get
            {
                return m_First;
            }
            set
            {
                // With a grid attached, First is validated even when the value is empty, unlike
                // the other three positions. A rejected name returns early, which keeps the old
                // value and skips the re-sort. Without a grid, any value is stored and nothing is
                // re-sorted.
                if (m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.First, value))
                    {
                        return;
                    }
                }
                m_First = value;

                if (m_ControlGrid != null)
                {
                    // The re-sort runs after every accepted assignment, including one that repeats
                    // the current value.
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public string Second
        {
            get
            {
                return m_Second;
            }
            set
            {
                // Null or empty skips validation, so a lower-priority key can be cleared whenever
                // a grid is attached. Any other name must pass IsValidSortColumn for the Second
                // position.
                if (!string.IsNullOrEmpty(value) && m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.Second, value))
                    {
                        return;
                    }
                }
                m_Second = value;

                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public string Third
        {
            get
            {
                return m_Third;
            }
            set
            {
                // Same rule as Second, checked for the Third position; Fourth below follows it as
                // well.
                if (!string.IsNullOrEmpty(value) && m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.Third, value))
                    {
                        return;
                    }
                }
                m_Third = value;

                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public string Fourth
        {
            get
            {
                return m_Fourth;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && m_ControlGrid != null)
                {
                    if (!m_ControlGrid.SortingManager.IsValidSortColumn(SortColumnIndex.Fourth, value))
                    {
                        return;
                    }
                }
                m_Fourth = value;

                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        /// <summary>
        /// The copy is built with the private constructor, so it has no grid. Its setters store the
        /// four names without validation or re-sorting, and the copy stays detached until
        /// ControlGrid is set.
        /// </summary>
        public object Clone()
        {
            SortColumn copy = new SortColumn();
            copy.First = this.First;
            copy.Second = this.Second;
            copy.Third = this.Third;
            copy.Fourth = this.Fourth;            
            return copy;
        }

        #endregion
    }
    #endregion

    #region SortOrder

    /// <summary>
    /// Four boolean flags, one for each sort position named as in SortColumn. Each change re-sorts
    /// through the grid when one is attached, and none of the values is validated.
    /// </summary>
    public class SortOrder : System.ICloneable
    {
        #region Private Members

        private AlarmClient m_ControlGrid;

        /// <summary>
        /// Same attach behavior as SortColumn.ControlGrid.
        /// </summary>
        internal AlarmClient ControlGrid
        {
            get
            {
                return m_ControlGrid;
            }
            set
            {
                m_ControlGrid = value;
            }
        }
        private bool m_First = false;
        private bool m_Second = false;
        private bool m_Third = false;
        private bool m_Fourth = false;
        #endregion

        #region Constructors and Destructors

        public SortOrder()
        {
        }

        public SortOrder(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }

        #endregion

        #region Public Methods
        public bool First
        {
            get
            {
                return m_First;
            }
            set
            {
                m_First = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }


        public bool Second
        {
            get
            {
                return m_Second;
            }
            set
            {
                m_Second = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public bool Third
        {
            get
            {
                return m_Third;
            }
            set
            {
                m_Third = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        public bool Fourth
        {
            get
            {
                return m_Fourth;
            }
            set
            {
                m_Fourth = value;
                if (m_ControlGrid != null)
                {
                    m_ControlGrid.SortingManager.SortColumnsInScript();
                }
            }
        }

        /// <summary>
        /// Uses the public parameterless constructor, so the copy has no grid and copying the flags
        /// triggers no re-sort.
        /// </summary>
        public object Clone()
        {
            SortOrder copy = new SortOrder();
            copy.First = this.First;
            copy.Second = this.Second;
            copy.Third = this.Third;
            copy.Fourth = this.Fourth;
            return copy;
        }

        #endregion
    }

    #endregion

    #region TimeRangePicker
    /// <summary>
    /// Holds the grid's query time range as a start, an end, a duration code from
    /// aaTimeRangeEnumeration and the range's length in milliseconds. The DurationMS setter,
    /// SetDuration and SetStartAndEndTimes each update these together.
    /// </summary>
    [Serializable()]
    public class TimeRangePicker : IDisposable, ICloneable
    {
        #region Private Members
        internal double m_DurationMS;
        /// <summary>
        /// Numeric value of an aaTimeRangeEnumeration member. Throughout the class it is compared
        /// with int.Parse(member.ToString("d")), which yields the member's underlying number.
        /// </summary>
        internal int m_TimeDuration = 6;
        private IGridMgr m_GridMgr = null;
        private AlarmClient m_ControlGrid = null;
        /// <summary>
        /// The initial range is the last hour as of construction.
        /// </summary>
        internal DateTime m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
        internal DateTime m_EndDate = DateUtil.GetLocalCurrentTime();
        private string m_Format = "";
        #endregion

        #region Constructor and Destructor

        private TimeRangePicker()
        {
        }

        public TimeRangePicker(IGridMgr gridMgr, AlarmClient controlGrid)
        {
            m_GridMgr = gridMgr;
            m_ControlGrid = controlGrid;
        }

        #endregion

        #region Public Properties

        public double DurationMS
        {
            get
            {
                return m_DurationMS;
            }
            set
            {
                // Negative spans are ignored without a message. An accepted value switches the
                // code to CUSTOM and moves the start back from the unchanged end: with an end of
                // 10:00 and a value of 1,800,000 ms, the start becomes 09:30.
                if (value >= 0)
                {
                    m_DurationMS = value;
                    m_TimeDuration = int.Parse(aaTimeRangeEnumeration.CUSTOM.ToString("d"));
                    m_StartDate = m_EndDate.AddMilliseconds(-1 * value);
                }
            }
        }

        public string StartDate
        {
            get
            {
                //Set the cultureinfo based on the Current UI Culture
                IFormatProvider iFormatProvider = System.Globalization.CultureInfo.CurrentUICulture;

                // Every code except TODAY, THISWEEK, THISMONTH and THISYEAR, with CURRENTSHIFT
                // named explicitly as well, makes this read call SetDuration, which recomputes
                // start, end and DurationMS. Reading the property therefore changes state and can
                // show an error when the stored code is out of range.
                if (((m_TimeDuration != int.Parse(aaTimeRangeEnumeration.TODAY.ToString("d")) && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISWEEK.ToString("d"))
                       && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISMONTH.ToString("d")) && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISYEAR.ToString("d")))) ||
                    (m_TimeDuration == int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d"))))
                {
                    SetDuration(m_TimeDuration);
                    
                }
                else if (m_ControlGrid.UpdateToCurrentTime)
                {
                    // For the four calendar codes, the start moves only when UpdateToCurrentTime
                    // is on, to now minus the stored span.
                    m_StartDate = DateUtil.GetLocalCurrentTime().AddMilliseconds(-1 * m_DurationMS);
                }
                else if (m_StartDate.ToString(iFormatProvider) == "")
                    m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);

                // Formatted with CurrentUICulture, so the text depends on the user's UI language.
                return m_StartDate.ToString(iFormatProvider);
            }
        }

        public string EndDate
        {
            get
            {
                //Set the cultureinfo based on the Current UI Culture
                IFormatProvider iFormatProvider = System.Globalization.CultureInfo.CurrentUICulture;

                // Mirrors StartDate. Most codes rebuild the whole range through SetDuration, while
                // for the four calendar codes with UpdateToCurrentTime on only the end is moved to
                // now; the start is refreshed when StartDate is read.
                if (((m_TimeDuration != int.Parse(aaTimeRangeEnumeration.TODAY.ToString("d")) && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISWEEK.ToString("d"))
                       && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISMONTH.ToString("d")) && m_TimeDuration != int.Parse(aaTimeRangeEnumeration.THISYEAR.ToString("d")))) ||
                    (m_TimeDuration == int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d"))))
                {
                    SetDuration(m_TimeDuration);
                    
                }
                else if (m_ControlGrid.UpdateToCurrentTime)
                {
                    m_EndDate = DateUtil.GetLocalCurrentTime();
                }
                else if (m_EndDate.ToString(iFormatProvider) == "")
                {
                    m_EndDate = DateUtil.GetLocalCurrentTime();
                }

                return m_EndDate.ToString(iFormatProvider);
            }
        }

        public string Format
        {
            get
            {
                return m_Format;
            }
            set
            {
                // Null or empty values are ignored, so once Format is set it cannot be cleared
                // through this setter.
                if (!string.IsNullOrEmpty(value))
                {
                    m_Format = value;
                }
            }
        }

        public int TimeDuration
        {
            get
            {
                return m_TimeDuration;

            }
            set
            {
                // Goes through SetDuration, so an out-of-range code is reported and the previous
                // range is kept.
                SetDuration(value);
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Method to get start and end time 
        /// </summary>
        /// <param name="string1"></param>
        /// <param name="string2"></param>
        public void GetStartAndEndTimes(ref string string1, ref string string2)
        {
            // Delegates to the grid manager; none of this object's fields are read here.
            m_GridMgr.GetStartAndEndTimes(ref string1, ref string2);
        }

        //Refresh starttime, endtime and duration values based on updateToCurrentTime
        public void RefreshTimes(bool isRefresh)            
        {           
            // Delegates to the grid manager with the same flag.
            m_GridMgr.RefreshTimes(isRefresh);    
        }

        /// <summary>
        /// Method to set the start and end time parameter values
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="duration"></param>
        public void SetStartAndEndTimes(string startTime, string endTime, int duration)
        {
            // count records how many of the three inputs are usable. Each date that parses adds
            // one, and so does a duration code strictly above CUSTOM and up to CURRENTSHIFT.
            int count = 0;
            bool startFlag = false;
            bool endFlag = false;
            bool durationFlag = false;
            DateTime durationStartTime;
            DateTime durationEndTime;

            //Set the cultureinfo based on the Current UI Culture
            IFormatProvider iFormatProvider = System.Globalization.CultureInfo.CurrentUICulture;

            if (ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(startTime, out durationStartTime))
            {
                count++;
                startFlag = true;
                ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(startTime, out durationStartTime);
            }
            if (ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(endTime, out durationEndTime))
            {
                count++;
                endFlag = true;
                ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(endTime, out durationEndTime);
            }
            // CUSTOM itself is not counted here.
            if (duration > int.Parse(aaTimeRangeEnumeration.CUSTOM.ToString("d")) && duration <= int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d")))
            {
                count++;
                durationFlag = true;
            }

            // With UpdateToCurrentTime on, CUSTOM is still accepted as a duration, but count is
            // not raised.
            if (m_ControlGrid.UpdateToCurrentTime && duration == int.Parse(aaTimeRangeEnumeration.CUSTOM.ToString("d")))
            {
                 durationFlag = true;
            }

            // First case: a usable code other than the four calendar codes, or CURRENTSHIFT. Only
            // the code is stored here and the dates passed in are not applied. The next read of
            // StartDate or EndDate calls SetDuration, which rebuilds the dates and DurationMS from
            // that code.
            if (durationFlag && ((duration != int.Parse(aaTimeRangeEnumeration.TODAY.ToString("d")) && duration != int.Parse(aaTimeRangeEnumeration.THISWEEK.ToString("d"))
                       && duration != int.Parse(aaTimeRangeEnumeration.THISMONTH.ToString("d")) && duration != int.Parse(aaTimeRangeEnumeration.THISYEAR.ToString("d")))
                    || (duration == int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d")))))
            {
                m_TimeDuration = duration;
                GetDurationMS(duration);
            }
            else if (m_ControlGrid.UpdateToCurrentTime)
            {
                // Reached with UpdateToCurrentTime on and either a calendar code or no usable
                // code. A calendar code stores its span and code, and anything else is reported as
                // an invalid duration. The dates passed in are ignored on this path too.
                if (durationFlag)
                {
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidDuration"));
                }
            }
            else if (count < 2)
            {
                // From here on UpdateToCurrentTime is off, and fewer than two usable inputs are
                // rejected.
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_NoEnoughParameters"));
            }
            else if (count == 3)
            {
                // All three inputs are given, which on this path means a calendar code. The span
                // comes from the currently stored dates, not the ones passed in, and the new end
                // must equal the new start plus that span to the millisecond; otherwise the error
                // is shown and nothing changes.
                if (durationEndTime == durationStartTime.AddMilliseconds(GetDurationMS(duration)))
                {
                    m_StartDate = durationStartTime;
                    m_EndDate = durationEndTime;
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_DateAndDurationNotMatch"));
                }
            }
            else if (count == 2)
            {
                if (startFlag && endFlag)
                {
                    // A start equal to the end is accepted and gives a zero span.
                    if (durationStartTime > durationEndTime)
                    {
                        m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_StartLargeThanEnd"));
                    }
                    else
                    {
                        // A start and an end alone make a CUSTOM range: 08:00 to 10:00 stores
                        // 7,200,000 ms.
                        m_StartDate = durationStartTime;
                        m_EndDate = durationEndTime;
                        m_DurationMS = durationEndTime.Subtract(durationStartTime).TotalMilliseconds;
                        m_TimeDuration = int.Parse(aaTimeRangeEnumeration.CUSTOM.ToString("d"));
                    }
                }
                else if (startFlag && durationFlag)
                {
                    // Start plus a calendar code: the end is placed one span after the start.
                    m_StartDate = durationStartTime;
                    m_EndDate = durationStartTime.AddMilliseconds(GetDurationMS(duration));
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
                else
                {
                    // The remaining pair is an end plus a code: the start is placed one span
                    // before the end.
                    m_StartDate = durationEndTime.AddMilliseconds(GetDurationMS(duration) * -1);
                    m_EndDate = durationEndTime;
                    m_DurationMS = GetDurationMS(duration);
                    m_TimeDuration = duration;
                }
            }
        }
        /// <summary>
        /// Method to calculate the DurationMS from the StartDate, Enddate and Duration parameters
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private double GetDurationMS(int duration)
        {
            // A fresh picker in absolute date mode is given the stored start, end and code, and
            // its DurationMS is returned; no field of this object changes.
            ElleLix.HistClient.UI.aaTimeRangePicker aaTimeRangePick = new ElleLix.HistClient.UI.aaTimeRangePicker();
            aaTimeRangePick.SetAbsoluteDateMode();
            aaTimeRangePick.SetStartAndEndTimes(m_StartDate, m_EndDate, duration);
            if (m_ControlGrid.UpdateToCurrentTime)
            {
                aaTimeRangePick.UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.ON;
            }
            return aaTimeRangePick.DurationMS;
        }

        /// <summary>
        /// Set StartTime property
        /// </summary>
        /// <param name="starttime"></param>
        internal void SetStartTime(string starttime)
        {
            try
            {
                DateTime startTime;
                // Only an exception reaches the fallback below, which first shows the exception's
                // message; otherwise m_StartDate takes whatever GetCultureDate writes to
                // startTime.
                ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(starttime, out startTime);
                m_StartDate = startTime;
            }
            catch (Exception ex)
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                m_StartDate = DateUtil.GetLocalCurrentTime().AddHours(-1);
            }
        }
        /// <summary>
        /// Set EndTime property
        /// </summary>
        /// <param name="endtime"></param>
        internal void SetEndTime(string endtime)
        {
            try
            {
                DateTime endTime;
                // Same pattern as SetStartTime, with a fallback of the current time.
                ElleLix.AlarmGrid.Common.Util.Util.GetCultureDate(endtime, out endTime);
                m_EndDate = endTime;
            }
            catch (Exception ex)
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                m_EndDate = DateUtil.GetLocalCurrentTime();
            }
        }

        /// <summary>
        /// Set TimeDuration property
        /// </summary>
        /// <param name="duration"></param>
        internal void SetDuration(int duration)
        {
            // Accepts codes from CUSTOM to CURRENTSHIFT inclusive. Any other code is reported, and
            // every field is left unchanged.
            if (duration >= int.Parse(aaTimeRangeEnumeration.CUSTOM.ToString("d")) && duration <= int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d")))
            {
                ElleLix.HistClient.UI.aaTimeRangePicker aaTimeRangePick = new ElleLix.HistClient.UI.aaTimeRangePicker();
                aaTimeRangePick.SetAbsoluteDateMode();
                // The picker starts from the current dates so it can derive the code's span
                // relative to them.
                aaTimeRangePick.SetStartAndEndTimes(m_StartDate, m_EndDate, duration);
                // For CURRENTSHIFT, and for non-calendar codes while the grid is not updating to
                // current time, the picker's own start and end, read with its
                // update-to-current-time state on, replace both stored dates. Otherwise the end is
                // kept and the start is set one span before it.
                if (((!m_ControlGrid.UpdateToCurrentTime && duration != int.Parse(aaTimeRangeEnumeration.TODAY.ToString("d")) && duration != int.Parse(aaTimeRangeEnumeration.THISWEEK.ToString("d"))
                       && duration != int.Parse(aaTimeRangeEnumeration.THISMONTH.ToString("d")) && duration != int.Parse(aaTimeRangeEnumeration.THISYEAR.ToString("d"))))
                    || (duration == int.Parse(aaTimeRangeEnumeration.CURRENTSHIFT.ToString("d"))))
                {
                    aaTimeRangePick.UpdateToCurrentTimeState = aaUpdateToCurrentTimeState.ON;
                    aaTimeRangePick.GetStartAndEndTimes(out m_StartDate, out m_EndDate);
                }
                else
                {
                    m_StartDate = m_EndDate.AddMilliseconds(-1 * aaTimeRangePick.DurationMS);
                }
                // The code and span are stored after the dates, both taken from the same picker.
                m_TimeDuration = duration;
                m_DurationMS = aaTimeRangePick.DurationMS;
            }
            else
            {
                m_ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidDuration"));
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        } // End Dispose()        

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Fields are copied directly instead of through the properties, so cloning triggers no
            // SetDuration recompute and no error. The grid manager and control references are
            // shared with the original.
            TimeRangePicker timerangeclone = new TimeRangePicker(this.m_GridMgr, this.m_ControlGrid);
            timerangeclone.m_DurationMS = DurationMS;
            timerangeclone.m_StartDate = m_StartDate;
            timerangeclone.m_EndDate = m_EndDate;
            timerangeclone.Format = Format;
            timerangeclone.m_TimeDuration = m_TimeDuration;
            return timerangeclone;
        } // End Clone()

        #endregion
    }
    #endregion

    #region TimeZone1
    /// <summary>
    /// Wraps the grid's time zone. Reads return the display name that TimeFormatManager resolves
    /// for the stored value, and writes are converted and handed to AlarmClient.SetTimeZone.
    /// </summary>
    public class TimeZone1
    {
        #region Private Members

        private AlarmClient m_ControlGrid;

        internal AlarmClient ControlGrid
        {
            get
            {
                return m_ControlGrid;
            }
            set
            {
                m_ControlGrid = value;
            }
        }

        /// <summary>
        /// Raw stored zone value that the getter resolves; a null is turned into an empty string on
        /// the next read.
        /// </summary>
        internal string m_TimeZone = "";

        #endregion

        #region Constructors and Destructors

        private TimeZone1()
        {
        }

        public TimeZone1(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }

        #endregion

        #region Public Methods
        public string TimeZone
        {
            get
            {
                try
                {
                    if (m_TimeZone == null)
                        m_TimeZone = "";
                    // A new aaServers is created on every read and passed to the lookup.
                    ElleLix.HistClient.Database.aaServers Servers = new ElleLix.HistClient.Database.aaServers();
                    ElleLix.HistClient.Util.aaTimeZone timeZone = m_ControlGrid.TimeFormatManager.GetTimeZone(Servers, m_TimeZone);
                    // An unresolved zone reads as empty instead of failing. Any exception is shown
                    // and also reads as empty.
                    if (timeZone == null)
                    {
                        return string.Empty;
                    }
                    return timeZone.DisplayName;
                }
                catch (Exception ex)
                {
                    this.ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(ex.Message);
                    return string.Empty;
                }
            }
            set
            {
                string displayName;

                // Null or empty input passes an empty name on to SetTimeZone. Other input is first
                // mapped to a standard name, and if none is found the setter returns without
                // changing anything or reporting an error.
                if (value == null || string.IsNullOrEmpty(value))
                {
                    displayName = string.Empty;
                }
                else
                {
                    displayName = this.ControlGrid.GetTimeZoneStandardName(value);
                    if (string.IsNullOrEmpty(displayName))
                        return;
                }

                // This setter never writes m_TimeZone itself; the change goes through SetTimeZone,
                // and a false result is reported with the name that was tried.
                if (!m_ControlGrid.SetTimeZone(displayName))
                {
                    this.ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.
                                         GetErrorMessage("Error_InvalidTimeZone", displayName));
                }
            }
        }

        #endregion
    }
    #endregion
}


namespace ElleLix.AlarmGrid.UI.Grid.Methods
{
    /// <summary>
    /// The methods under Dismiss object are used to dismiss alarm and event. They
    /// provide a way to dismiss an alarm without triggering the go and dismiss alarm
    /// actions.
    /// </summary>
    public class Dismiss : BaseMethod
    {
        /// <summary>
        /// Set only when the manager passed in is the concrete GridMgr. The signed-acknowledgement
        /// path needs its AlarmClientControl and is skipped while this stays null.
        /// </summary>
        private GridMgr grdMgr = null;

        /// <summary>
        /// Created lazily on first use and reused by later calls on this object.
        /// </summary>
        private RuntimeAction rtAction = null;

        /// <summary>
        /// Last requested dismiss type. It is set before DismissAlarmFromScript so that the
        /// priority-range check there sees the same type as the switch.
        /// </summary>
        private AlarmDismissType eDismissType = AlarmDismissType.DismissNone;

        private Dismiss()
        {
        }

        public Dismiss(IGridMgr gridMgr)
        {
            // Stored in the inherited GridMgr property, which every fallback call uses.
            GridMgr = gridMgr;
            if (GridMgr is GridMgr)
            {
                grdMgr = GridMgr as GridMgr;
            }
        }

        /// <summary>
        /// Dismiss all of the alarms, regardless of the ProviderName, GroupName, or PriorityRange.
        /// </summary>
        public void All(string comments)
        {
            // Each dismiss method sets the type, tries the signed path, and falls back to the
            // manager only when that path declines. The signed path receives the raw comment,
            // while the fallback receives the length-limited one from GetComment.
            eDismissType = AlarmDismissType.DismissAll;
            if (!DismissAlarmFromScript(eDismissType, comments))
            {
                GridMgr.DismissAll(GetComment(comments));
            }
        }

        /// <summary>
        /// Dismiss the requested Group from the specified provider.
        /// </summary>
        /// <param name="providerName">Provider name registered with AlarmDB Service</param>
        /// <param name="groupName">Alarm Group name</param>
        public void Group(string providerName, string groupName, string comment)
        {
            eDismissType = AlarmDismissType.DismissGroup;
            // The action is created here instead of waiting for DismissAlarmFromScript because the
            // group and provider names must be on it before that call.
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
            {
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);
            }

            if (rtAction != null)
            {
                rtAction.AckGroupName = groupName;
                rtAction.AckProviderName = providerName;
            }

            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissGroup(providerName, groupName, GetComment(comment));
            }

            // The names are cleared afterwards whether or not the signed path ran, so a later call
            // on the same action does not see this group.
            if (rtAction != null)
            {
                rtAction.AckGroupName = string.Empty;
                rtAction.AckProviderName = string.Empty;
            }
        }

        /// <summary>
        /// Dismiss alarms by specifying provider, group and priority in specific range.
        /// </summary>
        /// <param name="providerName">Provider name registered with AlarmDB Service</param>
        /// <param name="groupName">Alarm Group name</param>
        /// <param name="fromPiority">From priority</param>
        /// <param name="toPiority">To priority</param>
        public void Priority(string providerName, string groupName, int fromPiority, int toPiority, string comment)
        {
            // Priority and Tag always go straight to the grid manager and never consult the signed
            // path.
            GridMgr.DismissPriority(providerName, groupName, GetComment(comment), fromPiority, toPiority);
        }

        /// <summary>
        /// Dismiss the currently selected alarms in the AlarmClientControl display.
        /// </summary>
        public void Selected(string comment)
        {
            eDismissType = AlarmDismissType.DismissSelected;
            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissSelected(GetComment(comment));
            }
        }

        /// <summary>
        /// Dismiss all groups that are associated with currently selected alarms in the AlarmClientControl display.
        /// </summary>
        public void SelectedGroup(string comment)
        {
            eDismissType = AlarmDismissType.DismissSelectedGroup;
            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissSelectedGroup(GetComment(comment));
            }
        }

        /// <summary>
        /// Dismiss priority of the currently selected alarm in the AlarmClientControl display.
        /// </summary>
        public void SelectedPriority(string comment)
        {
            eDismissType = AlarmDismissType.DismissSelectedPriorites;
            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissSelectedPriority(GetComment(comment));
            }
        }
        
        /// <summary>
        /// Dismiss all tags that are associated with currently selected alarms in the AlarmClientControl display.
        /// </summary>
        public void SelectedTag(string comment)
        {
            eDismissType = AlarmDismissType.DismissSelectedTags;
            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissSelectedTag(GetComment(comment));
            }
        }

        /// <summary>
        /// Dismiss the requested tag from the specified provider.
        /// </summary>
        /// <param name="providerName">Provider name registered with AlarmDB Service</param>
        /// <param name="groupName">Alarm Group name</param>
        /// <param name="tag">Tag name</param>
        /// <param name="fromPiority">From priority</param>
        /// <param name="toPiority">To priority</param>
        public void Tag(string providerName, string groupName, string tag, int fromPiority, int toPiority, string comment)
        {
            GridMgr.DismissTag(providerName, groupName, tag, fromPiority, toPiority, GetComment(comment));
        }

        /// <summary>
        /// Dismiss all of the currently displayed alarms in the AlarmClientControl display.
        /// </summary>
        public void Visible(string comment)
        {
            eDismissType = AlarmDismissType.DismissVisible;
            if (!DismissAlarmFromScript(eDismissType, comment))
            {
                GridMgr.DismissVisible(GetComment(comment));
            }
        }

        private string GetComment(string comment)
        {
            // Null or empty comments become empty.
            if (string.IsNullOrEmpty(comment))
            {
                return "";
            }
            else
            {
                // Warning_DismissCommentExceedLimitation
                string resultComment = comment;
                // Length is measured with StringUtil.GetDoubleByteLength rather than string.Length
                // and compared with MAX_LENGTH_COMMENT. Longer text is logged as a warning and cut
                // to that limit with GetDoubleByteStringLeft.
                if (StringUtil.GetDoubleByteLength(comment) > Common.Constants.ConstValues.MAX_LENGTH_COMMENT)
                {
                    Logger.GetLog().Warn(StringUtil.GetErrorMessage("Warning_DismissCommentExceedLimitation"));
                    resultComment = StringUtil.GetDoubleByteStringLeft(comment, Common.Constants.ConstValues.MAX_LENGTH_COMMENT);
                }
                return resultComment;
            }
        }

        /// <summary>
        /// This is to support File, Dismiss actions, that can be executed
        /// via script API
        /// </summary>
        /// <param name="eDismissType"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        private bool DismissAlarmFromScript(AlarmDismissType eDismissType, string comments)
        {
            // Same lazy creation as in Group, so whichever method runs first builds the action.
            if (rtAction == null && grdMgr != null && grdMgr.AlarmClientControl != null)
                rtAction = new RuntimeAction(grdMgr.AlarmClientControl);

            // The signed path is taken only when the action exists, signed acknowledgement is
            // enabled, and alarms of the current type fall in the signed-acknowledgement priority
            // range. The check reads the field this.eDismissType, which callers have just set to
            // the same value as the parameter.
            if (rtAction != null && rtAction.IsSignedAckEnable() &&
                rtAction.IsAlarmsInSignedAckPriorityRange(this.eDismissType))
            {
                // The status flag and comment are put on the action before the dispatch, and the
                // flag is reset after it, so the dismiss call runs with them in place.
                rtAction.standardAckStatus = true;
                rtAction.standardAckComment = comments;

                switch (eDismissType)
                {
                    case AlarmDismissType.DismissAll:
                        rtAction.DismissAll(true);
                        break;
                    case AlarmDismissType.DismissSelected:
                        rtAction.DismissSelected(true);
                        break;
                    case AlarmDismissType.DismissSelectedGroup:
                        rtAction.DismissSelectedGroups(true);
                        break;
                    case AlarmDismissType.DismissSelectedPriorites:
                        rtAction.DismissSelectedPriorities(true);
                        break;
                    case AlarmDismissType.DismissSelectedTags:
                        rtAction.DismissSelectedTags(true);
                        break;
                    case AlarmDismissType.DismissVisible:
                        rtAction.DismissVisible(true);
                        break;
                    case AlarmDismissType.DismissGroup:
                        rtAction.DismissGroup(true);
                        break;
                    // An unlisted type would still return true and so skip the fallback as well.
                    default:
                        break;
                }

                rtAction.standardAckStatus = false;
                return true;
            }
            // False sends the caller to the matching GridMgr dismiss call.
            return false;
        }
    }
}
