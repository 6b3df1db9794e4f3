using System;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    [Serializable]
    public class AckSignature : IDisposable, ICloneable
    {
        /// <summary>
        /// Member to store the bool indicator whether ACK signature is required
        /// </summary>
        private bool m_RequireACKSignature = false;

        /// <summary>
        /// Member to store the beginning value of priority range
        /// </summary>
        private int m_FromPriority = 1;

        /// <summary>
        /// Member to store the ending value of priority range
        /// </summary>
        private int m_ToPriority = 999;

        /// <summary>
        /// Member variable to indicate runtime/design environment
        /// </summary>
        private bool m_IsDesignTimeMode = false;

        /// <summary>
        /// Overrided constructor with design time environment indicator
        /// </summary>
        /// <param name="isDesigntime">bIsDesigTime indicates the environment.true indicates client is in design time</param>
        public AckSignature(bool bIsDesigTime)
        {
            m_IsDesignTimeMode = bIsDesigTime;
        }

        /// <summary>
        /// Implementation of IDisposable interface to dispose the class
        /// </summary>
        public void Dispose()
        {
            // This puts the fields back to their defaults only. The design-time flag is left
            // unchanged, so the instance can still be used after this call.
            m_RequireACKSignature = false;
            m_FromPriority = 1;
            m_ToPriority = 999;
        }

        /// <summary>
        /// Implementation of ICloneable interface to create a copy of AckSignature
        /// </summary>
        /// <returns>object pointing to clonned instance of AckSignature</returns>
        public object Clone()
        {
            // The copy keeps the source's design-time flag, so its setters validate the same way
            // the source's do.
            AckSignature oClonedObject = new AckSignature(this.m_IsDesignTimeMode);
            // Required must be copied before the priorities. While Required is false, both setters
            // discard the value and store the default.
            oClonedObject.Required = this.Required;
            // MinPriority is set while the copy still holds MaxPriority 999, so at runtime it only
            // needs to lie within 1 to 999. MaxPriority is then checked against the copied
            // minimum.
            oClonedObject.MinPriority = this.MinPriority;
            oClonedObject.MaxPriority = this.MaxPriority;

            return oClonedObject;
        }

        /// <summary>
        /// Property to get/ set whether ack signature is required.
        /// </summary>
        public bool Required
        {
            get
            {
                return m_RequireACKSignature;
            }
            set
            {
                // Changing this does not re-check the stored priorities. A range set earlier stays
                // as it is until a priority is assigned again.
                m_RequireACKSignature = value;
            }
        }

        /// <summary>
        /// Property to get/ set minimum ack signature priority for the alarmGrid control.
        /// </summary>
        public int MinPriority
        {
            get
            {
                return m_FromPriority;
            }
            set
            {
                // An out-of-range value is not rejected. It is replaced by the default 1, and the
                // same happens whenever Required is false.
                if (ValidatePriority(value))
                {
                    // At design time only the 1 to 999 bound applies. The minimum may be stored
                    // above the current maximum.
                    if (!m_IsDesignTimeMode)
                    {
                        if (ValidateWithMaxPriority(value))
                        {
                            m_FromPriority = value;
                        }
                        else
                        {
                            // At runtime, a minimum above the maximum falls back to 1. For
                            // example, with MaxPriority 500, setting 600 stores 1.
                            m_FromPriority = 1;
                        }
                    }
                    else
                    {
                        m_FromPriority = value;
                    }
                }
                else
                {
                    m_FromPriority = 1;
                }
            }
        }

        /// <summary>
        /// Property to get/ set maximum ack signature priority for the alarmGrid control.
        /// </summary>
        public int MaxPriority
        {
            get
            {
                return m_ToPriority;
            }
            set
            {
                // This mirrors MinPriority, but an invalid value falls back to 999.
                if (ValidatePriority(value))
                {
                    if (!m_IsDesignTimeMode)
                    {
                        if (ValidateWithMinPriority(value))
                        {
                            m_ToPriority = value;
                        }
                        else
                        {
                            // At runtime, a maximum below the minimum falls back to 999. For
                            // example, with MinPriority 200, setting 100 stores 999.
                            m_ToPriority = 999;
                        }
                    }
                    else
                    {
                        m_ToPriority = value;
                    }
                }
                else
                {
                    m_ToPriority = 999;
                }
            }
        }

        /// <summary>
        /// Method to validate minimum and maximum priority when control is running
        /// </summary>
        /// <param name="iMinValue">Minimum Priority value</param>
        /// <returns>true is minimum and maximum are valid</returns>
        private bool ValidateWithMaxPriority(int iMinValue)
        {
            bool bIsValidRange = false;
            // This returns false whenever no signature is required, so the caller falls back to
            // the default.
            if (Required)
            {
                if(iMinValue <= MaxPriority)
                {
                    bIsValidRange = true;
                }
                else
                {
                    bIsValidRange = false;
                }
            }
            return bIsValidRange;
        }

        /// <summary>
        /// Method to validate minimum and maximum priority when control is running
        /// </summary>
        /// <param name="iMaxValue">Maximum Priority value</param>
        /// <returns>true is minimum and maximum are valid</returns>
        private bool ValidateWithMinPriority(int iMaxValue)
        {
            bool bIsValidRange = false;
            if (Required)
            {
                if(iMaxValue >= MinPriority)
                {
                    bIsValidRange = true;
                }
                else
                {
                    bIsValidRange = false;
                }
            }
            return bIsValidRange;
        }

        /// <summary>
        /// Method to validate priority value
        /// </summary>
        /// <param name="iValue">priority value</param>
        /// <returns>true if ack signature is required and priority value lies within limits. false otherwise</returns>
        private bool ValidatePriority(int iValue)
        {
            bool bIsValidPriority = false;
            if (Required)
            {
                // The bounds are inclusive, matching the field defaults of 1 and 999.
                if (iValue >= 1 && iValue <= 999)
                {
                    bIsValidPriority = true;
                }
                else
                {
                    bIsValidPriority = false;
                }
            }
            return bIsValidPriority;
        }
    }
}
