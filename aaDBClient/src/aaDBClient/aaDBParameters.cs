/*
 * Keeps a command's parameters as an ArrayList of aaDBParameter, each pairing a DCMParameter with
 * a zero-based position. AddParameter with an index takes a one-based position and inserts before
 * a larger existing position or appends; AddParameter without an index appends at the next
 * position. GetParameter finds an entry by one-based position or by case-insensitive name.
 * Validate compares the highest appended position with the count.
 */
using System;
using System.Collections;
using ElleLix.Database.ConnectionManager;

namespace aaDBClient
{
    class aaDBParameter
    {
        public DCMParameter m_dcmParameter;
        public int m_paramIndex;

        public aaDBParameter(DCMParameter dcmParam, int ID)
        {
            this.m_dcmParameter = dcmParam;
            this.m_paramIndex = ID;
        }
    }


    class aaDBParameters
    {
        internal ArrayList parameters;

        public int Count() 
        { 
            if (parameters == null)
                return 0;

            return  parameters.Count;
        }

        /// <summary>
        /// A value of -1 means nothing has been appended yet, and Validate then passes.
        /// </summary>
        private int maxIndex = -1;
        public aaDBParameters()
        {
            this.parameters = new ArrayList();
        }

        public void AddParameter(DCMParameter dcmParam, int index)
        {
            // For stored positions [0,2], adding index 2 gives position 1. At i = 1, 1 < 2 and 1 >
            // 0, so it is inserted at 1, giving [0,1,2]. An insert returns early without changing
            // maxIndex.
            aaDBParameter newParam = new aaDBParameter(dcmParam, index - 1);

            for (int i = parameters.Count - 1; i > -1; i--)
            {
                aaDBParameter parameter;
                parameter = (aaDBParameter)parameters[i];
                if ((index - 1) < parameter.m_paramIndex)
                {
                    if ((i < 1) || ((index - 1) > ((aaDBParameter)parameters[i - 1]).m_paramIndex))
                    {
                        parameters.Insert(i, newParam);
                        return;
                    }
                }
            }
            parameters.Add(newParam);
            // Only an append records maxIndex. For example, index 5 on an empty list sets it to 4
            // while Count is 1.
            maxIndex = index - 1;
        }

        public void AddParameter(DCMParameter dcmParam)
        {
            parameters.Add(new aaDBParameter(dcmParam, this.parameters.Count));
            // A positional add takes the current count as its position and records it as the
            // maximum.
            maxIndex = this.parameters.Count - 1;
        }

        public aaDBParameter GetParameter(Int32 index)
        {
            foreach (aaDBParameter param in parameters)
            {
                // The one-based argument is converted to zero-based, and the first entry with that
                // position is returned.
                if (param.m_paramIndex == index - 1)
                {
                    return param;
                }
            }
            return null;
        }
        public aaDBParameter GetParameter(String strParamName)
        {
            foreach (aaDBParameter param in parameters)
            {
                if (param.m_dcmParameter.Name.ToLower() == strParamName.ToLower())
                {
                    return param;
                }
            }

            return null;
        }

        public Boolean Validate()
        {
            // Only Performs a Maximum check.  Minimum is dealt with elsewhere.
            if (maxIndex >= parameters.Count)
            {
                return false;
            }
            return true;
        }
    }
}
