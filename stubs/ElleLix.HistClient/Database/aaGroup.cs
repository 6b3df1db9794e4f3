// Stand-in for the historian client library's tag groups (ElleLix.HistClient.Database): IGroup,
// IGroupManage and aaGroup. A server's groups are the public groups by tag type ("All Analog
// Tags", ...) and the private groups, which live in the PostgreSQL database "historian" (tables
// PrivateGroup, PrivateGroupTag) and can be added, renamed, deleted and given or relieved of tags.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ElleLix.HistClient.Database
{
    /// <summary>A node of a server's group tree.</summary>
    public interface IGroup
    {
        /// <summary>Group name.</summary>
        string Name { get; }

        /// <summary>True when the group can be renamed.</summary>
        bool RenamingAllowed { get; }

        /// <summary>True when tags can be added to the group.</summary>
        bool TagAdditionAllowed { get; }

        /// <summary>True when groups can be added under the group.</summary>
        bool GroupAdditionAllowed { get; }

        /// <summary>True when tags can be pasted into the group.</summary>
        bool PasteAllowed { get; }

        /// <summary>True when the group (or tags from it) can be deleted.</summary>
        bool DeletionAllowed { get; }

        /// <summary>The child groups.</summary>
        IGroup[] GetGroups();

        /// <summary>The server the group belongs to.</summary>
        IServerInterface GetServer();
    }

    /// <summary>Changes to a group.</summary>
    public interface IGroupManage : IGroup
    {
        /// <summary>The kind of object the group stands for (0: a plain group).</summary>
        int ObjectType { get; }

        /// <summary>Renames the group.</summary>
        void Rename(string newName);

        /// <summary>Adds a tag to the group.</summary>
        void AddTag(string tagName);

        /// <summary>Removes a tag from the group.</summary>
        void RemoveTag(string tagName);

        /// <summary>Adds a child group.</summary>
        void AddGroup(string name);

        /// <summary>Returns the child group of that name, or null.</summary>
        IGroup FindGroup(string name);

        /// <summary>Deletes the group with its child groups.</summary>
        void Delete();
    }

    /// <summary>A group of a historian server: the server itself, a public group by tag type, or a private group.</summary>
    public class aaGroup : IGroupManage
    {
        internal enum Kind
        {
            Server,
            TagType,
            Private,
        }

        private const int PrivateRootId = 1;
        private readonly Kind m_kind;
        private readonly aaFilterTagType m_tagType;
        private readonly int m_summaryTagType;
        private readonly int m_groupId;
        private string m_name;

        internal aaGroup(aaServer server, Kind kind, string name, aaFilterTagType tagType, int summaryTagType, int groupId)
        {
            Server = server ?? (aaServer)this;
            m_kind = kind;
            m_name = name;
            m_tagType = tagType;
            m_summaryTagType = summaryTagType;
            m_groupId = groupId;
        }

        internal aaServer Server { get; private set; }

        /// <summary>Group name.</summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>Private groups other than the root can be renamed.</summary>
        public bool RenamingAllowed
        {
            get { return m_kind == Kind.Private && m_groupId != PrivateRootId; }
        }

        /// <summary>Private groups other than the root take tags.</summary>
        public bool TagAdditionAllowed
        {
            get { return RenamingAllowed; }
        }

        /// <summary>Private groups take child groups.</summary>
        public bool GroupAdditionAllowed
        {
            get { return m_kind == Kind.Private; }
        }

        /// <summary>Same as TagAdditionAllowed.</summary>
        public bool PasteAllowed
        {
            get { return TagAdditionAllowed; }
        }

        /// <summary>Private groups other than the root can be deleted, as can their tags.</summary>
        public bool DeletionAllowed
        {
            get { return RenamingAllowed; }
        }

        /// <summary>Always 0: the stand-in has no object groups.</summary>
        public int ObjectType
        {
            get { return 0; }
        }

        /// <summary>
        /// The child groups: for the server the public groups by tag type and the private root;
        /// for a private group its private child groups.
        /// </summary>
        public IGroup[] GetGroups()
        {
            List<IGroup> groups = new List<IGroup>();
            if (m_kind == Kind.Server)
            {
                groups.Add(new aaGroup(Server, Kind.TagType, "All Analog Tags", aaFilterTagType.Analog, 0, 0));
                groups.Add(new aaGroup(Server, Kind.TagType, "All Discrete Tags", aaFilterTagType.Discrete, 0, 0));
                groups.Add(new aaGroup(Server, Kind.TagType, "All String Tags", aaFilterTagType.String, 0, 0));
                groups.Add(new aaGroup(Server, Kind.TagType, "All Event Tags", aaFilterTagType.Event, 0, 0));
                if (Server.IsVersion10Pt2OrHigher)
                {
                    groups.Add(new aaGroup(Server, Kind.TagType, "All Analog Summary Tags", aaFilterTagType.Summary, 1, 0));
                    groups.Add(new aaGroup(Server, Kind.TagType, "All State Summary Tags", aaFilterTagType.Summary, 2, 0));
                }
                DataTable root = Server.Query("select GroupID, Name from PrivateGroup where GroupID = @p0", PrivateRootId);
                foreach (DataRow row in root.Rows)
                {
                    groups.Add(new aaGroup(Server, Kind.Private, (string)row[1], aaFilterTagType.All, 0, (int)row[0]));
                }
            }
            else if (m_kind == Kind.Private)
            {
                DataTable children = Server.Query("select GroupID, Name from PrivateGroup where ParentID = @p0 order by lower(Name)", m_groupId);
                foreach (DataRow row in children.Rows)
                {
                    groups.Add(new aaGroup(Server, Kind.Private, (string)row[1], aaFilterTagType.All, 0, (int)row[0]));
                }
            }
            return groups.ToArray();
        }

        /// <summary>The server of the group.</summary>
        public IServerInterface GetServer()
        {
            return Server;
        }

        /// <summary>Renames a private group.</summary>
        public void Rename(string newName)
        {
            CheckPrivate(RenamingAllowed);
            Server.Execute("update PrivateGroup set Name = @p0 where GroupID = @p1", newName, m_groupId);
            m_name = newName;
        }

        /// <summary>Adds a tag to a private group (nothing when it is there already).</summary>
        public void AddTag(string tagName)
        {
            CheckPrivate(TagAdditionAllowed);
            Server.Execute("insert into PrivateGroupTag (GroupID, TagName) values (@p0, @p1) on conflict do nothing", m_groupId, tagName);
        }

        /// <summary>Removes a tag from a private group.</summary>
        public void RemoveTag(string tagName)
        {
            CheckPrivate(DeletionAllowed);
            Server.Execute("delete from PrivateGroupTag where GroupID = @p0 and TagName = @p1", m_groupId, tagName);
        }

        /// <summary>Adds a private child group.</summary>
        public void AddGroup(string name)
        {
            CheckPrivate(GroupAdditionAllowed);
            Server.Execute("insert into PrivateGroup (ParentID, Name) values (@p0, @p1)", m_groupId, name);
        }

        /// <summary>Returns the child group of that name (case ignored), or null.</summary>
        public IGroup FindGroup(string name)
        {
            foreach (IGroup group in GetGroups())
            {
                if (string.Compare(group.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>Deletes a private group, its child groups and their tag lists.</summary>
        public void Delete()
        {
            CheckPrivate(DeletionAllowed);
            Server.Execute("delete from PrivateGroup where GroupID = @p0", m_groupId);
        }

        /// <summary>Adds the group's condition (on the Tag alias t) to where, with its values.</summary>
        internal void AppendWhere(StringBuilder where, List<object> values)
        {
            if (m_kind == Kind.TagType)
            {
                aaFilter.AppendTagType(where, values, m_tagType, m_summaryTagType);
            }
            else if (m_kind == Kind.Private)
            {
                values.Add(m_groupId);
                where.Append(" and t.TagName in (select g.TagName from PrivateGroupTag g where g.GroupID = @p").Append(values.Count - 1).Append(")");
            }
        }

        /// <summary>True for the same group of the same server.</summary>
        public override bool Equals(object obj)
        {
            aaGroup other = obj as aaGroup;
            return other != null && ReferenceEquals(other.Server, Server) && other.m_kind == m_kind
                && other.m_tagType == m_tagType && other.m_summaryTagType == m_summaryTagType && other.m_groupId == m_groupId;
        }

        /// <summary>Hash code matching Equals.</summary>
        public override int GetHashCode()
        {
            return Server.Name.GetHashCode() ^ ((int)m_kind * 397 + (int)m_tagType * 31 + m_summaryTagType * 7 + m_groupId);
        }

        /// <summary>The group name (the text of its tree node).</summary>
        public override string ToString()
        {
            return Name;
        }

        private void CheckPrivate(bool allowed)
        {
            if (!allowed)
            {
                throw new InvalidOperationException("Group " + Name + " cannot be changed.");
            }
        }
    }
}
