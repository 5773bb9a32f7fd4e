// Stand-in for the VelneNix UI kit.
namespace ValdeRa.VelneNix.Components.Actions;

public enum SbColor
{
    Default,
    Primary
}
