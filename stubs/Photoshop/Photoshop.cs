// Stand-in for the interop types of Photoshop's COM type library, which is not on these machines.
// Interfaces only, with just the members that PhoToSysCheck and PS.cs call; nothing implements
// them, because without Photoshop no object can be created through its ProgIDs.
namespace Photoshop
{
    public interface _Application
    {
        string Version { get; }
        object Application { get; }
    }

    public interface Application : _Application
    {
    }

    public interface ActionList
    {
        object Application { get; }
    }

    public interface ActionReference
    {
        object Application { get; }
    }

    public interface ActionDescriptor
    {
        object Application { get; }
    }

    public interface RGBColor
    {
        object Application { get; }
    }

    public interface GrayColor
    {
        object Application { get; }
    }

    public interface BMPSaveOptions
    {
        object Application { get; }
    }

    public interface PNGSaveOptions
    {
        object Application { get; }
    }

    public interface SolidColor
    {
        object Application { get; }
    }

    public interface PhotoshopSaveOptions
    {
        object Application { get; }
    }
}
