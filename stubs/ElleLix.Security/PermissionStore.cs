// Stand-in for the galaxy permission store's object-type table (ElleLix.Security.PermissionStore.Tables):
// the grid names the type in a using alias only.
namespace ElleLix.Security.PermissionStore.Tables
{
    /// <summary>Kinds of object in the permission store; the callers use none.</summary>
    public enum aaObjectType
    {
    }
}
