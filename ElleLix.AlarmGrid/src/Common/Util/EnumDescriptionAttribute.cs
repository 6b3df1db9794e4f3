/*
 * Lets enum members carry a text description and maps between a member, its name, its description
 * and its integer value through reflection. The static helpers use their Enum argument only for
 * its type, except the single-argument GetEnumNameValue, which looks up that value's own member.
 * Text lookups trim and lowercase the input, treat null as empty text, and return null when no
 * member matches. Results come as NameDesc objects or as boxed enum values that callers must cast.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace ElleLix.AlarmGrid.Common.Util
{
    public class EnumDescriptionAttribute: Attribute
    {
        public EnumDescriptionAttribute(string strPrinterName)
            : base()
        {
            // The constructor argument becomes the text that Description returns.
            m_strDescription = strPrinterName;
        }

        private string m_strDescription;
        public string Description
        {
            get
            {
                return this.m_strDescription;
            }
        }



        /// <summary>
        /// Result record for the lookups: member name, description text and integer value.
        /// </summary>
        public class NameDesc
        {
            private string m_Name= "";
            public string Name
            {
                get { return m_Name; }
                set { m_Name = value; }

            }
            private string m_Description = "";
            /// <summary>
            /// Will get the Description
            /// </summary>
            public string Description
            {
                get { return m_Description; }
                set { m_Description = value; }
            }
            /// <summary>
            /// Stays -1 when the two-argument constructor is used.
            /// </summary>
            private int m_Value = -1;
            public int Value
            {
                get { return m_Value; }
                set { m_Value = value; }
            }
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name</param>
            /// <param name="description">Description</param>
            public NameDesc(string name,string description)
            {
                this.m_Name = name;
                this.m_Description = description;
                this.m_Value =-1;
            }
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name</param>
            /// <param name="description">Description</param>
            /// <param name="value">Value</param>
            public NameDesc(string name, string description, int value)
            {
                this.m_Name = name;
                this.m_Description = description;
                this.m_Value = value;
            }
            public override string ToString()
            {
                // Example output: Name:Red|Desc:Bright red|Value:2.
                return "Name:" + this.m_Name + "|Desc:" + this.m_Description + "|Value:" + this.m_Value.ToString();
            }
        }
        public static NameDesc GetEnumNameValue(Enum inenum, string desc)
        {
            // The input is trimmed and lowercased, but the attribute text below is only
            // lowercased, so a description with surrounding spaces never matches here.
            if (desc == null)  desc = ""; else  desc = desc.Trim().ToLower();

            FieldInfo fi;
            // Members are checked in the order Enum.GetNames returns them, and the first matching
            // description wins.
            foreach (string tname in Enum.GetNames(inenum.GetType()))
            {
                fi = inenum.GetType().GetField(tname);
                object[] objs = fi.GetCustomAttributes(false);
                foreach (object attri in objs)
                {
                    if (attri is EnumDescriptionAttribute)
                    {
                        EnumDescriptionAttribute pa = (EnumDescriptionAttribute)attri;

                        // The (int) unboxing works only for enums whose underlying type is int;
                        // other underlying types make it throw.
                        if (pa.Description.ToLower() == desc)
                            return new NameDesc(tname, pa.Description, (int)(fi.GetValue(null)));

                    }
                }


            }
            return null;
        }

        public static NameDesc GetEnumNameValue(Enum inenum)
        {

            FieldInfo fi;
            foreach (string tname in Enum.GetNames(inenum.GetType()))
            {
                fi = inenum.GetType().GetField(tname);
                // Finds the member whose name equals inenum's text; an undefined value matches no
                // name and yields null, as does a member without the attribute.
                if (tname.ToLower() == inenum.ToString().ToLower())
                {
                    object[] objs = fi.GetCustomAttributes(false);
                    foreach (object attri in objs)
                    {
                        if (attri is EnumDescriptionAttribute)
                        {
                            EnumDescriptionAttribute pa = (EnumDescriptionAttribute)attri;
                            // Returns the first EnumDescriptionAttribute found on that member.
                            return  new NameDesc(inenum.ToString(), pa.Description, (int)(fi.GetValue(null)));

                        }
                    }
                }
            }
            return null;
        }

        public static List<NameDesc > GetEnumNameValues(Enum inenum)
        {

            FieldInfo fi;
            List<NameDesc> ret = new List<NameDesc>();
            foreach (string tname in Enum.GetNames(inenum.GetType()))
            {
                fi = inenum.GetType().GetField(tname);
                object[] objs = fi.GetCustomAttributes(false);
                foreach (object attri in objs)
                {
                    if (attri is EnumDescriptionAttribute)
                    {
                        EnumDescriptionAttribute pa = (EnumDescriptionAttribute)attri;
                        ret.Add(new NameDesc(tname, pa.Description, (int)(fi.GetValue(null))));
                        // Stops at the first description so each described member appears once;
                        // members without one are left out, and an enum with none gives an empty
                        // list.
                        break;
                    }
                }
            }
            return ret;
        }
        public static object StringToEnum(Enum inenum, string Value)
        {
            if (Value == null) Value = "";else Value = Value.Trim().ToLower();

            // Matches the member name case-insensitively and returns the boxed enum value, so "
            // red " finds a member named Red.
            foreach (FieldInfo fi in inenum.GetType().GetFields())
                if (fi.Name.ToLower() == Value)
                    return fi.GetValue(null);

            return null;
        }
        public static object DescriptionToEnum(Enum inenum, string description)
        {
            // Both the input and the attribute text are trimmed and lowercased before comparing,
            // unlike GetEnumNameValue(Enum, string).
            if (description == null)  description = ""; else  description = description.Trim().ToLower();

            FieldInfo fi;
            foreach (string tname in Enum.GetNames(inenum.GetType()))
            {
                fi = inenum.GetType().GetField(tname);
                object[] objs = fi.GetCustomAttributes(false);
                foreach (object attri in objs)
                {
                    if (attri is EnumDescriptionAttribute)
                    {
                        EnumDescriptionAttribute pa = (EnumDescriptionAttribute)attri;

                        if (description == pa.Description.ToLower().Trim())
                            return fi.GetValue(null);
                    }
                }


            }
            return null;
        }
    }
}
