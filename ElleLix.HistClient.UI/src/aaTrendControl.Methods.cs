/*
 * Exposes the trend control's public commands and properties; most forward to the embedded trend
 * object and then call UpdateUI so toolbars and menus match the new state. Most per-tag getters
 * and setters find the item by server and tag name through GetTrendItem. When the item is absent
 * they log a warning and return a neutral default such as 0 or false. A tag add either goes
 * straight to the trend or, while AddMultipleTags is true, is queued in m_tagList until the
 * property turns false. Enabled states for menu items and toolbar buttons are kept in two arrays
 * that store the inverse flag, true meaning disabled.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.Common.Util;

namespace ElleLix.HistClient.UI
{
	public partial class aaTrendControl : UserControl, ITrendControl, ElleLix.HistClient.Util.ICOMDisposable,
		ElleLix.HistClient.Util.ObjectSafety.IObjectSafety, ITrendContainer, IWellKnownClientControl, IUndoRedo,
		IExpressionDataChangeCallback, IRuntimeEvents
	{
		/// <summary>
		/// Reads back the thread's current culture LCID as a decimal string. The setter accepts
		/// only a numeric LCID; any other text is logged and otherwise ignored.
		/// </summary>
		public string Language
		{
			get
			{
				return System.Threading.Thread.CurrentThread.CurrentCulture.LCID.ToString();
			}
			set
			{
				Logger.LogInfo("Tag Picker LCID:" + value);
				int lcid;
				// new CultureInfo(lcid) throws for an LCID the platform does not know, and this
				// setter has no catch, so that exception reaches the caller.
				if (int.TryParse(value, out lcid))
				{
					System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(lcid);
					tagPicker.Language = value;
					trend.Language = ci;


					// Both thread cultures change before applyResources and BuildCommandList run,
					// so resource lookups and command text built in those calls use the new
					// culture.
					System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
					System.Threading.Thread.CurrentThread.CurrentCulture = ci;


					applyResources(ci);

					BuildCommandList();
					// s_localizer is replaced after the culture switch; it supplies the message
					// box text shown by IsValidServerForAddingTags and SaveImage.
					s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.TrendControlLocalization");

					// Custom menu items must be updated manually
					m_trend_viewTimeAxisCursors = resources.GetString("menuItemViewTimeAxisCursors.Text");
					m_trend_viewValueAxisCursors = resources.GetString("menuItemViewValueAxisCursors.Text");
					m_trend_panLeft = resources.GetString("menuItemPanLeft.Text");
					m_trend_panRight = resources.GetString("menuItemPanRight.Text");
					// UpdateUI runs last, after the custom menu strings have been reloaded.
					UpdateUI();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AddMultipleTags
		{
			get { return m_addMultipleTags; }
			set 
			{
				// Only a change from true to false flushes the queue; setting it to true again, or
				// to false when it is already false, leaves m_tagList untouched. Example: with the
				// flag true, three AddTag calls queue three pairs. Setting it to false then
				// creates three tags, drops any whose type is unknown, and adds the rest in one
				// AddTags call.
				bool oldValue = m_addMultipleTags;
				m_addMultipleTags = value; 
				if (oldValue != value && !value)
				{
					// something changed, add the tags to trend
					ArrayList tags = new ArrayList();
					foreach (aaServerTagPair sp in m_tagList)
					{
						try
						{
							aaTag tag = this.Servers.CreateTag(sp.m_serverName, sp.m_tagName, false);
							// Unlike the single-tag path, the flush always filters out
							// unknown-type tags, including pairs queued through AddTag with its
							// type check off.
							if (tag.TypeAsTagType != aaTagType.aaUnknown)
							{
							    tags.Add(tag);
							}
						}
						catch (Exception ex)
						{
							// A failure while creating one tag is logged and skipped, so the other
							// queued tags are still added.
							Logger.LogError("AddMultipleTags:" + ex.ToString());
						}
					}
					if (tags.Count > 0)
					{
						trend.AddTags((aaTag[])tags.ToArray(typeof(aaTag)));
					}
					// The queue is cleared even when no tag survived, so failed pairs are not
					// retried on a later flush.
					m_tagList.Clear();
				}
			}
		}

        /// <summary>
        /// Implements property CustomConfigurations of interface IWellKnownClientControl
        /// </summary>
        ICustomConfigurationData[] IWellKnownClientControl.CustomConfigurations 
        {
            get { return null; }
        }

        /// <summary>
        /// Implements property aaTrendControl.HasErrors of interface IWellKnownClientControl
        /// </summary>
        bool IWellKnownClientControl.HasErrors 
        {
            get { return false; }
        }

        /// <summary>
        /// Implements property HasLocalizableContent of interface IWellKnownClientControl
        /// </summary>
        bool IWellKnownClientControl.HasLocalizableContent 
        {
            get { return true; }
        }

		/// <summary>
		/// Finds or creates the named server and applies the control's timeouts and the given
		/// credentials. Returns true whenever a server object is in hand; an exception is logged
		/// and yields false.
		/// </summary>
		public bool AddServerEx(string serverName, string logOnName, string password, bool persistPassword)
		{
			try
			{
				IServerInterface server = Servers.GetServer(serverName);

				// retVal records whether the server existed before this call; only an existing
				// server can be logged on again below.
				bool retVal = server != null;
				if (server == null)
					server = Servers.Add(serverName, false);

				// set the server properties
				server.LoginTimeout = LoginTimeout;
				server.QueryTimeout = QueryTimeout; 
				server.LoginID = logOnName;
				server.Password = aaUtilities.StringToSecureConvt(password);
				server.RetainPassword = persistPassword;

				// An empty logon name switches the server to a trusted connection; any non-empty
				// name turns that off.
				if (server.LoginID == "")
					server.TrustedConnection = true;
				else
					server.TrustedConnection = false;
				
				// if we already have the server in the list, let's log it in
				if (retVal && server.LoggedOn)
				{
					string error;
					server.LogOn (out error);
				}
				return server != null;
			}
			catch ( Exception e )
			{
				Logger.LogError("AddServer: " + e.ToString() );
			}
			return false;
		}

		/// <summary>
		/// A non-null name that is empty or whitespace removes every server; any other name removes
		/// only that server, and an unknown name returns false.
		/// </summary>
		public bool RemoveServerEx(string serverName)
		{
			try
			{
				if (serverName != null && serverName.Trim().Length == 0)
				{
					int count = Servers.Count;
					// Removing index 0 count times clears the collection, because each removal
					// shifts the remaining servers down; indexing by i would skip entries.
					for (int i = 0; i < count; i++)
					{
						IServerInterface server = Servers.Items[0];
						Servers.Remove ( server );
					}
					// True only if the collection actually ended up empty.
					if (Servers.Count == 0)
					{
						return true;
					}

					return false;
				}
			}
			catch
			{
				return false;
			}

			IServerInterface server1 = Servers.GetServer(serverName);
			if (server1 != null)
			{
				return Servers.Remove(server1);
			}
			return false; 
		}

		/// <summary>
		/// Delegates with the type check off, so a tag of unknown type is still added.
		/// </summary>
		public bool AddTag(string serverName, string newTag, int tagType)
		{
			return AddTag(serverName, newTag, false);
		}

		/// <summary>
		/// Checks the server first, showing a message unless errors are suppressed, then adds with
		/// the type check on, so unknown-type tags are refused outside batch mode.
		/// </summary>
		public bool AddAnyTag(string serverName, string tagName)
		{
            bool retVal = false;

            if (IsValidServerForAddingTags(serverName))
            {
                retVal = AddTag(serverName, tagName, true);
            }

            return retVal;
		}

        /// <summary>
        /// Trims the name before the lookup; a null name makes Trim throw, which is logged and
        /// returns false.
        /// </summary>
        private bool IsValidServerForAddingTags(string serverName)
        {
            try
            {
                IServerInterface server = Servers.GetServer(serverName.Trim());
                if (server == null)
                {
                    if (!this.SupressErrors)
                    {
                        aaSandBox.MessageBox(this,
                            s_localizer.Format("aaTrendControl_MissingServer", serverName),
                            s_localizer.GetString("aaTrendControl_MsgBox_Title"),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError("IsValidServerForAddingTags: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// The server must already exist under the exact, untrimmed name. In batch mode the pair is
        /// queued and true is returned without creating the tag. Otherwise the tag is created and,
        /// when bCheck is true, refused if its type is unknown.
        /// </summary>
        private bool AddTag(string serverName, string tagName, bool bCheck)
		{
            try
            {
                IServerInterface server = Servers.GetServer(serverName);
                if (server == null)
                {
                    return false;
                }

                if (AddMultipleTags)
                {
                    m_tagList.Add(new aaServerTagPair(serverName, tagName));
                    return true;
                }
                else
                {
                    aaTag tag = this.Servers.CreateTag(serverName, tagName, false);
                    if (tag != null && (!bCheck || tag.TypeAsTagType != aaTagType.aaUnknown))
                    {
                        return AddTag(tag);
                    }
                }
            }
			catch ( Exception ex)
			{
				Logger.LogError ( ex.ToString() );
			}

			return false;
		}
		/// <summary>
		/// Returns true whenever AddTags completes without throwing; the name-based overload passes
		/// that result on.
		/// </summary>
		private bool AddTag ( aaTag tag )
		{
		    trend.AddTags(new aaTag[] { tag });
			UpdateUI();
			return true;
		}

		public bool ClearTags()
		{
			trend.Clear();
			UpdateUI();
			return true;
		}

		public bool DeleteCurrentTag()
		{
			bool result = trend.DeleteCurrentTag();
			UpdateUI();
			return result;
		}

		/// <summary>
		/// The default configuration is loaded right after FileNew and the date mode is reset to
		/// relative; only FileNew's result is returned.
		/// </summary>
		public bool FileNew()
		{
            var fileNewSuccess = trend.FileNew();
			trend.FileOpenDefault();
            trend.DateMode = aaDateModeEnumeration.aaDateMode_Relative;

			UpdateUI();
            return fileNewSuccess;
		}

		public bool FileOpenEx(string fileName)
		{
            // The date mode is set to relative before opening. A non-blank name opens that file
            // with a custom time range; a null or blank name calls the overload without arguments.
            trend.DateMode = aaDateModeEnumeration.aaDateMode_Relative;
			bool result = false;

			if (fileName != null && fileName.Trim().Length > 0)
			{
                result = trend.FileOpen(fileName, aaTimeRangeEnumeration.aaTimeRangeCustom);
            }
			else
			{
				result = trend.FileOpen();
			}
			UpdateUI();
			return result;
		}

		/// <summary>
		/// A non-blank name saves to that file; null or blank falls back to the trend's
		/// parameterless FileSave.
		/// </summary>
		public bool FileSaveEx(string fileName)
		{
			bool result = false;

			if (fileName != null && fileName.Trim().Length != 0)
			{
				result = trend.FileSave(fileName);
			}
			else
			{
				result = trend.FileSave();
			}

			UpdateUI();
			return result;
		}

		/// <summary>
		/// The trend is marked dirty after the server list editor closes, whether or not anything
		/// in the list changed.
		/// </summary>
		public void ManualConnect()
		{
			aaServersConfigurator.EditServersList(this.Servers,
                this, tagPicker.CurrentServer);
            trend.Dirty = true;
			UpdateUI();
		}

		/// <summary>
		/// Both tag moves return false only when the trend throws; the error is logged.
		/// </summary>
		public bool MoveNextTag()
		{
			try
			{
				trend.MoveNextTag();
				UpdateUI();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		public bool MovePrevTag()
		{
			try
			{
				trend.MovePreviousTag();
				UpdateUI();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// PanLeft and PanRight return the trend's result directly and, unlike most commands here,
		/// do not call UpdateUI.
		/// </summary>
		public bool PanLeft()
		{
			return trend.PanLeft();
		}

		public bool PanRight()
		{
			return trend.PanRight();
		}

		public bool PrintGraph()
		{
            trend.Print();
			UpdateUI();
			return true;
		}

		public bool PrintGraphDlg()
		{
			trend.ShowPrintDialog();
			return true;
		}

		public bool PropertiesDlg()
		{
			trend.EditProperties();
			UpdateUI();
			return true;
		}

		/// <summary>
		/// While update-to-current-time is active, the refresh goes through the time range picker
		/// instead of the trend, and true is returned without a trend result.
		/// </summary>
		public bool RefreshData()
		{
			if (m_UpdateToCurrentTimeButtonState == aaUpdateToCurrentTimeState.Active)
			{
				timeRangePicker.RefreshTimes(true);
				return true;
			}
			else
				return trend.RefreshData();
		}

		/// <summary>
		/// Saves to the control's FileName; a blank name takes FileSaveEx's parameterless fallback.
		/// </summary>
		public bool SaveSettings()
		{
			bool result = FileSaveEx(FileName);
			UpdateUI();
			return result;
		}

		/// <summary>
		/// ScaleAllTags and ScaleTag differ only in the item set handed to ScaleTags: every trend
		/// item, or only the selected ones.
		/// </summary>
		public bool ScaleAllTags(double min, double max)
		{
			bool result = trend.ScaleTags(trend.Items, min, max);
			UpdateUI();
			return result;
		}

		public bool ScaleTag(double min, double max)
		{
			bool result = trend.ScaleTags(trend.SelectedItems, min, max);
			UpdateUI();
			return result;
		}

		public bool ScaleAutoAllTags()
		{
			bool result = trend.ScaleAutoAllTags();
			UpdateUI();
			return result;
		}

		public bool ScaleAutoTag()
		{
            bool result = trend.ScaleAutoTag(null);
			UpdateUI();
			return result;
		}

		public bool ScaleUpTag()
		{
			bool result = trend.ScaleUpTag();
			UpdateUI();
			return result;
		}

		public bool ScaleUpAllTags()
		{
			bool result = trend.ScaleUpAllTags();
			UpdateUI();
			return result;
		}

		public bool ScaleDownTag()
		{
			bool result = trend.ScaleDownTag();
			UpdateUI();
			return result;
		}
		
		public bool ScaleDownAllTags()
		{
			bool result = trend.ScaleDownAllTags();
			UpdateUI();
			return result;
		}
		
		public bool ScaleMoveTagUp()
		{
			bool result = trend.ScaleMoveUpTag();
			UpdateUI();
			return result;
		}
		
		public bool ScaleMoveAllTagsUp()
		{
			bool result = trend.ScaleMoveUpAllTags();
			UpdateUI();
			return result;
		}
		
		public bool ScaleMoveTagDown()
		{
			bool result = trend.ScaleMoveDownTag();
			UpdateUI();
			return result;
		}
		
		public bool ScaleMoveAllTagsDown()
		{
			bool result = trend.ScaleMoveDownAllTags();
			UpdateUI();
			return result;
		}

		/// <summary>
		/// duration is cast straight to aaTimeRangeEnumeration, so any int passes here and
		/// SetTrendTimeSpan decides what it means; an exception from that call is logged and
		/// returns false.
		/// </summary>
		public bool SetTimeSpan(DateTime startTime, DateTime endTime, int duration)
		{
			try
			{
				aaTimeRangeEnumeration timeSpan = (aaTimeRangeEnumeration) duration;
				trend.SetTrendTimeSpan(startTime, endTime, timeSpan);
				UpdateUI();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError("SetTimeSpan: " + ex.ToString());
			}
			return false; 
		}
		
		/// <summary>
		/// The trend is marked dirty even when ZoomIn reports failure; ZoomOut does the same.
		/// </summary>
		public bool ZoomIn()
		{
			bool result = trend.ZoomIn();
			trend.Dirty = true;
			UpdateUI();
			return result;
		}
		
		public bool ZoomOut()
		{
			bool result = trend.ZoomOut();
			trend.Dirty = true;
			UpdateUI();
			return result;
		}

		/// <summary>
		/// Item -1 stands for the whole context menu and maps to AllowContextMenu. Other numbers
		/// index m_bDisabledMenuStates, which holds true for disabled, so the value is negated. An
		/// out-of-range index throws, is logged and returns false.
		/// </summary>
		public bool GetMenuItemEnabled(short itemNumber)
		{
			if (itemNumber == -1)
			{
				return AllowContextMenu;
			}
			
			try
			{
				return !m_bDisabledMenuStates [itemNumber];
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// The pen color is converted by aaUtilities.FromColor, the counterpart of the ToColor call
		/// in SetTagColor. 0 is returned for a missing tag or an error, and the caller cannot tell
		/// that apart from a color encoded as 0.
		/// </summary>
		public int GetTagColor(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					return aaUtilities.FromColor(item.PenColor);
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagColor:" + e.ToString() );
			}
			return 0;
		}

		public int GetTagFormat(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					return (int)item.ValueFormat;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagFormat:" + e.ToString() );
			}
			return (int) aaTrendValueFormat.aaTrendFormatFixed;
		}

		/// GetTagOffsetMS
		/// Returns the set offset for the specified tag in milliseconds.
		/// Negative values mean the tag will be shifted to the left
		/// 0 means no shifting is in effect for the specified tag.
		/// Positive values denote the number of milliseconds that it will
		/// be shifted to the right.
		public int GetTagOffsetMS(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// The cast truncates TotalMilliseconds toward zero, so an offset of 1.7 ms
					// reads back as 1.
					return (int)item.TimeOffset.TotalMilliseconds;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagOffsetMS:" + e.ToString() );
			}
			return 0;
		}

		public int GetTagPenStyle(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// The codes match SetTagPenStyle: 1 Dash, 2 Dot, 3 DashDot, 4 DashDotDot.
					// Solid and any other style, such as Custom, read back as 0.
					switch (item.PenDashStyle)
					{
						case System.Drawing.Drawing2D.DashStyle.Dash:
							return 1;
						case System.Drawing.Drawing2D.DashStyle.Dot:
							return 2;
						case System.Drawing.Drawing2D.DashStyle.DashDot:
							return 3;
						case System.Drawing.Drawing2D.DashStyle.DashDotDot:
							return 4;
						default:
							return 0;
					}
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagPenStyle: " + e.ToString() );
			}
			return 0;
		}

		public int GetTagPenWidth(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
					return item.PenWidth;
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagPenWidth:" + e.ToString() );
			}
			return 0;
		}

		public int GetTagPrecision(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
					return item.DecimalPlaces;
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagPrecision:" + e.ToString() );
			}
			return 0;
		}

		/// <summary>
		/// The cursor 1 time is shifted by the item's TimeOffset before the lookup, so a tag offset
		/// by +5000 ms is sampled 5 s after the cursor time. If ValueAtCursor leaves point null,
		/// the dereference throws and 0 is returned after logging.
		/// </summary>
		public double GetTagValAtX1(string serverName, string tagName)
		{
			double result = 0;
			try
			{
				DateTime dt = new DateTime();
				trend.DateTimeAtCursor(trend.TimeAxisCursor1, ref dt);
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					dt = dt + item.TimeOffset;
					ITrendPoint point = null;
					string quality = null;
					string time = null;
					item.ValueAtCursor(dt, ref point, ref quality, ref time);
					result = point.Value;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagValAtX1:" + e.ToString() );
			}
			return result;
		}

		/// <summary>
		/// Same as GetTagValAtX1, but reads the time under the second time axis cursor.
		/// </summary>
		public double GetTagValAtX2(string serverName, string tagName)
		{
			double result = 0;
			try
			{
				DateTime dt = new DateTime();
				trend.DateTimeAtCursor(trend.TimeAxisCursor2, ref dt);
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					dt = dt + item.TimeOffset;
					ITrendPoint point = null;
					string quality = null;
					string time = null;
					item.ValueAtCursor(dt, ref point, ref quality, ref time);
					result = point.Value;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagValAtX2:" + e.ToString() );
			}
			return result;
		}

		public bool GetTagVisible(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					return item.Visible;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "GetTagVisible:" + e.ToString() );
			}
			return false;
		}

		/// <summary>
		/// Stored inverted like the menu states; an out-of-range number throws, is logged and
		/// returns false.
		/// </summary>
		public bool GetToolbarButtonEnabled(short buttonNumber)
		{
			try
			{
				return !m_bDisabledButtonStates[buttonNumber];
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		public bool LoadCRVString(string crv)
		{
			return false;
		}

		/// <summary>
		/// Removes the item that GetTrendItem finds; unlike most commands here, it does not call
		/// UpdateUI afterwards.
		/// </summary>
		public bool RemoveTag(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					trend.Remove(item);
					return true;
				}
				else
				{
					Logger.LogWarning("Specified tag doesn't exist in the trend items list. Please check the tag details.");
					return false;
				}
			}
			catch (Exception ex)
			{
				Logger.LogError("RemoveTag:" + ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// Format codes: 0 writes CSV to fileName, 1 and 2 both copy the trend to the clipboard
		/// through the same call, 3 saves an image through SaveImage, and 100 calls FileSaveData
		/// without a name. Any other code returns false.
		/// </summary>
		public bool SaveData(int format, string fileName)
		{
			switch (format)
			{
				case 0:	// CSV file
					return trend.FileSaveData(fileName);
				case 1:	// Table on Clipboard
                    trend.Copy();
					return true;
				case 2:	// Formatted table on Clipboard
                    trend.Copy();
					return true;
				case 3:	// BMP to file
					return SaveImage(fileName);
				case 100:	// data file (CSV)
					return trend.FileSaveData();
				default:
					return false;
			}

		}

		/// <summary>
		/// Public method to allow users to create an image of the trend data.
		/// </summary>
		public bool SaveImage(string imgFileName)
		{
			// A blank name falls back to the trend's FileName; if that is also blank, the user is
			// told and nothing is written.
			if (imgFileName == null || imgFileName.Trim().Length == 0)
			{
				imgFileName = trend.FileName;
			}

			if (imgFileName == null || imgFileName.Trim().Length == 0)
			{
				aaSandBox.MessageBox(this,
					s_localizer.GetString("aaTrendControl_MissingFileName"),
					s_localizer.GetString("aaTrendControl_MsgBox_Title"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return trend.FileSaveImage (imgFileName);
		}

		public bool ScaleAllTagsDlg()
		{
			return ScaleDlg(trend.Items);
		}

		public bool ScaleTagDlg()
		{
			if (CurrentTrendItemInternal != null)
			{
				return ScaleDlg(new ITrendItemImpl[] { CurrentTrendItemInternal });
			}

			Logger.LogTrace("aaTrendControl.ScaleTagDlg -- CurrentTrendItemInternal is null");
			return false;
		}

		/// <summary>
		/// Returns false when the trend has no items or the dialog is not confirmed. The dialog's
		/// bottom and top become ScaleTags' min and max, so entering 0 and 100 rescales every
		/// passed item to the range 0 to 100.
		/// </summary>
		private bool ScaleDlg (ITrendItemImpl[] items)
		{
			if (trend.Items.Length > 0)
			{
				// The using block disposes the dialog whether it is confirmed or cancelled.
				using (aaTrendItemScaleDialog dlg = new aaTrendItemScaleDialog())
				{
					// The dialog starts from the current item's scale even when all items will be
					// rescaled, or from the first item's scale when no item is current.
					ITrendItemImpl scaleItem = CurrentTrendItemInternal != null ? CurrentTrendItemInternal : trend.Items[0];
					dlg.TopValue = scaleItem.TopY;
					dlg.BottomValue = scaleItem.BottomY;
					if (DialogResult.OK == dlg.ShowDialog (this))
					{
						return trend.ScaleTags(items, dlg.BottomValue, dlg.TopValue);
					}
				}
			}
			return false;
		}

		public bool SetCurrentTag(string serverName, string tagName)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					trend.SelectedItem = item;
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetCurrentTag" + e.ToString() );
			}
			return false;
		}

		public bool SetDates(DateTime startDate, DateTime endDate)
		{
			return SetTimeSpan(startDate, endDate, (int)aaTimeRangeEnumeration.aaTimeRangeCustom);
		}

		/// 
		/// Use this method to set the span of time this control will present starting
		/// from the current time. This setting will remain fixed until changed by a user or
		/// through code.
		/// 
		public bool SetDuration(DateTime duration)
		{
			try
			{
				DateTime now = DateUtil.GetLocalCurrentTime();
                // duration is read in one of two ways. Within a day of now, its distance from
                // today's midnight is the span: a duration of today at 02:00 gives 2 hours, so the
                // range runs from two hours before now up to now.
                if (Math.Abs(duration.Subtract(now).TotalDays) <= 1)
                {
                    DateTime currentDate = new DateTime(now.Year, now.Month, now.Day);
                    TimeSpan ts = duration - currentDate;
                    DateTime timeOfExecution = now - ts;
                    return (trend.SetTrendTimeSpan(timeOfExecution, now,
                        aaTimeRangeEnumeration.aaTimeRangeCustom));

                }
				else
				{
					// Otherwise its OLE Automation date number counts days: 1900-01-06 is 7.0, so
					// the range starts seven days before now, and a fractional day value goes back
					// a matching part of a day.
					DateTime dt = now.AddDays (- duration.ToOADate());
                    return (trend.SetTrendTimeSpan(dt, now,
                        aaTimeRangeEnumeration.aaTimeRangeCustom));
				}

			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// bEnabled is a short flag, nonzero meaning enabled. -1 toggles the whole context menu;
		/// any other number updates both the inverted state array and the matching menu item.
		/// </summary>
		public bool SetMenuItemEnabled(short itemNumber, short bEnabled)
		{
			if (itemNumber == -1)
			{
				AllowContextMenu = (bEnabled != 0);
				return true;
			}
			
			try
			{
				m_bDisabledMenuStates[itemNumber] = (bEnabled == 0);
				trendContextMenu.MenuItems[itemNumber].Enabled = (bEnabled != 0);
				UpdateUI();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		public bool SetTagColor(string serverName, string tagName, int color)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// After the color changes, SetTrendPen applies it and UpdateTrend(false)
					// redraws; the same pair follows pen style and width changes.
					item.PenColor = aaUtilities.ToColor (color);
					trend.SetTrendPen(item);
					trend.UpdateTrend (false);
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagColor:" + e.ToString() );
			}
			return false;
		}

		/// <summary>
		/// Returns true once a current item exists, even if the user cancels the color dialog;
		/// false means there is no current item or an error occurred.
		/// </summary>
		public bool SetTagColorDlg()
		{
			try
			{
				if (CurrentTrendItemInternal != null)
				{
					Color c = CurrentTrendItemInternal.PenColor;
					if (DialogResult.OK == aaSandBox.ChooseColor(ref c))
					{
						CurrentTrendItemInternal.PenColor = c;
						trend.SetTrendPen(CurrentTrendItemInternal);
						trend.UpdateTrend(false);
					}
					return true;
				}
				else
					Logger.LogTrace("aaTrendControl.SetTagColorDlg -- CurrentTrendItemInternal is null");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagColorDlg: " + e.ToString() );
			}
			return false;
		}
		
		public bool SetTagFormat(string serverName, string tagName, int format)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// 0 selects fixed format; every other value selects general.
					item.ValueFormat = (format == 0 ? aaTrendValueFormat.aaTrendFormatFixed
                        : aaTrendValueFormat.aaTrendFormatGeneral);
                    // Format and precision changes go through SetValueAxisGridAndLabels rather
                    // than SetTrendPen.
                    trend.SetValueAxisGridAndLabels();
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagFormat:" + e.ToString() );
			}
			return false;
		}

		public bool SetTagPenStyle(string serverName, string tagName, int style)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// The inverse of the mapping in GetTagPenStyle; any code outside 1 to 4 gives
					// Solid, so 0, -1 and 7 all draw solid.
					switch (style)
					{
						case 1:
							item.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
							break;
						case 2:
							item.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
							break;
						case 3:
							item.PenDashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
							break;
						case 4:
							item.PenDashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
							break;
						default:
							item.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
							break;
					}
					trend.SetTrendPen(item);
					trend.UpdateTrend(false);
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagPenStyle: " + e.ToString() );
			}
			return false;
		}

		public bool SetTagPenWidth(string serverName, string tagName, int width)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// Clamped to the range 1 to 10: 0 becomes 1 and 25 becomes 10.
					item.PenWidth = Math.Min (10, Math.Max (1, width));
					trend.SetTrendPen(item);
					trend.UpdateTrend (false);
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagPenWidth:" + e.ToString() );
			}
			return false;
		}

		public bool SetTagPrecision(string serverName, string tagName, int precision)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					// Clamped to 0 through 15 decimal places: -3 becomes 0 and 20 becomes 15.
					item.DecimalPlaces = Math.Min (15, Math.Max (0, precision));
					trend.SetValueAxisGridAndLabels();
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagPrecision:" + e.ToString() );
			}
			return false;
		}

		public bool SetTagVisible(string serverName, string tagName, bool bVisible)
		{
			try
			{
				ITrendItemImpl item = GetTrendItem (serverName, tagName);
				if (item != null)
				{
					item.Visible = bVisible;
					// SetTrendItemVisible applies the new flag to the drawn trend.
					trend.SetTrendItemVisible(item);
					return true;
				}
				else
					Logger.LogWarning ("Specified tag doesn't exist in the trend items list. Please check the tag details.");
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagVisible:" + e.ToString() );
			}
			return false;
		}
		/// <summary>
		/// Matches server and tag names case-insensitively under the invariant culture, and sets
		/// the offset on every matching item rather than just the first. Data is refreshed and true
		/// is returned even when nothing matched.
		/// </summary>
		public bool SetTagOffsetMS(string serverName, string tagName, int milliseconds)
		{
			try
			{
				foreach (ITrendItemImpl iti in trend.Items)
				{
					if (string.Compare (iti.Tag.Server.Name, serverName, true, System.Globalization.CultureInfo.InvariantCulture) == 0 &&
						string.Compare (iti.Tag.Name, tagName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						// Negative milliseconds give a negative span; -2000 shifts the tag 2 s to
						// the left.
						iti.TimeOffset = new TimeSpan(0,0,0,0,milliseconds);
					}
				}
				trend.RefreshData();
				return true;
			}
			catch ( Exception e )
			{
				Logger.LogError ( "SetTagVisible:" + e.ToString() );
			}
			return false;
		}

		public bool SetToolbarButtonEnabled(short buttonNumber, short bEnabled)
		{
			try
			{
				// Checked up front, so an invalid number returns false without logging.
				if (buttonNumber < 0 || buttonNumber >= m_bDisabledButtonStates.Length)
				{
					return false;
				}
				m_bDisabledButtonStates[buttonNumber] = (bEnabled == 0);
				// The state array and the toolbar button are updated together;
				// GetToolbarButtonEnabled reads the array.
				standardBar.Buttons[buttonNumber].Enabled = (bEnabled != 0);
				UpdateUI();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// Builds a new list by passing each image, cast to Bitmap, through GetTransparentBitmap; a
		/// non-Bitmap image throws. The new list keeps ImageList defaults rather than copying li's
		/// ImageSize or ColorDepth.
		/// </summary>
		public static ImageList IconsImagelist(ImageList li)
		{
			ImageList il = new ImageList();
			for (int i = 0; i < li.Images.Count; i++)
			{
				il.Images.Add(GetTransparentBitmap((Bitmap)li.Images[i], true, "White"));
			} 
			return il;
		}
	}
}
