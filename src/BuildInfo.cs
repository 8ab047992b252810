/*
 * Identity constants shared by the plugin attribute and the Harmony instance id.
 */
namespace JALVATOR.MeadMixing;

internal static class BuildInfo
{
    public const string Name = "JALVATOR.MeadMixing";
    public const string Guid = "jalvator.meadmixing";
    public const string Version = "0.1.0";
}
