// Stand-in for the VelneNix UI kit.
namespace ValdeRa.VelneNix.Components.Overlays;

public enum SbDialogSize
{
    Default,
    Large
}
