using System.Collections.Generic;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
    public interface IConnectionTypeDescriptor
    {
        string Name { get; }

        string SubType { get; }

        string TypeID { get; }

        /// <summary>The type's value in its own enumeration (ConnectionType, DocumentConnectionType, ContactConnectionType...).</summary>
        object TypeValue { get; }

        int SortPriority { get; }

        IEnumerable<string> ConnectionSubTypeValues { get; }

        IImage DefaultSmallImage { get; }

        IImage DefaultLargeImage { get; }

        IImage GetSmallImage();

        IImage GetSmallImage(string connectionSubType);

        IImage GetLargeImage();

        IImage GetLargeImage(string connectionSubType);
    }
}
