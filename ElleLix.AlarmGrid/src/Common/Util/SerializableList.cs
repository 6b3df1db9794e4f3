using System;
using System.Collections.Generic;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// A list the grid saves with its layout: serializable by the binary formatter of older
    /// layouts and, as a collection, by the JSON data contract serializer of newer ones.
    /// </summary>
    [Serializable]
    public class SerializableList<T> : List<T>
    {
    }
}
